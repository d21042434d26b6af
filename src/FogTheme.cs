using UnityEngine;

[CreateAssetMenu (menuName ="Fog Theme")]
public class FogTheme : GameTheme 
{
	[SerializeField]
	Drawable backgroundPrefab;

	Drawable background;
	ParticleSystem starsParticles;

	public override int Key {
		get {
			return 1;
		}
	}

	protected override Transform Root {
		get {
			if (background != null) {
				return background.transform;
			} 
			return null;
		}
	}

	protected override void Initialize ()
	{
		// Creating the background makes Root non-null, which is what Initialized checks.
		background = Instantiate (backgroundPrefab);
		startPosition = background.transform.position;
		starsParticles = background.GetComponentInChildren<ParticleSystem> ();
		Gameplay.Instance.Fog.enabled = true;
	}

	public override void Set (bool value)
	{
		// On first use the new background is created active with fog on, so active is made to say
		// so, and the branch below hides them when the theme is not to be shown.
		if (!Initialized) {
			Initialize ();			
			active = true;
		}
		if(active!=value) {
			background.gameObject.SetActive (value);
			starsParticles.gameObject.SetActive (value);
			Gameplay.Instance.Fog.enabled = value;
		}
		if (value) {
			// Particles are pre-simulated for 10 seconds so the star field appears already filled
			// in rather than empty.
			starsParticles.Simulate (10f);
			starsParticles.Play ();
		}
	}

	public override void Upd ()
	{		
		RenderSettings.fogColor = Gameplay.currentThemeColors.fog;
		background.Color = Gameplay.currentThemeColors.background;
	}

}
