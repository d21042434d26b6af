/*
 * A theme with no scene object: it only sets the main camera background to the fog colour, and
 * because Root stays null, Follow and Reset do nothing.
 */
using UnityEngine;

[CreateAssetMenu (menuName="Minimalictic Theme")]
public class MinimalisticTheme : GameTheme 
{
	Camera _camera;
	public override int Key {
		get {
			return 0;
		}
	}

	protected override Transform Root {
		get {
			return null;
		}
	}

	public override void Set (bool value)
	{
		// Root is null, so this runs on every call.
		if (!Initialized) {
			_camera = Camera.main;
		}
	}

	public override void Upd ()
	{
		_camera.backgroundColor = Gameplay.currentThemeColors.fog;
	}

	public override void Follow (Transform target)
	{	
	}

	public override void Reset ()
	{	
	}

}
