using UnityEngine;

public class AimLookCharacterController : MonoBehaviour {
    private CharacterMotor motor;

    // Use this for initialization
    void Start() {
        motor = (CharacterMotor)GetComponent(typeof(CharacterMotor));
        // This only logs. Update would then throw NullReferenceException when it sets the facing
        // direction.
        if (motor == null) {
            Debug.Log("Motor is null!!");
        }
    }

    // Update is called once per frame
    void Update() {
        // Move in the direction the user aims with the secondary stick
        Vector3 stickRotation3 = new Vector3(Input.GetAxis("Horizontal2"), Input.GetAxis("Vertical2"), 0);
        // Clamps the stick to length 1 so diagonal input is no stronger than a single axis.
        if (stickRotation3.magnitude > 1) { stickRotation3 = stickRotation3.normalized; }

        Quaternion newRotate =
            Camera.main.transform.rotation;

        // Turns stick input from screen axes into the camera's world orientation.
        stickRotation3 = newRotate * stickRotation3;

        // Calculate Initial Plane of movement
        Quaternion currentPlane =
            Quaternion.FromToRotation(Camera.main.transform.forward * -1, transform.up);

        // Maps the camera-facing plane onto the character's up axis, so facing lies in the
        // character's plane.
        stickRotation3 = currentPlane * stickRotation3;

        motor.desiredFacingDirection = stickRotation3;
    }
}
