/*
 * Shows one grusher's avatar and name, both read from the Childs component on this object.
 */
using UnityEngine.UI;
using UnityEngine;

public class ChangePhoto : MonoBehaviour
{
    public Text nameField;
    Image avatarImage;
    static OnClick _onclick;
    void Start()//the user's head index determines which image is shown.
    {
        Childs child = this.transform.GetComponent<Childs>();
        // Fixed path: the third child of the third child must hold the Image.
        avatarImage = this.transform.GetChild(2).GetChild(2).GetComponent<Image>();
        if (child.grusherHeadIndex == 0)
        { avatarImage.sprite = UIManager.GetInstance().AvatarChoose[0]; }
        else
        {
            // Indexes other than 0 and 1 keep whatever sprite the image already had.
            if (child.grusherHeadIndex == 1)
            { avatarImage.sprite = UIManager.GetInstance().AvatarChoose[1]; }
        }


        GetName();

    }

    public static OnClick GetInstance()
    {
        return _onclick;
    }

    void GetName()
    {
        this.nameField.text = this.transform.GetComponent<Childs>().grusherName;
    }


}
