using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Both fields are declared but never assigned, so the type adds nothing beyond OnClick.
/// </summary>
public class ConfirmButton : OnClick
{

    private Button ConfirBtn;
    private OnClick _onClick;


    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
