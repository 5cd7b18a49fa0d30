/*
 * Turns this object to face the player vehicle every frame, after Update runs.
 */
using UnityEngine;

public class LookatPlayer : MonoBehaviour 
{
    Transform playerTransform;

    void Start()
    {
        playerTransform = GameManager.instance.playerVehicle.transform;
    }

    void LateUpdate()
    {
        transform.LookAt(playerTransform);
    }
}
