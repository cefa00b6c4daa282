using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Messages in the system language, from the scene's translation table (the CSV that
/// TextExtractor or TextExtractor_Adult has read for the system language).
/// </summary>
public static class TTABLE
{
    /// <summary>
    /// The translation of an English key, or the key itself when the table holds none.
    /// </summary>
    public static string get(string key)
    {
        TextExtractor te = Object.FindObjectOfType<TextExtractor>();
        TextExtractor_Adult ta = Object.FindObjectOfType<TextExtractor_Adult>();
        Dictionary<string, string> strs = te != null ? te.strs : ta != null ? ta.strs : null;
        string text;
        if (strs != null && strs.TryGetValue(key.Trim().ToUpper(), out text))
        {
            return text;
        }
        return key;
    }
}
