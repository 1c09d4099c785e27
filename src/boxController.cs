/*
 * Pushes a box one unit along dir when a LimitMask raycast finds nothing ahead, returning whether
 * it moved.
 */
using UnityEngine;

public class boxController : MonoBehaviour
{
    public LayerMask LimitMask;

    BoxCollider2D boxColider;
    void Start()
    {
        boxColider = GetComponent<BoxCollider2D>();
    }

    public bool movement(Vector3 dir)
    {
        // The box's own collider is disabled during the cast so that a ray starting inside the box
        // cannot hit the box itself.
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
}
