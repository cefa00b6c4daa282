/*
 * Reads a registration form into a RegisterData and, if the two password fields match, stores it
 * on the DataCenterScript and hides the window. The data object is created once in Start and
 * reused for each ReadFields call.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReadRegister : MonoBehaviour
{
    RegisterData data;
    public Visibility theWindow;
    public DataCenterScript dataCenter;

    public InputField usernameField;
    public InputField passwordField;
    public InputField confirmPasswordField;
    public InputField emailField;
    public InputField confirmEmailField;

    private bool problemRegister;

    // Use this for initialization
    void Start()
    {
        // ReadFields writes into this object, so Start must run before the first ReadFields call.
        data = new RegisterData();

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ReadFields()   
    {
        problemRegister = false;
        data.username = usernameField.text;

        // A password mismatch is the only case that blocks registration. The password then keeps
        // its previous value.
        if (passwordField.text == confirmPasswordField.text)
        {
            data.password = passwordField.text;
        }
        else
        {
            problemRegister = true;
        }
        
        // A mismatched email leaves data.email unchanged, either the default "NAN" or the last
        // accepted value, and does not block registration.
        if (emailField.text == confirmEmailField.text)
        {
            data.email = emailField.text;

        }

        Debug.Log("Registering user: " + data.username);

        if (!problemRegister)
        {
            // This assigns a reference to the same data instance. Later ReadFields calls change
            // the object that theUser points to.
            dataCenter.theUser = data;
            theWindow.MakeInvisible();
        }
    }
}
