/*
 * Each physics step, eases the camera toward the player's position plus a fixed offset and turns
 * it to face the player.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    [SerializeField] private GameObject player;
    [SerializeField] private float movementSpeed;
    [SerializeField] private Vector3 positionOffset;

    private void FixedUpdate()
    {
        var playerPosition = player.transform.position + positionOffset;
        
        // The blend fraction is movementSpeed times the step time, so the camera closes a share of
        // the remaining gap each step rather than snapping.
        transform.position = Vector3.Lerp(transform.position, playerPosition, movementSpeed * Time.deltaTime);

        transform.LookAt(player.transform);
    }
}
