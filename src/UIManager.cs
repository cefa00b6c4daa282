using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main scene's panels and shared UI pieces, each a fixed slot set up in the Editor.
/// </summary>
public class UIManager : MonoBehaviour
{
    private static UIManager _myUI;

    public GameObject[] rects;
    public Sprite[] AvatarChoose;
    public GameObject[] itemsBrush;
    public GameObject[] itemsHero;
    public GameObject itembar;
    public Button[] PageButton;
    public Image ZZ_image;

    private void Awake()
    {
        if (_myUI == null)
        {
            _myUI = this;
        }
    }

    public static UIManager GetInstance()
    {
        return _myUI;
    }

    /// <summary>
    /// Keeps the level chosen on the profile panel (ChangeScene.CloseProfile) for the games.
    /// </summary>
    public void SetDefaultLevel(string level)
    {
        SceneInfoSync.Instance.defaultLevel = level;
    }

    /// <summary>
    /// Back from the friend search panel (slot 15) once a friend request is sent.
    /// </summary>
    public void OnbackListener()
    {
        rects[15].SetActive(false);
    }
}
