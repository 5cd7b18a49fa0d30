/*
 * Spins the object each frame by rotationAmount Euler degrees per second.
 */
using UnityEngine;

public class RotateComet : MonoBehaviour 
{
    public Vector3 rotationAmount;

    void Update()
    {
        transform.Rotate(rotationAmount * Time.deltaTime);
    }
}
