using UnityEngine;
using Fungus;

public class SetLanguage : MonoBehaviour {

    /// <summary>
    /// Set in Awake so Fungus uses the device language's enum name, such as "English", before any
    /// Start runs.
    /// </summary>
    private void Awake() {
        this.GetComponent<Localization>().SetActiveLanguage(Application.systemLanguage.ToString());
    }

    private void Start() {
    }
    // Update is called once per frame
    void Update () {
		
	}


}
