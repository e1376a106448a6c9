using GARDEREL.Utility.GeneralUtility;
using UnityEngine;
public class AngleExtensionDemo : MonoBehaviour
{
	public Camera UseCamera;
	public Transform InstantPivot;
	public Transform SmoothPivot;
	public float SmoothLerpSpeed;
	protected float desiredAngle;
	protected float smoothAngle;

	public Transform OffsetIndicator;
	protected Vector3 baseOffset;

	void Awake()
	{
		// Captured once, then rotated each frame, so the indicator circles the pivot at a fixed
		// distance.
		baseOffset = OffsetIndicator.position - InstantPivot.position;
	}

	void Update()
	{
		Vector3 targetPosition = UseCamera.ScreenToWorldPoint(Input.mousePosition);

		// We can get the direction between two points
		Vector2 delta = targetPosition - InstantPivot.position;

		// Now we can get the angle of that direction:
		desiredAngle = delta.GetAngle().CorrectAngle();
		InstantPivot.eulerAngles = InstantPivot.eulerAngles.WithZ(desiredAngle);

		// If we want to lerp the angle instead of rotate it
		smoothAngle = smoothAngle.ComparisonAngle(desiredAngle);
		// ComparisonAngle above shifts smoothAngle to within 180 of the target. From 350 towards
		// 10 it becomes -10, so the lerp turns 20 degrees instead of 340.
		smoothAngle = Mathf.Lerp(smoothAngle, desiredAngle, SmoothLerpSpeed * Time.deltaTime);
		SmoothPivot.eulerAngles = SmoothPivot.eulerAngles.WithZ(smoothAngle);

		// Lastly we can position
		OffsetIndicator.position = InstantPivot.position + baseOffset.RotateVector(smoothAngle);
	}
}
