/*
 * Drives one player slot. It holds a GrusherData, shows its name, switches between the user,
 * delete and new-user buttons, and hands the held player to the selection window.
 */
using FenraRix;
using UnityEngine;
using UnityEngine.UI;

public class PlayerButtonScript : MonoBehaviour
{
    private GrusherData theGrusher;

    public Text username;

    public Visibility userButton;
    public Visibility deleteButton;
    public Visibility newUserButton;

    private PlayerSelectionWindowScript playerSelectionWindow;

    // Use this for initialization
    void Start()
    {
        // The selection window is found among the parents at Start; ClickUserButton depends on it.
        playerSelectionWindow = GetComponentInParent<PlayerSelectionWindowScript>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void UpdateGrusher(GrusherData newGrusher)
    {
        theGrusher = newGrusher;
        UpdateButton();
    }


    /// <summary>
    /// Needs theGrusher to be set; after DeleteUser it is null.
    /// </summary>
    void UpdateButton()
    {
        username.text = theGrusher.grusherName;
    }

    /// <summary>
    /// Delete is offered only while a player is held.
    /// </summary>
    void ShowDeleteButton()
    {
        if (theGrusher != null)
        {
            deleteButton.MakeVisible();
        }
    }

    void ShowNewUserButton()
    {
        deleteButton.MakeInvisible();
        userButton.MakeInvisible();
        newUserButton.MakeVisible();
    }

    /// <summary>
    /// ShowUserButton and ShowNewUserButton each leave exactly one of user and new-user visible,
    /// with delete hidden.
    /// </summary>
    void ShowUserButton()
    {
        newUserButton.MakeInvisible();
        deleteButton.MakeInvisible();
        userButton.MakeVisible();
    }

    void DeleteUser()
    {
        theGrusher = null;
        ShowNewUserButton();
    }

    void ClickDeleteButton()
    {
    }

    void ClickUserButton()
    {
        // Passes the held player to the window's StartGame, even if it is null.
        playerSelectionWindow.StartGame(theGrusher);
    }

    void ClickNewUser()
    {
    }
}
