/*
 * Reads the system language once in Start and stores a code in language: Chinese or
 * ChineseSimplified 1, English 2, Japanese 3, Spanish 4, German 5. It activates theObject for
 * English and deactivates it for the other four.
 */
using UnityEngine;

public class vilable : MonoBehaviour
{
    public int language;
    public bool visible;
    public GameObject theObject;
    void Start()
    {
        // Any language not matched here leaves language at its earlier value and theObject's
        // active state unchanged.
        if ("ChineseSimplified"== Application.systemLanguage.ToString() || SystemLanguage.Chinese.ToString() == Application.systemLanguage.ToString())
        {
            language = 1;
            theObject.SetActive(false);
        }
        else if ("English" == Application.systemLanguage.ToString())
        {
            language = 2;
            theObject.SetActive(true);
        }
        else if ("Japanese" == Application.systemLanguage.ToString()) 
        {
            language = 3;
            theObject.SetActive(false);
        }
        else if ("Spanish" == Application.systemLanguage.ToString())
        {
            language = 4;
            theObject.SetActive(false);
        }
        else if ("German" == Application.systemLanguage.ToString())
        {
            language = 5;
            theObject.SetActive(false);
        }

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
