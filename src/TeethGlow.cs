using UnityEngine;

public class TeethGlow : MonoBehaviour
{
    
    /// <summary>
    /// Colors are kept as eight-digit RGBA hex strings, not Color values.
    /// </summary>
    private string originalColor = "CCBE96FF";
    private string attackColor = "873026FF";
    private string brushColor = "53A7B7FF";

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
