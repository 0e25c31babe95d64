/*
 * Player controller. Each frame it moves the transform by horizontal input, flips the sprite
 * toward the movement and jumps with an impulse when grounded. It also feeds the animation flags
 * and the health slider, and publishes its position to StaticHolder for enemies. When health
 * reaches zero, gold is cleared and MainMenu loads once. TakeDamage only lowers health, and the
 * death check runs in Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerMove : MonoBehaviour
{
    public float speed;
    public float health;
    public float maxHealth;
    public Slider healthSystem;

    [HideInInspector]
    public bool facingRight = true;

    public float jumpForce;
    public Transform feetPos;
    public float checkRadius;
    public LayerMask whatIsGround;
    public GameObject playerDeathEffect;

    private Rigidbody2D rb;
    private bool isMoving;
    private bool isGrounded;
    private bool isDead;
    private float x;
    private PlayerAnimations animations;
    private SpriteRenderer sr;


    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        animations = GetComponentInChildren<PlayerAnimations>();
        sr = GetComponentInChildren<SpriteRenderer>();
        health = maxHealth;
    }

    private void Update()
    {
        rb.WakeUp();
        StaticHolder.playerPosition = transform.position;
        x = Input.GetAxis("Horizontal");

        // The transform is moved directly, scaled by deltaTime, so speed is in units per second.
        Vector3 moveHorizontal = new Vector3(x, 0, 0) * (speed * Time.deltaTime);
        transform.position += moveHorizontal;

        if(moveHorizontal.x != 0)
        {
            isMoving = true;
        }
        else
        {
            isMoving = false;
        }


        if (facingRight == false && x > 0)
        {
            Flip();
        }
        else if(facingRight == true && x < 0)
        {
            Flip();
        }


        // The grounded check is a circle at the feet against whatIsGround, and each of the three
        // jump keys needs it.
        isGrounded = Physics2D.OverlapCircle(feetPos.position, checkRadius, whatIsGround);
        if ((Input.GetKeyDown(KeyCode.Space) && isGrounded) ||
            (Input.GetKeyDown(KeyCode.W) && isGrounded) ||
            (Input.GetKeyDown(KeyCode.UpArrow) && isGrounded))
        {
            rb.AddForce(new Vector2(0, jumpForce), ForceMode2D.Impulse);
            animations.Jump();
        }

        animations.isMoving = isMoving;
        // Flying means falling: only negative vertical velocity counts, not rising.
        animations.isFlying = IsFlying();
        // The slider gets a fraction, e.g. 30 of 100 health shows 0.3.
        healthSystem.value = health / maxHealth;

        // isDead makes the scene load start only once, even though health stays at or below zero.
        if(health <= 0 && !isDead)
        {
            isDead = true;
            StaticHolder.gold = 0;
            StartCoroutine(MyLoadScene());
        }
        if(health > maxHealth)
        {
            health = maxHealth;
        }
    }

    private IEnumerator MyLoadScene()
    {
        var asyncLoad = SceneManager.LoadSceneAsync("MainMenu");
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }

    public void Flip()
    {
        facingRight = !facingRight;
        sr.flipX = !sr.flipX;
    }

    private bool IsFlying()
    {
        if (rb.velocity.y < 0)
        {
            return true;
        }
        return false;
    }

    public void TakeDamage(int damage)
    {
        // The effect spawns on every hit, not only on death.
        Instantiate(playerDeathEffect, transform.position, Quaternion.identity);
        health -= damage;
    }
}
