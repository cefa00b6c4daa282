/*
 * Ties a player-selection window to the shared EventController: it subscribes to the static
 * OnMakeWindowVisible event while enabled and shows itself when the broadcast ID matches its own,
 * and StartGame passes the chosen GrusherData to the controller and then hides the window.
 */
using UnityEngine;

public class PlayerSelectionWindowScript : MonoBehaviour
{
    public EventController eventController;
    public Visibility thisWindow;

    string ID = "PlayerSelectionWindow";

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the static event from calling back
    /// into a disabled or destroyed component.
    /// </summary>
    void OnEnable()
    {
        EventController.OnMakeWindowVisible += OnMakeWindowVisible;
    }

    void OnDisable()
    {
        EventController.OnMakeWindowVisible -= OnMakeWindowVisible;
    }

    // Use this for initialization
    void Start()
    {
        Debug.Log("why copy?");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void StartGame(GrusherData theGrusher)
    {
        eventController.StartGame(theGrusher);
        thisWindow.MakeInvisible();
    }

    void OnMakeWindowVisible(string windowID)
    {
        // Every window hears each broadcast, so only the one whose ID matches reacts.
        if (ID == windowID)
        {
            thisWindow.MakeVisible();
            Debug.Log("Testing ID");
        }
    }
}
