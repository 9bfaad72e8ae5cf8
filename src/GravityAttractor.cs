/*
 * Pulls a Rigidbody toward this object's centre (negative gravity means inward) and rotates it so
 * its up axis points outward.
 */
using UnityEngine;

public class GravityAttractor : MonoBehaviour
{

    public float gravity = -9.8f;

    public void Attract(Rigidbody body)
    {
        Vector3 gravityUp = (body.position-transform.position).normalized;
        Vector3 localUp = body.transform.up;

        body.AddForce(gravityUp * gravity);
        body.rotation = Quaternion.FromToRotation(localUp,gravityUp) * body.rotation;

    }

    
}
