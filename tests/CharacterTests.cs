/*
 * Runs character and camera scenes through Play for a set number of frames, sometimes with one
 * input axis held at 1, and then reads positions and rotations from the shared Host and Camera
 * state. Second picks the first tracked object in Host.highest that is not the agent, so these
 * tests need a scene with one other character.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterTests {
	private static GameObject Second() {
		return Host.highest.Keys.First(c => c != Host.agent);
	}

	[Fact]
	public void FollowerKeepsNearItsDistance() {
		new Play("Follower", 3000);
		Follower follower = Second().GetComponent<Follower>();
		float distance = Vector3.Distance(follower.transform.position, Host.agent.transform.position);
		// The range is lopsided: the follower may be half a unit closer than desiredDistance but
		// up to a full unit farther.
		Assert.InRange(distance, follower.desiredDistance - 0.5f, follower.desiredDistance + 1);
	}

	[Fact]
	public void AimLookFacesWhereTheStickAimsAsTheCameraSeesIt() {
		new Play("AimLookCharacterController", 300, "Horizontal2");
		Vector3 right = Camera.main.transform.rotation * new Vector3(1, 0, 0);
		// The camera's right vector is flattened onto the ground plane and then normalized, so
		// camera pitch does not change the expected facing.
		Vector3 expected = new Vector3(right.x, 0, right.z).normalized;
		Assert.True(Vector3.Distance(expected, Second().transform.forward) < 0.01f);

		// With no input the character keeps facing world forward.
		new Play("AimLookCharacterController", 300);
		Assert.True(Vector3.Distance(Vector3.forward, Second().transform.forward) < 0.01f);
	}

	[Fact]
	public void CameraLocksTheCursorAndHoldsItsAngle() {
		new Play("TestScript", 1);
		Assert.True(Screen.lockCursor);
		// One frame is enough for the cursor to lock and for the camera to take its set angle.
		Vector3 expected = Quaternion.Euler(32.22f, 316.17f, 0) * Vector3.forward;
		Assert.True(Vector3.Distance(expected, Camera.main.transform.forward) < 0.001f);
	}

	[Fact]
	public void HeldJumpLeavesTheFloor() {
		new Play("TestScript", 300, "Jump");
		Assert.True(Host.highest[Host.agent] > 0.1f);
	}
}
