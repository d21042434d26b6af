/*
 * Animates a pickup object. A generic Interpolator advances a percent by speed times frame time
 * and maps it through a supplied function, and Lighting keeps three of them: an alpha fade, a
 * scale pulse and a move toward a screen point. Active, DoAnimation and StopScaling set targets
 * that the owner's per-frame Upd call then plays out, and OnReset returns the object to a hidden
 * idle state.
 */
using UnityEngine;
using System;

[Serializable]
public struct Interpolator<T>
{
	public T from;
	public T to;
	/// <summary>
	/// Progress from from to to, not clamped here; the supplied functions clamp it, and Upd treats
	/// 1 or more as finished and 2 as parked.
	/// </summary>
	public float percent;
	public float speed;
	public Func<T, T, float, T> interpolate;

	public Interpolator (T from, T to, float percent, float speed, Func<T, T, float, T> interpolate)
	{
		this.from = from;
		this.to = to;
		this.percent = percent;
		this.interpolate = interpolate;
		this.speed = speed;
	}

	public T Value{ get { return interpolate (from, to, percent); } }

	public void Reset (T from, T to, float percent, float speed)
	{
		this.from = from;
		this.to = to;
		this.percent = percent;
		this.speed = speed;
	}

	public T InterpolateAndGetValue ()
	{
		percent += speed * Time.deltaTime;
		return Value;
	}
}

public class Lighting : Drawable
{
	public const string DRAW_TO = "_DrawTo", COLOR = "_Color";
	[Header ("Audio"), SerializeField]
	AudioClip onSetActive;
	[Header ("Reffereces"), SerializeField]
	ParticleSystem onPickUp;

	/// <summary>
	/// Interpolator speeds are added to percent per second, so turnOnSpeed 3 finishes a fade in
	/// about a third of a second, while rotationSpeed is in degrees added on each Upd call.
	/// </summary>
	public static float  rotationSpeed = 3f, turnOnSpeed = 3f, turnOffSpeed = 2f, scaleSpeed = 2f,
scaleFrom = 0.8f, scaleTo = 1.2f, animationSpeed = 3f;
	public bool Rotating { get; set; }

	public bool Scaling { get; set; }

	TrailRenderer trail;
	Interpolator<float> alphaLerp;
	Interpolator<float> scaleInterpolation;
	Interpolator<Vector3> screenPositionInterpolator;
	bool stopScaling;
	bool inAnimation;
	Transform parent;

	bool active;

	public bool Active {
		get {	
			if (!initialized) {
				Initialize ();
			}
			// Reads false while fading out (target 0) or during the pickup animation, even though
			// active stays true until OnReset.
			return active && alphaLerp.to!=0 && !inAnimation;
		} set {
			if (!initialized) {
				Initialize ();
			}
			if (value) {
				AudioManager.Instance.Play(onSetActive);
				active = value;
				gameObject.SetActive (value);
				alphaLerp.Reset (Alpha, 255f, 0f, turnOnSpeed);
			} else {	
				// Only retargets the fade, so the object stays active until Upd completes the
				// fade-out and calls OnReset.
				alphaLerp.Reset (Alpha, 0f,0f, turnOffSpeed);

			}
		}
	}

	protected override void Initialize ()
	{
		base.Initialize ();
		trail = GetComponent<TrailRenderer> ();
		// Percent 2 leaves the alpha and screen-position interpolators parked, because Upd only
		// advances them while below 1.
		alphaLerp = new Interpolator<float> (1f, 0f, 2f, turnOnSpeed, Mathf.SmoothStep);
		scaleInterpolation = new Interpolator<float> (scaleFrom, scaleTo, scaleSpeed, 0.5f, Mathf.SmoothStep);
		screenPositionInterpolator = new Interpolator<Vector3> (Vector3.zero, Vector3.zero, 2f, animationSpeed, Vector3.Lerp);
	}

