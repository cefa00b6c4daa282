/*
 * Each frame, sets Brush's x tilt to Follow's x tilt minus 90 degrees, then turns Cube green when
 * that tilt reads 295 to 320 degrees and red otherwise.
 */
using UnityEngine;
using FenraRix;
public class AngleBrush : MonoBehaviour {
    public GameObject Brush;
    public LiveGrushScript Follow;
    public GameObject Cube;
    public SoundController sd;
    void Start () {
	}

	// Update is called once per frame
	void Update () {
        float angleRot = Follow.transform.eulerAngles.x - 90.0f;

        Brush.transform.eulerAngles = new Vector3(angleRot, 0, 0);

        ChangeColor();
    }
    void ChangeColor()
    {
        // Unity reads angles back in 0–360, so Follow at 30 gives -60, which reads as 300 and is
        // green.
        if(Brush.transform.eulerAngles.x <= 320 && Brush.transform.eulerAngles.x >= 295)
        {
            Cube.gameObject.GetComponent<Renderer>().material.color = Color.green;
        }
        else
        {
            Cube.gameObject.GetComponent<Renderer>().material.color = Color.red;
        }
    }
}
