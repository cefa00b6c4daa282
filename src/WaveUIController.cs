using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes wave, level, brushing-guide and score labels into assigned Text fields, and holds a
/// tutorial Animator. Labels are built by plain concatenation, so "Wave" + 3 shows "Wave3".
/// </summary>
public class WaveUIController : MonoBehaviour {
    public Text waveText;
    public Text levelText;
    public Text brushGuidTxt;
    public Text scoreTxt;
    

    public Animator BrushTutorialAnimator;

    /// <summary>
    /// Indexed directly by SetBrushGuidText, so with eight entries the valid wave indices are 0 to
    /// 7, and any other index throws.
    /// </summary>
    public string[] brushGuidTxtArray = new string[]{"Brush Upper",
                                            "Brush Upper Biting Surface",
                                            "Brush Upper",
                                            "Brush Lower",
                                             "Brush Lower",
                                             "Brush Lower",
                                             "Spit",
                                             "Brush Tongue"};

	// Use this for initialization
	void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    void SetLevelText(int level) {
        this.levelText.text = "Level" + level;
    }
    public void SetWaveText(int waveIndex ) {
        this.waveText.text = "Wave" + waveIndex;
    }

    public void SetBrushGuidText(int waveIndex) {
        this.brushGuidTxt.text = this.brushGuidTxtArray[waveIndex];
    }
    /// <summary>
    /// Takes a wave and phase index and branches on wave numbers 1 to 6.
    /// </summary>
    public void SetAnimaAsWave(int waveIndex, int phaseIndex ){
        switch (waveIndex) {
            case 1:
                if (phaseIndex == 1) {

                }
                break;
            case 2:
                break;
            case 3:
                break;
            case 4:
                break;
            case 5:
                break;
            case 6:
                break;
        }
    }
}
