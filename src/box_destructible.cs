/*
 * Acts as a pushable box in the same way as boxController; when destroyed, it plays its sound,
 * vanishes and is removed one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class box_destructible : MonoBehaviour
{
    public LayerMask LimitMask;

    BoxCollider2D boxColider;
    public AudioSource audioDestructible;


    void Start()
    {
        boxColider = GetComponent<BoxCollider2D>();
    }

    public bool movement(Vector3 dir)
    {
        boxColider.enabled = false;

        RaycastHit2D hit = Physics2D.Raycast(transform.position, dir, 1f, LimitMask);

        boxColider.enabled = true;

        if(!hit.collider)
        {
            transform.position+= dir;
            return true;
        }
        return false;
    }

    public void DestroyBox()
    {
        StartCoroutine(destroir());
    }

    /// <summary>
    /// Collider and renderer go off at once, so the box stops blocking raycasts and disappears
    /// while the sound plays; the object itself is destroyed after one second.
    /// </summary>
    IEnumerator destroir()
    {
        audioDestructible.Play();
        boxColider.enabled = false;
        GetComponent<SpriteRenderer>().enabled = false;

        yield return new WaitForSeconds(1);

        Destroy(this.gameObject);
    }
}
