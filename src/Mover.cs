/*
 * Moves the object along its local up axis at speed units per second on each physics step,
 * switching to down above world height 3 and back to up below 0.5.
 */
using UnityEngine;

public class Mover : MonoBehaviour
{
	public float speed;
	Vector3 MovingDirection = Vector3.up;

	void FixedUpdate()
    {
		gameObject.transform.Translate(MovingDirection * Time.fixedDeltaTime * speed);

		if (gameObject.transform.position.y>3)
        {
			MovingDirection = Vector3.down;
		}

		else if (gameObject.transform.position.y<0.5f)
        {
			MovingDirection = Vector3.up;
		}
	}
}
