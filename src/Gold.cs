/*
 * Pickup that adds goldValue to the shared gold, spawns optional particles and destroys itself
 * once a Player-tagged collider on layerMask is within grabDistance.
 */
using UnityEngine;

public class Gold : MonoBehaviour
{
    public float grabDistance;
    public LayerMask layerMask;
    public int goldValue;
    public GameObject goldParticles;

    private void Update()
    {
        // OverlapCircle returns one collider, so another object on the same layer can hide the
        // player that frame.
        Collider2D rayCast = Physics2D.OverlapCircle(transform.position, grabDistance, layerMask);
        if(rayCast != null)
        {
            if (rayCast.gameObject.CompareTag("Player"))
            {
                StaticHolder.gold += goldValue;
                if(goldParticles != null)
                {
                    Instantiate(goldParticles, transform.position, Quaternion.identity);
                }
                Destroy(gameObject);
            }
        }
    }
}
