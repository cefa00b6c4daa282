/*
 * Holds the pause state. PauseTheGame and UnPauseTheGame set Time.timeScale and GrushAPIScript's
 * GameIsReady flag, and Update reapplies the time scale from paused every frame.
 */
using FenraRix;
using UnityEngine;

public class PauseTheGameScript : MonoBehaviour {

public bool paused;

// Use this for initialization
void Start () {
    paused = false;
}

// Update is called once per frame
void Update () {
    if (paused) {
        Time.timeScale = 0;
    } else if (!paused) {
        Time.timeScale = 1;
    }
}

public void PauseTheGame () {
    // GameIsReady is cleared before pausing and is set again only after unpausing.
    GrushAPIScript.Instance.GameIsReady = false;
    paused = true;
    Time.timeScale = 0;
}

public void UnPauseTheGame () {
    paused = false;
    Time.timeScale = 1;
    GrushAPIScript.Instance.GameIsReady = true;
}
}
