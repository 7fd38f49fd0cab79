using UnityEngine;

/// <summary>
/// Plays the announcement and music clips on its audio source.
/// </summary>
public class MusicController : MonoBehaviour
{
	public void PlayOneShot(string path)
	{
		audio.PlayOneShot(Resources.Load(path) as AudioClip);
	}
}
