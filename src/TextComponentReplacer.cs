using UnityEngine;

// Marks a Text that TextExtractor has translated (FindFromDatas adds one to each Text it finds).
public class TextComponentReplacer : MonoBehaviour
{
}
