using UnityEngine;
using UnityEngine.SceneManagement;


public class StartSceneButton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// Loads whatever scene name Ricimi.ChangeScene.gameName holds when clicked.
    /// </summary>
    public void changeScene()

    {
        SceneManager.LoadScene(Ricimi.ChangeScene.gameName);


    }
}
