/*
 * A theme backed by one instantiated water object, which is created on the first Set and then
 * shown or hidden. Upd writes the current fog and background colours into its material.
 */
using UnityEngine;

[CreateAssetMenu (menuName = "Water Theme")]
public class WaterTheme : GameTheme 
{
	[SerializeField]
	Drawable waterPrefab;

	Drawable water;
	Material material;

	public override int Key {
		get {
			return 2;
		}
	}

	protected override Transform Root {
		get {
			if (water != null) {
				return water.transform;
			} return null;
		}
	}

	protected override void Initialize ()
	{
		water = Instantiate (waterPrefab);
		// sharedMaterial is the renderer's shared material asset, so the colours set in Upd reach
		// every renderer that uses it.
		material = water.GetComponent<MeshRenderer>().sharedMaterial;
		startPosition = water.transform.position;
	}

	public override void Set (bool value)
	{
		if (!Initialized) {
			Initialize ();			
			// The new water is created active.
			active = true;
		}
		if (active!=value) {
			water.gameObject.SetActive (value);
		}
	}

	public override void Upd ()
	{
		material.SetColor (Lighting.COLOR, Gameplay.currentThemeColors.fog);
		material.SetColor ("_FadeColor", Gameplay.currentThemeColors.background);
	}
}
