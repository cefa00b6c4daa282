/*
 * Empty MonoBehaviour whose Start and Update callbacks do nothing.
 */
using UnityEngine;

public class BrushReporter : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
