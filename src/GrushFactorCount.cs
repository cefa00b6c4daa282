/*
 * Keeps a running total, capped at 100, and shows it in a UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrushFactorCount : MonoBehaviour {

    public Text thisText;
    public int totalFactor;

    void Start () {
        totalFactor = 0;
    }

    void Update () {

    }

    /// <summary>
    /// Adds 2*(i-1), so i=3 adds 4, i=1 adds nothing and i=0 subtracts 2; a total landing exactly
    /// on 96 jumps to 100 (94 with i=2 gives 100).
    /// </summary>
    public void AddFactor (int i) {
        totalFactor = totalFactor + ((i - 1) * 2);
        if (totalFactor == 96)
            totalFactor+=4;
        else if (totalFactor >= 100)
            totalFactor = 100;
        thisText.text = totalFactor + "";
    }
}
