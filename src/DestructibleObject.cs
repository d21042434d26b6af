using UnityEngine;

/// <summary>
/// The ball in pieces: hidden until the ball breaks, then placed where it broke with the ball's
/// velocity on every piece.
/// </summary>
public class DestructibleObject : MonoBehaviour
{
	[SerializeField]
	Rigidbody[] pieces;

	Vector3[] startPositions;

	public bool Active {
		set {
			gameObject.SetActive (value);
		}
	}

	public void Initialize ()
	{
		startPositions = new Vector3[pieces.Length];
		for (int i = 0; i < pieces.Length; i++) {
			startPositions[i] = pieces[i].transform.localPosition;
		}
	}

	public void Destroy (Vector3 position, Quaternion rotation, Vector3 velocity)
	{
		transform.position = position;
		transform.rotation = rotation;
		Active = true;
		for (int i = 0; i < pieces.Length; i++) {
			pieces[i].velocity = velocity;
		}
	}

	public void Reset ()
	{
		for (int i = 0; i < pieces.Length; i++) {
			pieces[i].transform.localPosition = startPositions[i];
			pieces[i].velocity = Vector3.zero;
			pieces[i].angularVelocity = Vector3.zero;
		}
	}
}
