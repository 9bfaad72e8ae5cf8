using UnityEngine;

/// <summary>
/// Holds a body to the planet: every physics step the scene's GravityAttractor pulls it toward the
/// centre and turns it upright.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class GravityBody : MonoBehaviour
{
    GravityAttractor planet;
    Rigidbody rb;

    void Start()
    {
        planet = FindObjectOfType<GravityAttractor>();
        rb = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        planet.Attract(rb);
    }
}
