/*
 * Locks the cursor when play starts, then each frame resets this object's rotation to the same
 * fixed Euler angles.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    private float x;
    private float z;
    private float pitch;
    private float yaw;
    private float pitchSpeed = 250f;
    private float yawSpeed = 120f;
    private float yawMin = -90f;
    private float yawMax = 90f;
    private float moveSpeed = 10f;

    // Use this for initialization
    void Start()
    {
        Screen.lockCursor = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Any other rotation given to this transform earlier in the frame is replaced here.
        transform.rotation = Quaternion.Euler(32.22f, 316.17f, 0);
    }
}
