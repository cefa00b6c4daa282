/*
 * Moves the Arraw marker sideways in proportion to how far Livebrush is rolled about its z axis,
 * and plays a voice cue through sd when the marker reaches either side limit. Start picks the
 * cue's language from the system language once, and Update then repositions the marker and checks
 * the limits every frame.
 */
using UnityEngine;
using FenraRix;

public class ArrowonTarget : MonoBehaviour {
    public Vector3 _destinatepaste;
    public Vector3 _orgin;
    public Transform Arraw;
    public float _lasty;
    public float y;
    public SoundController sd;
    public float _time;
    public LiveGrushScript Livebrush;
    public int language;
    /// <summary>
    /// Codes are 1 Chinese, 2 English, 3 Japanese, 4 Spanish; any other language leaves 0, and only
    /// 1 and 2 get a voice.
    /// </summary>
    void Start()
    {
        if ("ChineseSimplified" == Application.systemLanguage.ToString() || Application.systemLanguage.ToString() == "Chinese")
        {
            language = 1;
        }
        else if ("English" == Application.systemLanguage.ToString())
        {
            language = 2;
        }
        else if ("Japanese" == Application.systemLanguage.ToString())
        {
            language = 3;
        }
        else if ("Spanish" == Application.systemLanguage.ToString())
        {
            language = 4;
        }
    }
    void Update () {
        // These are set to the same constants every frame, so Inspector edits to them do not last
        // during play.
        _destinatepaste = new Vector3(-2.0f, 0.3f, -0.1f);//set limit;
        _orgin = new Vector3(-1.6f, 0.3f, -0.1f);

        // Every branch requires Livebrush's x angle to lie outside both 30–90 and 270–330, so the
        // marker only follows z roll while the brush is not pitched into those bands.
        if (Livebrush.transform.rotation.eulerAngles.z > 0 && Livebrush.transform.rotation.eulerAngles.z < 90 && (Livebrush.transform.eulerAngles.x < 270 || Livebrush.transform.eulerAngles.x > 330) && (Livebrush.transform.eulerAngles.x < 30 || Livebrush.transform.eulerAngles.x > 90))
        {
            // A z of 60 gives 60 × 0.0048 = 0.288. Exact z values of 0, 90, 180 and 270 match no
            // branch, so the marker stays where it was.
            Arraw.transform.localPosition = new Vector3(0, 1.4f, Livebrush.transform.rotation.eulerAngles.z * 0.0048f);
        }
        if (Livebrush.transform.rotation.eulerAngles.z > 90 && Livebrush.transform.rotation.eulerAngles.z < 180 && (Livebrush.transform.eulerAngles.x < 270 || Livebrush.transform.eulerAngles.x > 330) && (Livebrush.transform.eulerAngles.x < 30 || Livebrush.transform.eulerAngles.x > 90))
        {
            // Measures roll from 180 with the sign flipped, so z = 120 gives (−60) × −0.0048 =
            // 0.288, the same as z = 60.
            Arraw.transform.localPosition = new Vector3(0, 1.4f, (Livebrush.transform.rotation.eulerAngles.z - 180) * -0.0048f);
        }
        if (Livebrush.transform.rotation.eulerAngles.z > 180 && Livebrush.transform.rotation.eulerAngles.z < 270 && (Livebrush.transform.eulerAngles.x < 270 || Livebrush.transform.eulerAngles.x > 330) && (Livebrush.transform.eulerAngles.x < 30 || Livebrush.transform.eulerAngles.x > 90))
        {
            Arraw.transform.localPosition = new Vector3(0, 1.4f, (Livebrush.transform.rotation.eulerAngles.z - 180) * -0.0048f);
        }
        if (Livebrush.transform.rotation.eulerAngles.z > 270 && Livebrush.transform.rotation.eulerAngles.z < 360 && (Livebrush.transform.eulerAngles.x < 270 || Livebrush.transform.eulerAngles.x > 330) && (Livebrush.transform.eulerAngles.x < 30 || Livebrush.transform.eulerAngles.x > 90))
        {
            // Maps 270–360 onto negative offsets, so z = 300 gives −60 × 0.0048 = −0.288.
            Arraw.transform.localPosition = new Vector3(0, 1.4f, (Livebrush.transform.rotation.eulerAngles.z -360) * 0.0048f);
        }
        // 0.288 is 60 degrees of roll from 0 or 180. While the marker stays at or beyond either
        // limit, playVoice is called again on every frame.
        if (Arraw.transform.localPosition.z >= 0.288f )
        {
            if (language == 1)
            {
                sd.playVoice(48);
            }
            if (language == 2)
            {
                sd.playVoice(49);
            }
        }
        if (Arraw.transform.localPosition.z <=-0.288f)
        {
            if (language == 1)
            {
                sd.playVoice(48);
            }
            if (language == 2)
            {
                sd.playVoice(49);
            }
        }
    }
}
