/*
 * Spins the object about its local z axis at rotateSpeed degrees per second, scaled by
 * Time.deltaTime so that frame rate does not change the speed.
 */
using UnityEngine;
public class quanUpdata : MonoBehaviour
{
    public int rotateSpeed = 350;

    void Start()
    {
    }
    void Update()
    {
        transform.Rotate(Vector3.forward * rotateSpeed * Time.deltaTime);
    }
}
