/*
 * Spins the object about its local up axis at speed degrees per second.
 */
using UnityEngine;

public class EarthSpinScript : MonoBehaviour
{
	public float speed = 10.0f;

	void Update()
	{
		transform.Rotate(Vector3.up, speed * Time.deltaTime);
	}

}
