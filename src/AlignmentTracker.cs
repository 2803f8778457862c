using UnityEngine;

/// <summary>
/// Measures how fast the character's transform moves, smoothed over frames.
/// </summary>
public class AlignmentTracker : MonoBehaviour
{
	public Vector3 velocitySmoothed;
	
	private Vector3 lastPosition;
	
	void Start ()
	{
		lastPosition = transform.position;
	}
	
	void Update ()
	{
		if( Time.deltaTime == 0.0f )
			return;
		
		// Each frame's velocity counts half, the history the other half.
		Vector3 velocity = (transform.position - lastPosition) / Time.deltaTime;
		velocitySmoothed = (velocitySmoothed + velocity) / 2;
		lastPosition = transform.position;
	}
}
