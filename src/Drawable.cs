using UnityEngine;

/// <summary>
/// Object whose colour and alpha are written to its own material's _Color; it takes the material on
/// first use.
/// </summary>
public class Drawable : MonoBehaviour
{
	protected bool initialized;

	Material material;

	public byte Alpha {
		get {
			if (!initialized) {
				Initialize ();
			}
			return ((Color32)material.GetColor (Lighting.COLOR)).a;
		} set {
			if (!initialized) {
				Initialize ();
			}
			Color32 color = material.GetColor (Lighting.COLOR);
			color.a = value;
			material.SetColor (Lighting.COLOR, color);
		}
	}

	public Color32 Color {
		set {
			if (!initialized) {
				Initialize ();
			}
			material.SetColor (Lighting.COLOR, value);
		}
	}

	protected virtual void Initialize ()
	{
		material = GetComponent<Renderer> ().material;
		initialized = true;
	}
}
