using UnityEngine;
using UnityEngine.UI;

// Put on each Text that TextExtractor translates: text that the app writes later is translated
// too, looked up in TextExtractor's table the same way (trimmed, upper-cased).
public class TextComponentReplacer : MonoBehaviour
{
    private Text text;
    private TextExtractor extractor;
    private string last;

    void Start()
    {
        text = GetComponent<Text>();
        extractor = FindObjectOfType<TextExtractor>();
    }

    void Update()
    {
        if (text == null || extractor == null || extractor.strs == null || text.text == last)
        {
            return;
        }
        string translated;
        if (text.text != null && extractor.strs.TryGetValue(text.text.Trim().ToUpper(), out translated))
        {
            text.text = translated;
        }
        last = text.text;
    }
}
