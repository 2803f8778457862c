using UnityEngine;

public class Follower : MonoBehaviour
{
	public float desiredDistance;
	
	public GameObject target;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The vector from follower to target
		Vector3 direction = (target.transform.position - transform.position);
		// Keep only the horizontal part
		direction = Util.ProjectOntoPlane(direction, transform.up).normalized * direction.magnitude;
		
		// How fast we have to go to stay at the desired distance
		// Note that this is not always achieved due to collisions, but they should resolve
		float distance = (direction.magnitude - desiredDistance) * 2.0f;
		// Speed is twice the distance error. At 5 units with desiredDistance 3 it moves at 4
		// toward the target, and inside desiredDistance the sign flips so it backs away.
		Vector3 desiredVelocity = direction.normalized * distance;
		
		// Turn towards target
		CharacterMotor motor = GetComponent(typeof(CharacterMotor)) as CharacterMotor;
		// The motor turns the movement by the character's rotation, so it goes in the character's own frame.
		motor.desiredMovementDirection = Quaternion.Inverse(transform.rotation) * desiredVelocity;
		motor.desiredFacingDirection = direction;
	}
}
