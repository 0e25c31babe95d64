/*
 * Trigger that moves the player to teleportPosition and disables its grapple joint and line, so no
 * rope stays attached to the old spot.
 */
using UnityEngine;

public class Teleport : MonoBehaviour
{
    public Vector2 teleportPosition;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            collision.gameObject.transform.position = teleportPosition;
            collision.gameObject.GetComponent<Grapple>().joint.enabled = false;
            collision.gameObject.GetComponent<Grapple>().line.enabled = false;
        }
    }
}