	public void Upd ()
	{
		if (active) {
			if (alphaLerp.percent < 1f) {
				Alpha = (byte)alphaLerp.InterpolateAndGetValue ();
				// A finished fade-out ends in OnReset, except during the pickup animation, which
				// ends when it reaches its screen target.
				if (alphaLerp.percent >= 1f && !inAnimation && alphaLerp.to == 0) {
					OnReset ();
				}
			}
			if (Rotating) {
				if (inAnimation) {
					float baseAngle = Mathf.Abs (transform.eulerAngles.y);
					// During the pickup animation, spinning stops once the y angle is within 5
					// degrees of a full turn, but this frame's step is still applied.
					if (baseAngle >0f && baseAngle<5f || baseAngle>355f && baseAngle<360f) {
						Rotating = false;
					}
				}
				transform.rotation *= Quaternion.Euler (0f, rotationSpeed, 0f);
			}
			if (screenPositionInterpolator.percent < 1f) {
				// The interpolated point is in screen space and is mapped back to world space
				// through the main camera each frame.
				transform.position = Camera.main.ScreenToWorldPoint (screenPositionInterpolator.InterpolateAndGetValue ());
				if (screenPositionInterpolator.percent >= 1f) {
					OnReset ();
				}
			}
			if (Scaling) {
				// A leg turns only after passing percent 1 and then runs the other way, for
				// example 0.8 to 1.2 in half a second at scaleSpeed 2. A stop queued by
				// StopScaling ends scaling instead.
				if (scaleInterpolation.percent > 1f) {
					if (stopScaling) {
						stopScaling = false;
						Scaling = false;
						return;
					}
					if (scaleInterpolation.from == scaleFrom) {					
						scaleInterpolation.Reset (scaleTo, scaleFrom, 0f, scaleSpeed);
					} else {
						scaleInterpolation.Reset (scaleFrom, scaleTo, 0f, scaleSpeed);
					}
				}
				float f = scaleInterpolation.InterpolateAndGetValue ();
				transform.localScale = new Vector3 (f, f, f);
			}
		}
	}

	public void OnReset ()
	{
		inAnimation = false;
		active = false;
		Rotating = false;
		Scaling = false;
		trail.enabled = false;
		if (parent != null) {
			transform.SetParent (parent);
			transform.localPosition = Cube.lightingLocalPosition;
		}
		transform.localEulerAngles = Vector3.zero;
		// The midpoint, 1.0 with the defaults 0.8 and 1.2, is matched by percent 0.5 below, so a
		// restarted pulse begins at this scale.
		float scale = (scaleFrom + scaleTo) * 0.5f;
		transform.localScale = new Vector3 (scale, scale, scale);
		scaleInterpolation.percent = 0.5f;
		Alpha = 0;
		// Percent 2 parks both interpolators so that Upd skips them.
		alphaLerp.percent = screenPositionInterpolator.percent = 2f;
		gameObject.SetActive (false);
	}

	public void StopScaling ()
	{		
		stopScaling = true;
		// The final leg eases from the current scale to 1, and Upd ends scaling once this leg
		// passes percent 1.
		scaleInterpolation.from = scaleInterpolation.Value;
		scaleInterpolation.to = 1f;
		scaleInterpolation.percent = 0f;
	}

	public void DoAnimation ()
	{
		inAnimation = true;
		trail.enabled = true;
		// Stopping first makes the particles restart from the beginning when they are still
		// playing.
		if(onPickUp.isPlaying)
		{
			onPickUp.Stop();
		}
		onPickUp.Play();
		// Keeps the parent so that OnReset can reattach it, and detaching lets the object move
		// freely in world space.
		parent = transform.parent;
		transform.SetParent (null);
		// Replays the alpha interpolation with its existing from and to values.
		alphaLerp.percent = 0f;
		screenPositionInterpolator.Reset (Camera.main.WorldToScreenPoint (transform.position), UI.Instance.FlashScreenPostion, 0f, animationSpeed);
	}


}
