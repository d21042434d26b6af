using UnityEngine;

/// <summary>
/// Theme asset whose scene objects are created lazily; Key is its index and save value.
/// </summary>
public abstract class GameTheme : ScriptableObject 
{
	[SerializeField]
	int price;

	protected bool active;
	protected Vector3 startPosition;
	/// <summary>
	/// Initialized is true only once the theme's scene object exists.
	/// </summary>
	protected bool Initialized {
		get {
			return Root != null;
		}
	}

	protected abstract Transform Root { get; }
		
	public bool Active {
		get {
			return active;
		} set {	
			// Set runs before active is updated, so overrides can compare the old state against
			// the requested one.
			Set (value);
			active = value;
		}
	}

	protected virtual void Initialize ()
	{
	}

	public abstract int Key { get; }
	public abstract void Upd ();

	public abstract void Set (bool value);

	public virtual void Follow (Transform target)
	{
		if (!Initialized) {
			Initialize ();
			if (Root != null) {
				startPosition = Root.position;
			}
		}
		if (Root != null) {
			Root.SetParent (target);
		}
	}

	/// <summary>
	/// Detaches the root and moves it back to where it was created, then reapplies the colours.
	/// A theme whose root is not created yet has nothing to reset.
	/// </summary>
	public virtual void Reset ()
	{
		if (Root != null) {
			Root.SetParent (null);
			Root.position = startPosition;
			Upd ();
		}
	}

	public int Price{get{ return price;}}

}
