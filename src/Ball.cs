/*
 * A ball that either moves by script or by physics, keeps its purchase state in PlayerPrefs, and
 * drives trail effects and a breakable copy of itself. While the rigidbody object is inactive, Upd
 * slides the root right at the shared static speed and spins the mesh. Setting PhysicActive
 * re-parents the mesh onto the rigidbody so it follows the simulation, and the trail particles are
 * then moved along with it. SimulateDestroyInPoint arms a destruction that Upd carries out later,
 * and Reset puts the ball back into scripted mode.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
	[Header("Info")]
	[SerializeField]
	protected string identifier;
	[SerializeField]
	protected int cashPrice;
	[SerializeField]
	protected int adPrice;

	[SerializeField]
	protected bool availibleFromScratch;

	[Header("Gameplay")]
	[SerializeField]
	Transform mesh;
	[SerializeField]
	protected Rigidbody rbody;
	[SerializeField]
	protected DestructibleObject destructibleBall;

	[Header("Trail")]
	[SerializeField]
	protected TrailRenderer trail;
	[SerializeField]
	protected ParticleSystem[] trailParticles;

	[Header("Materials")]
	[SerializeField]
	protected Material previewMaterial;
	[SerializeField]
	protected Material gameMaterial;

	Renderer meshRenderer;

	float destroyPoint;
	float simulateDestroyInPointCallTime;
	bool simulatingDestroyInPoint;
	bool ballDestroyed;
	string adIdentifier;
	Vector3[] trailStartLocalPositions;
	Vector3[] rigidbodyToTrailOffsets;
	System.Action ActOnBallDestroy;

	/// <summary>
	/// Built once and cached, e.g. identifier "red" gives key "adred".
	/// </summary>
	public string AdIdentifier
    {
        get {
			if (adIdentifier == null)
            {
				adIdentifier = "ad" + identifier;
            }
			return adIdentifier;
		}
    }
	public int AdWatched
    {
        get {
			return PlayerPrefs.GetInt(AdIdentifier, 0);
        }
        set {
			PlayerPrefs.SetInt(AdIdentifier, value);
        }
    }
	public bool Bought 
	{
		get { 
			// Any of three sources unlocks the ball. With adPrice 0 it is always unlocked, since
			// AdWatched defaults to 0.
			return PlayerPrefs.GetInt(identifier, 0) == 1 || AdWatched >= adPrice || availibleFromScratch; 
		}
		set { 
			PlayerPrefs.SetInt(identifier, value ? 1 : 0); 
		}
	}
	public int CashPrice 
	{
		get { 
			return cashPrice; 
		}
	}
	public int AdPrice
    {
        get {
			return adPrice;
        }
    }
	/// <summary>
	/// Reads the rigidbody object's active state, so deactivating that object elsewhere also turns
	/// this false.
	/// </summary>
	public bool PhysicActive { 
		get { 
			return rbody.gameObject.activeInHierarchy; 
		}
		set {
			rbody.gameObject.SetActive(value);
			if (value)
			{
				mesh.SetParent(rbody.transform);
			}
			else
			{
				mesh.SetParent(transform);
			}
		}
	}
	public Vector3 Position { 
		get { 
			return transform.position; 
		}
		set {
			transform.position = value;
		}
	}
	internal int index;

	public static float speed = 0f;
	public const float rotationSpeed = -125f;

	protected ParticleSystem.MinMaxCurve[] startTrailEmissionRates;

    /// <summary>
    /// Sizes the three cache arrays to trailParticles and records each particle's starting emission
    /// rate, local position and offset from the rigidbody, which Reset and Upd need later.
    /// </summary>
    protected virtual void Awake()
    {
		startTrailEmissionRates = new ParticleSystem.MinMaxCurve[trailParticles.Length];
		trailStartLocalPositions = new Vector3[trailParticles.Length];
		rigidbodyToTrailOffsets = new Vector3[trailParticles.Length];

		for (int i = 0; i < trailParticles.Length; i++)
		{
			startTrailEmissionRates[i] = trailParticles[i].emission.rateOverTime;
			trailStartLocalPositions[i] = trailParticles[i].transform.localPosition;
			rigidbodyToTrailOffsets[i] = trailParticles[i].transform.position - rbody.transform.position;
		}
		meshRenderer = mesh.GetComponent<Renderer>();
		destructibleBall.Initialize();
		destructibleBall.Active = false;
	}

	public void StopTrailEmission()
	{
		var minMax = new ParticleSystem.MinMaxCurve(0);
		for (int i = 0; i < trailParticles.Length; i++)
		{
			var emission = trailParticles[i].emission;
			emission.rateOverTime = minMax;
		}
	}

	public void ResetTrailEmission()
	{
		for (int i = 0; i < trailParticles.Length; i++)
		{
			var emission = trailParticles[i].emission;
			emission.rateOverTime = startTrailEmissionRates[i];
		}
	}

	/// <summary>
	/// This is called from outside rather than by Unity each frame. For example, speed 2 and a
	/// deltaTime of 0.02 rotate the mesh by -5 degrees about z.
	/// </summary>
	public virtual void Upd()
    {
		if (!PhysicActive)
		{
			transform.position += Vector3.right * speed * Time.deltaTime;
			mesh.transform.rotation *= Quaternion.Euler(0, 0, rotationSpeed * speed * Time.deltaTime);
		}
		else
		{
			// Once the ball is destroyed the particles stop following the rigidbody, so they stay
			// where the break happened.
			if (!ballDestroyed)
            {
				for (int i = 0; i < trailParticles.Length; i++)
				{
					trailParticles[i].transform.position = rbody.transform.position + rigidbodyToTrailOffsets[i];
				}
			}

			if (simulatingDestroyInPoint)
            {
				// Fires when the rigidbody drops below destroyPoint or 2 seconds after arming,
				// whichever comes first. It is only checked while physics is active.
				if (rbody.transform.position.y < destroyPoint || simulateDestroyInPointCallTime + 2f < Time.time)
				{
					SimulateDestroy(rbody.transform.position, rbody.velocity);
					simulatingDestroyInPoint = false;

					ActOnBallDestroy?.Invoke();
				}
			}
		}
    }

	public void SimulatePhysicMoving(Vector3 velocity)
	{
		rbody.velocity = velocity;
    }

	public virtual void SimulateDestroy(Vector3 position, Vector3 velocity)
	{
		ballDestroyed = true;
		// Deactivating the rigidbody object makes PhysicActive false, so later Upd calls move the
		// root by script. The mesh stays under the rigidbody.
		rbody.gameObject.SetActive(false);
		destructibleBall.Destroy(position, mesh.rotation, velocity);

		StopTrailEmission();

		AudioManager.Instance.OnBallDestroy();
	}

	public void SimulateDestroyInPoint(float point, System.Action onBallDestroy)
    {
		ActOnBallDestroy = onBallDestroy;
		simulatingDestroyInPoint = true;
        destroyPoint = point;
		simulateDestroyInPointCallTime = Time.time;
    }

	public virtual void OnStartGame()
    {
		for (int i = 0; i < trailParticles.Length; i++)
		{
			trailParticles[i].Play();
		}
		if (trail != null)
			trail.enabled = true;
	}

	public void Reset()
    {
		// Emission rates are restored before the particles are stopped, so the next Play emits at
		// the original rate.
		ResetTrailEmission();
		rbody.velocity = Vector3.zero;
		rbody.angularVelocity = Vector3.zero;	

		rbody.transform.localPosition = Vector3.zero;
		rbody.transform.localEulerAngles = Vector3.zero;
		// The property also moves the mesh back under the root transform.
		PhysicActive = false;
		ballDestroyed = false;
		simulatingDestroyInPoint = false;

		for (int i = 0; i < trailParticles.Length; i++)
		{
			trailParticles[i].transform.localPosition = trailStartLocalPositions[i];
		}

		destructibleBall.Reset();
		destructibleBall.Active = false;

		if (trail != null)
			trail.Clear();
		
		for (int i = 0; i < trailParticles.Length; i++)
		{
			trailParticles[i].Stop();
		}
	}

	/// <summary>
	/// Undone by OnStartGame, which plays the particles and enables the trail again.
	/// </summary>
	public virtual void PrepareToView()
	{
		for (int i = 0; i < trailParticles.Length; i++)
		{
			trailParticles[i].Stop();
		}

		if (trail != null)
			trail.enabled = false;
	}
}
