/*
 * Plays escalating reward clips: each pickup plays the current clip and steps to the next one,
 * held at the last clip. Two cubes passed without a pickup restart the sequence from the first
 * clip.
 */
using UnityEngine;

public class RewardSound : MonoBehaviour 
{
	[SerializeField]
	AudioClip[] sounds;

	int soundIndex, passedCubes;

	void Start ()
	{
		Gameplay.Instance.EventOnGotLighting += PlaySound;
		Gameplay.Instance.EventOnSuccessPassedCube += OnPassedCube;
	}

	void OnPassedCube ()
	{
		passedCubes ++;
		if (passedCubes == 2) {		
			soundIndex = 0;
		}
	}

	void PlaySound(bool isBallPreview){
		AudioManager.Instance.Play (sounds [soundIndex]);
		passedCubes = 0;
		soundIndex = Mathf.Clamp (soundIndex + 1, 0, sounds.Length - 1);
	}
}
