using Ricimi;
using UnityEngine;

public class TestingScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("space"))
        {
            Debug.Log("Testing:");
            eventController.MakeWindowVisible("PlayerSelectionWindow");

        }
    }

    public EventController eventController;
}
