/*
 * Holds account fields that start as "NAN", with JSON round-tripping through Unity's JsonUtility.
 */
using UnityEngine;

public class RegisterData
{
    public bool EULAConfirm;
    public string username = "NAN";
    public string password = "NAN";
    public string email = "NAN";

    public RegisterData()
    {

    }

    public void Load(string savedData)
    {
        // Load overwrites the fields of this existing instance, while CreateFromJSON builds a new
        // one.
        JsonUtility.FromJsonOverwrite(savedData, this);
    }

    public static RegisterData CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<RegisterData>(jsonString);
    }

    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}
