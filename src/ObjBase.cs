/*
 * Sets the depth from y once at start, with z equal to y times 0.1.
 */
using UnityEngine;

public class ObjBase : MonoBehaviour
{
    public virtual void Start()
    {
        transform.position = new UnityEngine.Vector3(transform.position.x, transform.position.y, transform.position.y * 0.1f);
    }
}
