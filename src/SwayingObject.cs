using UnityEngine;

/// <summary>
/// Sways the object around x only while its first child's renderer is visible, so hidden objects
/// cost no rotation.
/// </summary>
public class SwayingObject : MonoBehaviour 
{	
	public float Speed = 1.0f;
	public float Amplitude = 0.05f;
	
	private float origRotX;
	private bool isActive = false;
	private Renderer childRenderer;
	
	void Awake ()
	{
		// The starting x angle in degrees.
		origRotX = transform.localEulerAngles.x;	
		childRenderer = transform.GetChild(0).renderer;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( childRenderer.isVisible)
		{
			if(isActive == false)
			{
				isActive = true;
				// On becoming visible the starting x angle is restored, so the sway does not drift.
				transform.localEulerAngles = new Vector3(origRotX, transform.localEulerAngles.y, transform.localEulerAngles.z);
			}
			else
			{
				// Rotate is relative, so each frame adds cos(time*Speed)*Amplitude degrees; the
				// per-frame change depends on frame rate.
				transform.Rotate(Mathf.Cos( Time.time * Speed ) * Amplitude, 0, 0);
			}
		}
		else
		{
			isActive = false;	
		}
	}
}
