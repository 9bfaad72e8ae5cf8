/*
 * Moves the object forward at moveSpeed and steers it by device tilt. Update reads the
 * accelerometer's x axis into rotation, and FixedUpdate, only while GameController reports a
 * started and unfinished game, moves the Rigidbody and yaws it about its own up axis.
 */
using UnityEngine;

[RequireComponent(typeof(GravityBody))]
public class FirstPersonController : MonoBehaviour
{

    public float moveSpeed = 10f;
    public float rotationSpeed = 50f;

 

    Rigidbody rigidbody;
    float rotation;

    Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        GameObject emptyGO = new GameObject();
    }

    // Update is called once per frame
    void Update()
    {

       
       rotation = Input.acceleration.x * 20;

    
    }
    private void FixedUpdate()
    {

        if (!FindObjectOfType<GameController>().gameStart)
        {
            return;
        }
        if (FindObjectOfType<GameController>().gameHasEnded)
        {
            return;
        }
        rb.MovePosition(rb.position + transform.forward * moveSpeed * Time.fixedDeltaTime);

        // Example: a tilt of 0.5 gives rotation 10, so with rotationSpeed 50 and a 0.02 s step the
        // target is 10 degrees of yaw.
        Vector3 rotAmount = Vector3.up * rotation * rotationSpeed * Time.fixedDeltaTime;
        Quaternion deltaRot = Quaternion.Euler(rotAmount);
        Quaternion targetRot = rb.rotation * deltaRot;
        rb.MoveRotation(Quaternion.Slerp(rb.rotation, targetRot, 50f * Time.deltaTime)) ;
    }
}
