/*
 * Tilts this object a few degrees toward the mouse cursor, easing into the new tilt each frame.
 */
using UnityEngine;

public class PanTestScript : MonoBehaviour
{
    public Vector2 degrees = new Vector2(5f, 3f);
    public float range = 1f;

    private Transform mTrans;
    private Quaternion mStart;
    private Vector2 mRot = Vector2.zero;

    void Start()
    {
        mTrans = transform;
        mStart = mTrans.localRotation;
    }

    void Update()
    {
        float delta = Time.deltaTime;

        Vector3 mp = Input.mousePosition;

        float halfWidth = Screen.width * 0.5f;
        float halfHeight = Screen.height * 0.5f;

        // range is floored at 0.1 so the divisions below stay bounded.
        if (range < 0.1f) range = 0.1f;

        // The cursor's offset from screen centre, as a fraction of half the screen, is divided by
        // range and clamped to -1..1. With range 0.5, full tilt is reached halfway to the edge; at
        // the right edge with range 1, the yaw settles at degrees.x, which is 5.
        float offsetX = Mathf.Clamp((mp.x - halfWidth) / halfWidth / range, -1f, 1f);
        float offsetY = Mathf.Clamp((mp.y - halfHeight) / halfHeight / range, -1f, 1f);

        mRot = Vector2.Lerp(mRot, new Vector2(offsetX, offsetY), delta * 5f);
        mTrans.localRotation = mStart * Quaternion.Euler(-mRot.y * degrees.y, mRot.x * degrees.x, 0f);
        // Zeros any roll left in the world rotation after the tilt.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
    }
}
