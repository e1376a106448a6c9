/*
 * Each frame advances a timer shown as text, and maps the pointer's world x between two points
 * both to a percentage and to a position between two other points.
 */
using GARDEREL.Utility.GeneralUtility;
using UnityEngine;

public class UnityNumericalExtensionDemo : MonoBehaviour
{
	[Header("Time String")] // Demo X
	public TextMesh TimeText;
	public bool TwoDigits;
	public float Timer;

	[Header("Linear Remap")] // Demo Y
	public Camera UseCamera;
	public TextMesh PercentageText;
	public Transform PointA;
	public Transform PointB;

	public Transform FeedbackIndicator;
	public Transform PointFeedbackA;
	public Transform PointFeedbackB;

	void Update()
	{
		// Timer
		Timer += Time.deltaTime;
		TimeText.text = Timer.TimeString(TwoDigits);

		// Remapping

		Vector3 targetPosition = UseCamera.ScreenToWorldPoint(Input.mousePosition);

		float targetX = targetPosition.x;

		float remapPercentage = targetX.LinearRemap(PointA.position.x, PointB.position.x, 0, 1f);

		// Casting to int truncates toward zero, so a remap of 0.999 shows as 99%.
		PercentageText.text = (int)(remapPercentage * 100f) + "%";

		FeedbackIndicator.position = FeedbackIndicator.position.WithX(targetX.LinearRemap(PointA.position.x, PointB.position.x, PointFeedbackA.position.x, PointFeedbackB.position.x));
	}
}
