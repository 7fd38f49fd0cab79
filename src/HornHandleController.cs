using UnityEngine;
using System.Collections;

/// <summary>
/// Blows the train's horn on its audio source.
/// </summary>
public class HornHandleController : MonoBehaviour
{
	public void honkHornForTime(float seconds)
	{
		audio.clip = Resources.Load("Sounds/horn") as AudioClip;
		audio.Play();
		StartCoroutine(stopHornAfter(seconds));
	}

	IEnumerator stopHornAfter(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		audio.Stop();
	}
}
