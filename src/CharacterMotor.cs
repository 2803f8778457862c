using UnityEngine;

/// <summary>
/// Base of the motors: controllers set the desired directions, and the motor moves and turns the
/// character. desiredMovementDirection is local to the character; both directions are kept to
/// length 1 at most.
/// </summary>
public abstract class CharacterMotor : MonoBehaviour
{
	/// <summary>
	/// Speed in units per second at a desiredMovementDirection of length 1.
	/// </summary>
	public float maxSpeed = 4f;
	/// <summary>
	/// The most the velocity may change in one frame; from maxSpeed a character stops within
	/// 0.1 units, inside the controller's 0.25 arrival radius.
	/// </summary>
	public float maxVelocityChange = 1f;
	public float jumpHeight = 1f;
	public float gravity = 10f;
	public bool grounded = false;
	public bool jumping = false;
	public Quaternion alignCorrection = Quaternion.identity;
	
	private Vector3 m_desiredMovementDirection;
	private Vector3 m_desiredFacingDirection;
	
	public Vector3 desiredMovementDirection
	{
		get { return m_desiredMovementDirection; }
		set { m_desiredMovementDirection = value.magnitude > 1 ? value.normalized : value; }
	}
	
	public Vector3 desiredFacingDirection
	{
		get { return m_desiredFacingDirection; }
		set { m_desiredFacingDirection = value.magnitude > 1 ? value.normalized : value; }
	}
	
	/// <summary>
	/// desiredMovementDirection turned by the character's rotation, times maxSpeed.
	/// </summary>
	public Vector3 desiredVelocity
	{
		get { return transform.rotation * desiredMovementDirection * maxSpeed; }
	}
}
