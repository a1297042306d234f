/*
 * A projectile that takes an element, colours its sprite to match it, is pushed once by an impulse
 * and destroys itself after timespan seconds or on touching an Obstacles-tagged object. Other code
 * reads its element and its owner through GetCharge and IsFromPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(CircleCollider2D))]
public class BulletController : MonoBehaviour
{
    public float speed = 1000.0f;
    public float timespan = 1.0f;
    ElementType type;
    bool playerShot; //If player shot then collect element
    Rigidbody2D rb;
    SpriteRenderer spriteRenderer;



    void Awake()
    {
        rb = this.gameObject.GetComponent<Rigidbody2D>();
        spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();

    }



    public void Shoot(Vector3 startingPos, Vector3 direction, ElementType charge, bool playerShot = true)
    {
        //Set pos,type
        type = charge;
        this.playerShot = playerShot;


        // Any element other than these three keeps the sprite's existing colour.
        if (type == ElementType.Fire)
        {
            spriteRenderer.color = Color.red;
        }
        else if (type == ElementType.Water)
        {
            spriteRenderer.color = Color.cyan;
        }
        else if (type == ElementType.Nature)
        {
            spriteRenderer.color = Color.green;
        }

		transform.position = startingPos;
        //Moves bullet towards mouse pointer by adding force to RB
        rb.AddForce(direction * speed, ForceMode2D.Impulse);
        // The impulse adds direction*speed divided by the body's mass to the velocity at once;
        // direction is not normalised here, so its length scales the bullet's speed.
        StartCoroutine(waitForSeconds());

    }
    //Destroys bullet after timespan
    IEnumerator waitForSeconds()
    {
        yield return new WaitForSeconds(timespan);
        Destroy(this.gameObject);
    }


    public ElementType GetCharge()
    {
        return type;
    }

    public bool IsFromPlayer()
    {
        return playerShot;
    }

    //Destroys bullet when it hits an obstacle
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Obstacles"))
        {
            Destroy(this.gameObject);
        }
    }

}
