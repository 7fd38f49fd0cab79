/*
 * Spins the object every frame about its local x, y and z axes, each at its own degrees per
 * second.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour {
	
	public int Xspeed = 0;
	public int Yspeed = 0;
	public int Zspeed = 0;
	
	void Update ()
	{
		this.transform.Rotate(Vector3.right * Time.deltaTime * Xspeed);	
		this.transform.Rotate(Vector3.up * Time.deltaTime * Yspeed);
		this.transform.Rotate(Vector3.forward * Time.deltaTime * Zspeed);
	}
}
