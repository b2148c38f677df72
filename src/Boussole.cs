/*
 * Resets its object's world rotation every frame to 180° about y.
 */
using UnityEngine;

public class Boussole : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
    }
}
