/*
 * Each press of the space key sets the alpha of this object's renderer material to the field a,
 * keeping red, green and blue unchanged.
 */
using UnityEngine;

public class tmpOpacity : MonoBehaviour
{
    public float a = 0.5f;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("space"))
        {
            AdjustOpacity(a);
        }
    }

    void AdjustOpacity(float opacity)
    {
        GetComponent<Renderer>().material.color = new Color(GetComponent<Renderer>().material.color.r,
            GetComponent<Renderer>().material.color.g,
            GetComponent<Renderer>().material.color.b, a);
    }
}
