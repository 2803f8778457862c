using UnityEngine;

[RequireComponent (typeof (CharacterController))]
public class NormalCharacterMotor : CharacterMotor
{
	/// <summary>
	/// The maximum rotation speed in degrees per second.
	/// </summary>
	public float maxRotationSpeed = 270f;
	
	private bool firstframe = true;
	
	
	void UpdateFacingDirection ()
	{
		// The length of desiredFacingDirection weights the blend. At 0 the character faces along
		// desiredMovementDirection turned into world space, and at 1 it faces
		// desiredFacingDirection alone.
		float influence = desiredFacingDirection.magnitude;
		
		Vector3 effectiveFacing = (transform.rotation * desiredMovementDirection) * (1 - influence) + (desiredFacingDirection) * influence;
		
		effectiveFacing = Util.ProjectOntoPlane(effectiveFacing, transform.up);
		
		effectiveFacing = this.alignCorrection * effectiveFacing;
		
		// Near-zero facing input leaves the rotation unchanged rather than building a look
		// rotation from an almost empty vector.
		if( effectiveFacing.sqrMagnitude > 0.01f )
		{
			// This turns at most maxRotationSpeed * deltaTime degrees per frame, and projecting
			// again keeps the character upright.
			Vector3 newForward = Util.ConstantSlerp(transform.forward, effectiveFacing, maxRotationSpeed * Time.deltaTime);
			newForward = Util.ProjectOntoPlane(newForward, transform.up);
			Quaternion rot = new Quaternion();
			rot.SetLookRotation(newForward, transform.up);
			transform.rotation = rot;
		}
	}
	
	void UpdateVelocity()
	{
		CharacterController controller = GetComponent(typeof(CharacterController)) as CharacterController;
		
		// Current velocity
		Vector3 velocity = controller.velocity;
		
		// Initially, set the velocity to zero
		if( firstframe )
		{
			// The first frame always starts from rest, whatever controller.velocity reports.
			velocity = Vector3.zero;
			firstframe = false;
		}
		
		// Remove vertical velocity, we should handle that ourselves
		if (grounded)
		{
			velocity = Util.ProjectOntoPlane(velocity, transform.up);
		}
		
		// Calculate actual motion
		Vector3 movement = velocity;

		// We always want the movement to be framerate independent.  Multiplying by Time.deltaTime does this.
		jumping = false;
		if (grounded)
		{
			// On the ground, velocity moves toward desiredVelocity by at most maxVelocityChange
			// per frame. In the air no steering is applied.
			Vector3 velocityChange = (desiredVelocity - velocity);
			if (velocityChange.magnitude > maxVelocityChange)
			{
				velocityChange = velocityChange.normalized * maxVelocityChange;
			}
			movement += velocityChange;
			
			// Jump only while the jump button is held and the character is grounded.
			if (Input.GetButton ("Jump"))
			{
				movement += transform.up * Mathf.Sqrt(20 * jumpHeight * gravity);
				jumping = true;
			}
		}
		
		// Limit falling speed
		float maxFallspeed = 1.0f;
		AlignmentTracker tracker = GetComponent<AlignmentTracker>();
		if(Mathf.Abs(tracker.velocitySmoothed.y) > maxFallspeed)
			movement *= Mathf.Max(0, Mathf.Abs(maxFallspeed / tracker.velocitySmoothed.y));
		
		// Apply the gravity
		movement += transform.up * -gravity * Time.deltaTime;
		
		// Remove half gravity for smoother jumping
		if(jumping)
			movement -= transform.up * -gravity * Time.deltaTime / 2;

		// Actually move the character
		CollisionFlags flags = controller.Move (movement * Time.deltaTime);
		// grounded is only known after Move, so the next frame's ground handling uses this frame's
		// collision result.
		grounded = (flags & CollisionFlags.CollidedBelow) != 0;
	}
	
	void Update ()
	{
		// Skip while paused so neither the facing nor grounded changes.
		if( Time.deltaTime == 0.0f || Time.timeScale == 0.0f )
			return;
		
		UpdateFacingDirection ();
		
		UpdateVelocity ();
	}
}
