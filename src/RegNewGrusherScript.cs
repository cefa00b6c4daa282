/*
 * Builds a GrusherData from a form with name and birth-date fields and gender and hand toggles. It
 * adds the result to the DataCenterScript list and hides the window, but only if a single main
 * hand is chosen. The problem flag and the warning text are reset at the start of each ReadFields
 * call, then SetGender and SetHand fill in fields and may raise the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegNewGrusherScript : MonoBehaviour
{
    GrusherData grusherData;
    [SerializeField]
    DataCenterScript dataCenter;

    public InputField grusherName;
    public InputField dateOfBirth;

    public Toggle boy;
    public Toggle girl;
    public Toggle left;
    public Toggle right;

    public Text warningText;

    private bool problemRegister;
    public Visibility thisWindow;

    // Use this for initialization
    void Start()
    {
        grusherData = new GrusherData();
        // Start replaces the serialized reference with the first DataCenterScript found in the
        // scene.
        dataCenter = FindObjectOfType<DataCenterScript>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ReadFields()
    {
        problemRegister = false;
        warningText.text = string.Empty;
        // A fresh object is made on each call, so each list entry is a separate instance.
        grusherData = new GrusherData();

        grusherData.grusherName = grusherName.text;

        // The birth date is stored as the raw text, with no parsing.
        grusherData.birthDay = dateOfBirth.text;

        SetGender();
        SetHand();

        if (!problemRegister)
        {
            dataCenter.theGrusherDatas.Add(grusherData);
            thisWindow.MakeInvisible();
        }
    }

    void SetGender()
    {
        // Exactly one toggle must be on. When neither or both are on, the value is "NAN", and
        // registration is not blocked.
        if (boy.isOn && !girl.isOn)
        {
            grusherData.gender = "male";
        }
        else if (!boy.isOn && girl.isOn)
        {
            grusherData.gender = "female";
        }
        else
        {
            grusherData.gender = "NAN";
        }
    }

    void SetHand()
    {
        // When neither or both hand toggles are on, registration is blocked. Because the warning
        // was just cleared, it reads ", please select main hand".
        if (left.isOn && !right.isOn)
        {
            grusherData.mainHand = "left";
        }
        else if (!left.isOn && right.isOn)
        {
            grusherData.mainHand = "right";
        }
        else
        {
            problemRegister = true;
            warningText.text = warningText.text + ", please select main hand";
        }
    }
}
