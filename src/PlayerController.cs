/*
 * Turns this object around the world's vertical axis through the origin in response to one-finger
 * horizontal drags.
 */
using UnityEngine;
using FenraRix;

public class PlayerController : MonoBehaviour
{
    public GameObject thisGameObject;
    public LiveGrushScript FollowTransform;
    private float _lastAngle = 0;
    private float _stickAngle = 0;
    private bool _stickMode = false;
    private bool _watchForJump = false;
    private BrushMovementScript BrushMovement;
    private Vector3 cTP;
    private Vector3 sTP;
    private Vector3 sTfP;
    public float speed = 10;
    public float XScale = 10, ZScale = 8;

    // Use this for initialization
    void Start()
    {
        transform.rotation = FollowTransform.transform.localRotation;
        // Replaces the rotation set on the line above, so the object always starts at the identity
        // rotation.
        transform.rotation = Quaternion.identity;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount == 1)
        {
            Touch touch = Input.touches[0];

            if (touch.phase == TouchPhase.Moved)
            {
                // Reads the Mouse X axis while a touch is moving.
                float scrollX = Input.GetAxis("Mouse X");

                // Moves the current yaw toward 90 by scrollX degrees only to test the result; a
                // negative scrollX moves it away. Rotation is applied only while that yaw is at
                // most 90 or above 260 degrees.
                float currentY = Mathf.MoveTowardsAngle(transform.eulerAngles.y, 90f, scrollX);

                if (currentY <= 90f || currentY > 260)
					transform.RotateAround(Vector3.zero, Vector3.up, -scrollX);
            }
        }
    }
}
