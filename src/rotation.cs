/*
 * Adds xRotation, yRotation and zRotation degrees to the local Euler angles about every 0.0167 s
 * while enabled; clickOn restarts this timer and clickOff stops it.
 */
using UnityEngine;

public class rotation : MonoBehaviour 
{

	public float xRotation;
	public float yRotation;
	public float zRotation;


	void OnEnable()
	{
		InvokeRepeating("rotate", 0f, .0167f);
	}

	void OnDisable()
	{
		CancelInvoke();
	}

	public void clickOn()
	{
		// Cancelling first keeps repeated clicks from stacking timers, which would multiply the
		// spin rate.
		CancelInvoke();
		InvokeRepeating("rotate", 0f, .0167f);
	}
	public void clickOff()
	{
		CancelInvoke();
	}

	void rotate()
	{
		transform.localEulerAngles += new Vector3(xRotation, yRotation, zRotation);
	}
}
