/*
 * Pickup that restores the player's health to maxHealth on trigger contact and then destroys
 * itself.
 */
using UnityEngine;

public class HolyHeart : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            PlayerMove playerMove = collision.gameObject.GetComponent<PlayerMove>();
            playerMove.health = playerMove.maxHealth;
            Destroy(gameObject);
        }
    }
}
