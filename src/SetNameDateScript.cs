using UnityEngine;
using UnityEngine.UI;
using System;

public class SetNameDateScript : MonoBehaviour
{
    public Text theText;

    private string theName;
    private string date;
    // Use this for initialization
    void Start()
    {
        Debug.Log("TEsting text");
        theName = string.Empty;
        DateTime theTime = DateTime.Now;
        // Month first, zero-padded; "/" is replaced by the current culture's date separator.
        date = theTime.ToString("MM/dd/yyyy");
        
        theText.text = theName + date;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
