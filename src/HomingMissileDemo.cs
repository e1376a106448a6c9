using GARDEREL.Utility.GeneralUtility;
using UnityEngine;
public class HomingMissileDemo : MonoBehaviour
{
	public Camera UseCamera;
	public float TurnSpeed;
	public float ForwardSpeed;
	protected float angle;

	/// <summary>
	/// MoveTowards caps turning at TurnSpeed * deltaTime degrees per frame, so the missile arcs
	/// rather than snapping. It then advances along its rotated up.
	/// </summary>
	void Update()
	{
		// We get the target position
		Vector3 targetPosition = UseCamera.ScreenToWorldPoint(Input.mousePosition);

		// We can get the direction between two points
		Vector2 delta = targetPosition - transform.position;

		// Now we can get the angle of that direction:
		float desiredAngle = delta.GetAngle().CorrectAngle();

		// Make sure the angle and desired angle are comparable
		angle = angle.ComparisonAngle(desiredAngle);

		// Move it towards the angle by turnspeed
		angle = Mathf.MoveTowards(angle, desiredAngle, TurnSpeed * Time.deltaTime);

		// Make sure to rotate the missile
		transform.eulerAngles = transform.eulerAngles.WithZ(angle);

		// and finally
		transform.position += (Vector3.up * ForwardSpeed * Time.deltaTime).RotateVector(angle);
	}
}
