using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Loading scene's loader: it loads the game scene the caller named in Glob.loadScenename
/// (ChangeScene, Panel_Chnage), while the scene's ring (quanUpdata) spins until that scene is in.
/// </summary>
public class Loading : MonoBehaviour
{
    void Start()
    {
        SceneManager.LoadSceneAsync(Glob.loadScenename);
    }
}
