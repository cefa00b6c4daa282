/*
 * Subscribes its OnMakeWindowVisible handler to the EventController event while the component is
 * enabled, and removes it when the component is disabled.
 */
using UnityEngine;

public class UIWindowController : MonoBehaviour
{
    public GameObject GrusherSelection;

    void OnEnable()
    {
        EventController.OnMakeWindowVisible += OnMakeWindowVisible;
    }

    void OnDisable()
    {
        EventController.OnMakeWindowVisible -= OnMakeWindowVisible;
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnMakeWindowVisible(string windowID)
    {
    }
}
