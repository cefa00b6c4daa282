using UnityEngine;

public class CoinSoundUponStart : MonoBehaviour {

    // Use this for initialization
    void Start () {
        // Throws if no SoundController is in the scene.
        SoundController soundControler = FindObjectOfType <SoundController>();

        soundControler.playGoldSound();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
