using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's leave button.
/// </summary>
public class Gamebutton : MonoBehaviour
{
    /// <summary>
    /// Leaves the game for the main scene; the parent's app is no longer gaming.
    /// </summary>
    public void SureClick()
    {
        if (UserInfoManager.GetInstance() != null)
        {
            UserInfoManager.GetInstance().gameState = GameState.NotGaming;
        }
        SceneManager.LoadScene("newMain");
    }
}
