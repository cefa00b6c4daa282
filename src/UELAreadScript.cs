using UnityEngine;
using UnityEngine.UI;

public class UELAreadScript : MonoBehaviour
{
    public Toggle statementToggle;
    public Text warningText;
    public DataCenterScript dataCenter;
    public Visibility thisWindow;
    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }

    public void confirmAction() {
        // Closing the window needs the toggle to be on; otherwise a warning is shown and the
        // window stays open.
        if (statementToggle.isOn) {
            // Only true is ever stored here; this method never clears the agreement.
            dataCenter.userAgreement = statementToggle.isOn;
            thisWindow.MakeInvisible();
        } else {
            Warning();
        }
    }

    void Warning() {
        warningText.text = "You have to agree to the agreement to use the game";
    }
}
