/*
 * Stores a player's profile as strings and converts it to and from JSON with Unity's JsonUtility.
 */
using UnityEngine;

[System.Serializable]
public class GrusherData {

    public string grusherName;
    public string birthDay;
    public string gender;
    public string mainHand;
    public string image;
    public string colors;

    /// <summary>
    /// Overwrites the fields of this existing object from the JSON, whereas CreateFromJSON builds a
    /// new one.
    /// </summary>
    public void Load (string savedData) {
        JsonUtility.FromJsonOverwrite (savedData, this);
    }

    public static GrusherData CreateFromJSON (string jsonString) {
        return JsonUtility.FromJson<GrusherData> (jsonString);
    }

    public string SaveToString () {
        return JsonUtility.ToJson (this);
    }
}
