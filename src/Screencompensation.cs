/*
 * At start, squeezes GrushScreen vertically on screens that are relatively wide. The rect is
 * extended 448 units up and down, and its vertical scale is set to 0.75.
 */
using UnityEngine;

public class Screencompensation : MonoBehaviour {
    public GameObject GrushScreen;

    // Use this for initialization
    void Start () {
        Debug.Log(Screen.width);
        Debug.Log(Screen.height);
        float width =Screen.width;
        float height =Screen.height;
        float ratio=height/ width;
        // For example, 1536x2048 gives about 1.333 and is adjusted, while 1080x1920 gives about
        // 1.78 and is left alone.
        if (ratio < 1.34)
        {
            Debug.Log(ratio);
            GrushScreen.GetComponent<RectTransform>().offsetMin = new Vector2(0, -448);
            GrushScreen.GetComponent<RectTransform>().offsetMax = new Vector2(0, 448);
            GrushScreen.GetComponent<RectTransform>().localScale=new Vector3(1, 0.75f, 1);
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
