using UnityEngine;

public class Util
{
	/// <summary>
	/// The part of vector that lies in the plane through the origin whose normal is given.
	/// </summary>
	public static Vector3 ProjectOntoPlane (Vector3 vector, Vector3 normal)
	{
		return vector - normal * (Vector3.Dot(vector, normal) / normal.sqrMagnitude);
	}
	
	/// <summary>
	/// Turns from toward to by at most angle degrees; closer than that, it gives to.
	/// </summary>
	public static Vector3 ConstantSlerp (Vector3 from, Vector3 to, float angle)
	{
		float value = Mathf.Min(1, angle / Vector3.Angle(from, to));
		return Vector3.Slerp(from, to, value);
	}
}
