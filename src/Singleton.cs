/*
 * Gives each subclass one instance, found on first use. Awake destroys the game object of any
 * later duplicate.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{

	private static T instance;
	public static T Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}

	protected virtual void Awake(){
		if (Instance == null) {
			instance = (T)this;
		} else if (instance != this) {
			Destroy (gameObject);
		}
	}
}
