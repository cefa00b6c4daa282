using UnityEngine;

// Base of the app's click scripts (ConfirmButton); ChangePhoto keeps one as a field.
public class OnClick : MonoBehaviour
{
}
