using UnityEngine;

/// <summary>
/// Plays the game's sounds once through its AudioSource.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
	[SerializeField]
	AudioSource source;
	[SerializeField]
	AudioClip ballDestroy;

	public void Play (AudioClip clip)
	{
		source.PlayOneShot (clip);
	}

	public void OnBallDestroy ()
	{
		Play (ballDestroy);
	}
}
