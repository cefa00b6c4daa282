/*
 * Loads the scene named newMain once wait_time seconds have passed after Start, waiting in a
 * coroutine so frames keep running meanwhile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GotonewMain : MonoBehaviour
{
    public float wait_time = 5.2f;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(wait_for_newMain());
    }

    IEnumerator wait_for_newMain()
    {
        yield return new WaitForSeconds(wait_time);   //等待5.2秒

        SceneManager.LoadScene("newMain");
    }
}
