/*
 * Drives one cube: back-and-forth movement along a direction, glow fades through mesh vertex
 * colours, a z-scale animation split between an inner mesh and a slightly larger scaling mesh, and
 * a local shake. Initialize must run once before any setter or Upd, because it caches the mesh,
 * colours and renderer; Reset and Replace then reuse the cube. Upd is not a Unity message, so its
 * owner must call it every frame. The static speeds, padding and scaled flag are shared by every
 * cube.
 */
using UnityEngine;

public class Cube : MonoBehaviour
{
    /// <summary>
    /// Shared by all cubes; each leg of travel takes distance / movementSpeed seconds.
    /// </summary>
    public static float movementSpeed = 4f;
    /// <summary>
    /// Fraction of the scale animation added per second, so 1.5 takes about 0.67 s; Shake
    /// overwrites it for every cube.
    /// </summary>
    public static float scaleSpeed = 1.5f;

    public static Vector3 lightingLocalPosition = new Vector3(-0.263f, 3.41f, -0.097f);

    [Header("Scaling params")]
    [SerializeField] Transform scalingMesh;

    [SerializeField] internal Lighting lighting;

    [Header("Particles")]
    [SerializeField] ParticleSystem onSetActive;

    // Moving params
    float minOffset = 5f;
    float maxOffset = 5f;

    // Material params
    float glowPercent = 2f;
    /// <summary>
    /// glowPercent, scalePercent and shakePercent work as progress values: 2 means idle, and Upd
    /// advances each one only while it is at or below 1.
    /// </summary>
    float glowSpeed = 7f;

    // Scaling params
    float scalePercent = 2f;

    // Shake params
    float shakePercent = 2f;

    // Materials
    Material scalingMaterial;

    // Meshes
    Mesh mesh;
    Transform meshTransform;

    // Renderers
    MeshRenderer scalingMeshRenderer;

    // Colors
    Color32[] colors;

    public Vector3 lastMovement { get; private set; }
    public Vector3 direction { get; private set; }

    public int dir { get; private set; }
    public float desiredOffset { get; private set; }
    /// <summary>
    /// Offsets are signed distances along direction; percent is progress through the current leg,
    /// and time is that leg's length in seconds.
    /// </summary>
    public float lastOffset { get; private set; }

    public float percent { get; private set; }
    public float time { get; private set; }

    Vector3 lastMeshPos;
    Vector3 desiredMeshPos;

    Gradient startGradient;
    Gradient glowColor;
    Gradient lastGradient;
    Gradient desiredGradient;

    float lastScale;
    float desiredScale;

    float shakeRange;
    float shakeSpeed;
    int remainShakes;

    bool isStatic;

    /// <summary>
    /// Shared across cubes: the first cube to finish a scale sets it and calls
    /// Gameplay.Instance.OnCubesScaled, so that callback fires once per scale round; the Z_Scale
    /// setter clears it.
    /// </summary>
    public static bool scalingMaterialAphaLerpingToZero = false;
    /// <summary>
    /// Extra size of the scaling mesh over the inner mesh, measured in Initialize and overwritten
    /// by every cube's Initialize. Example: a scaling mesh of 1.1 over an inner mesh of 1.0 gives
    /// 0.1 per axis.
    /// </summary>
    public static Vector3 scalingMeshAdditionalScale;

    // Encapsulated parameters

    public bool IsStatic {
        get { return isStatic; }
        set {
            // Becoming static fades the glow back to the start gradient.
            if (value == true)
                LerpGlow(7, 0);
            isStatic = value;
            
            // A running scale is finished at once by aligning both meshes, and setting
            // scalePercent to 2 stops it.
            if (scalePercent < 1)
            {
                EqualizeMeshesScale();
                scalePercent = 2;
            }

            // Hide scaling mesh if active
            scalingMeshRenderer.enabled = false;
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

    public Gradient Gradient {
        get {
            // Reads the top colour from vertex colour 0 and the bottom colour from vertex colour
            // 11.
            return new Gradient(colors[0], colors[11]);
        }
        set {
            // Writes the bottom colour to vertices 1, 2, 8 and 11 and the top colour to 0, 3–7, 9
            // and 10, so the mesh needs at least 12 vertex colours.
            colors[11] = value.bottomColor;
            colors[8] = value.bottomColor;
            for (int a = 1; a < 3; a++)
                colors[a] = value.bottomColor;

            colors[0] = value.topColor;
            for (int a = 3; a < 8; a++)
                colors[a] = value.topColor;

            for (int a = 9; a < 11; a++)
                colors[a] = value.topColor;

            mesh.colors32 = colors;
        }
    }

    public float Z_Scale {
        get { return meshTransform.localScale.z; }
        set {
            scalingMaterialAphaLerpingToZero = false;
            if (!scalingMeshRenderer.enabled)
                scalingMeshRenderer.enabled = true;

            // Aligns both meshes with the previous animation's end state before taking the current
            // z as the new start.
            EqualizeMeshesScale();
            lastScale = meshTransform.localScale.z;
            desiredScale = value;
            scalePercent = 0;
        }
    }

    public Vector3 Scale {
        get { return meshTransform.localScale; }
        set {
            meshTransform.localScale = value;
            // Setting the inner scale directly cancels a running scale animation and hides the
            // scaling mesh.
            if(scalePercent < 1)
            {
                scalePercent = 2;
                scalingMeshRenderer.enabled = false;
            }
        }
    }

    public bool ScalingMeshRendererEnabled {
        get { return scalingMeshRenderer.enabled; }
        set { scalingMeshRenderer.enabled = value; }
    }

    void CalculateShake()
    {
        shakePercent = 0;
        // Each shake segment lerps from the current local position to a new random offset of up to
        // shakeRange on each axis, with a random sign per axis.
        lastMeshPos = meshTransform.localPosition;

        float randomX = Random.Range(0f, shakeRange) * GetRandomSign();
        float randomY = Random.Range(0f, shakeRange) * GetRandomSign();
        float randomZ = Random.Range(0f, shakeRange) * GetRandomSign();

        desiredMeshPos = new Vector3(randomX, randomY, randomZ);
    }

    void EqualizeMeshesScale()
    {
        // After a grow, the scaling mesh loses its z padding, and if the animation is still
        // running the inner mesh snaps to the current z. After a shrink, or with no change, the
        // scaling mesh takes the inner scale plus x/y padding only.
        if(lastScale < desiredScale)
        {
            Vector3 scale = scalingMesh.localScale;
            scale.z -= scalingMeshAdditionalScale.z;
            scalingMesh.localScale = scale;
            if(scalePercent < 1)
            {
                scale.y -= scalingMeshAdditionalScale.y;
                scale.x -= scalingMeshAdditionalScale.x;
                meshTransform.localScale = scale;
            }
        }
        else
        {
            Vector3 scale = meshTransform.localScale;
            scale.y += scalingMeshAdditionalScale.y;
            scale.x += scalingMeshAdditionalScale.x;
            scalingMesh.localScale = scale;
        }
    }

    public void Upd()
    {
        lighting.Upd();
        // Moving
        if(!isStatic )
        {
            // Example with offsets of 5 and movementSpeed 4: from rest, dir flips to -1, the
            // target is -5, the distance is 5 and the leg takes 1.25 s; the next leg goes to +5,
            // covering 10 in 2.5 s.
            if (percent > 1)
            {
                dir = -dir;
                lastOffset = desiredOffset;
                desiredOffset = Random.Range(minOffset, maxOffset) * dir;
                float distance = Mathf.Abs(desiredOffset - lastOffset);
                time = distance / movementSpeed;
                percent = 0;
            }


            percent += 1 / time * Time.deltaTime;

            Vector3 movement = direction * Mathf.SmoothStep(lastOffset, desiredOffset, percent);

            // Only the change since the last frame is applied, so other changes made to Position
            // are kept.
            Vector3 translation = movement - lastMovement;
            lastMovement = movement;

            Position += translation;
        }
        // Glowing
        if(glowPercent <= 1)
        {
            glowPercent += glowSpeed * Time.deltaTime;
            this.Gradient = Gradient.Lerp(lastGradient, desiredGradient, glowPercent);
        }
        // Scaling
        if(scalePercent < 1)
        {
            scalePercent += scaleSpeed * Time.deltaTime;
            var vect = meshTransform.localScale;
            vect.z = Mathf.Lerp(lastScale, desiredScale, scalePercent);
            // A shrink animates the inner mesh; a grow animates the padded scaling mesh while the
            // inner mesh waits.
            if(lastScale > desiredScale)
                meshTransform.localScale = vect;
            else
                scalingMesh.localScale = vect + scalingMeshAdditionalScale;

            // At the end of a grow, the inner mesh snaps to the scaling mesh minus the padding.
            if (scalePercent >= 1)
            {
                // match meshes
                if(lastScale < desiredScale)
                    meshTransform.localScale = scalingMesh.localScale - scalingMeshAdditionalScale;

                if (!scalingMaterialAphaLerpingToZero)
                {
                    scalingMaterialAphaLerpingToZero = true;
                    Gameplay.Instance.OnCubesScaled();
                }
            }
        }

        // Shaking
        if(shakePercent <= 1)
        {
            shakePercent += shakeSpeed * Time.deltaTime;
            meshTransform.localPosition = Vector3.Lerp(lastMeshPos, desiredMeshPos, shakePercent);

            if (shakePercent >= 1)
            {
                // Example Shake(3, ...): three random targets, then a final lerp back to zero; the
                // counter then reaches -1, neither branch runs, and shaking stops.
                remainShakes--;
                if(remainShakes > 0)
                {
                    CalculateShake();
                }
                else if(remainShakes == 0)
                {
                    shakePercent = 0;
                    lastMeshPos = meshTransform.localPosition;
                    desiredMeshPos = Vector3.zero;
                }
            }
        }
    }

    public void Initialize(Gradient _gradient, float _xPos, float _minOffset, float _maxOffset, Vector3 _dir, bool _isStatic)
    {
        MeshFilter meshFilter = GetComponentInChildren<MeshFilter>();
        // MeshFilter.mesh gives this cube its own mesh instance, so vertex colour changes don't
        // affect other cubes.
        mesh = meshFilter.mesh;
        meshTransform = meshFilter.transform;
        colors = mesh.colors32;

        // A percent of 2 makes the first Upd start a new leg.
        percent = 2;
        dir = 1;

        lighting.transform.localPosition = lightingLocalPosition;

        scalingMaterial = scalingMesh.GetComponent<MeshRenderer>().sharedMaterial;
        scalingMeshAdditionalScale = scalingMesh.localScale - meshTransform.localScale;
        scalingMeshRenderer = scalingMesh.GetComponent<MeshRenderer>();

        Reset(_gradient, _xPos, _minOffset, _maxOffset, _dir, _isStatic);
    }

    public void Reset(Gradient _gradient, float _xPos, float _minOffset, float _maxOffset, Vector3 _dir, bool _isStatic)
    {
        if (lighting.Active)
        {
            lighting.OnReset();
        }

        dir = 1;
        direction = _dir;
        minOffset = _minOffset;
        maxOffset = _maxOffset;
        Replace(Vector3.right * _xPos, _gradient, _isStatic);
    }

    public void Replace(Vector3 _position, Gradient _gradient, bool _isStatic)
    {
        // Replace stops any glow, restarts movement from the new position, and makes the gradient
        // the baseline for later glows.
        glowPercent = 2;
        isStatic = _isStatic;

        percent = 2;
        desiredOffset = 0;
        lastOffset = 0;
        lastMovement = Vector3.zero;
        Position = _position;
        this.Gradient = _gradient;
        startGradient = _gradient;
    }

    public void CopyInversed(Cube copyFrom)
    {
        // Mirrors another cube: the same offsets, leg and progress, but with direction and
        // lastMovement negated, so this cube moves opposite to it in step.
        desiredOffset = copyFrom.desiredOffset;
        lastOffset = copyFrom.lastOffset;

        dir = copyFrom.dir;

        lastMovement = -copyFrom.lastMovement;
        direction = -copyFrom.direction;

        percent = copyFrom.percent;
        time = copyFrom.time;
    }

    public void Shake(int _shakes, float speed, float range)
    {
        // Example: speed 8 with 3 shakes sets scaleSpeed to 2 for every cube, so the 0.5 s scale
        // matches the four 0.125 s shake segments, including the return.
        scaleSpeed =  speed  / (_shakes + 1);
        shakeSpeed = speed;
        remainShakes = _shakes;
        shakeRange = range;
        CalculateShake();
    }

    public int GetRandomSign()
    {
        int random = Random.Range(0, 2);
        // Integer Range(0, 2) excludes 2, so +1 and -1 are equally likely.
        return random == 1 ? 1 : -1;
    }

    public void LerpGlow(float speed, float intencity)
    {
        glowSpeed = speed;

        // The fade starts from the current colours, so an interrupted glow continues without a
        // jump.
        lastGradient = this.Gradient;
        glowPercent = 0;

        if (intencity != 0)
            desiredGradient = Gradient.Glow(intencity, startGradient);
        else
            desiredGradient = startGradient;

    }

    public void Glow(float intencity)
    {
        // Unlike LerpGlow, this applies at once and cancels any fade in progress.
        glowPercent = 2;
        if (intencity != 0)
            this.Gradient = Gradient.Glow(intencity, startGradient);
        else
            this.Gradient = startGradient;
    }

    public void OnActive()
    {
        lighting.Active = true;
        lighting.Scaling = true;
        if (onSetActive.isPlaying)
            onSetActive.Stop();

        onSetActive.Play();
    }

    public void OnUnactive()
    {
        lighting.Active = false;
    }

    public void OnPerfect()
    {
        lighting.StopScaling();
        lighting.Rotating = true;
    }

    public void OnGotLighting()
    {
        lighting.DoAnimation();
    }

    public void OnScalingMeshInvisible()
    {
        scalingMeshRenderer.enabled = false;
    }

    public void CopyZ_Scale(Cube from)
    {
        scalePercent = from.scalePercent;

        meshTransform.localScale = from.meshTransform.localScale;
        scalingMesh.localScale = from.scalingMesh.localScale;

        lastScale = from.lastScale;
        desiredScale = from.desiredScale;

        scalingMeshRenderer.enabled = from.scalingMeshRenderer.enabled;
    }
}

[System.Serializable]
public struct Gradient
{
    public Color32 topColor;
    public Color32 bottomColor;

    public Gradient(Color32 top, Color32 bottom)
    {
        this.topColor = top;
        this.bottomColor = bottom;
    }

    public static Gradient Lerp(Gradient a, Gradient b, float percent)
    {
        // Color32.Lerp clamps percent, so a glowPercent that overshoots 1 lands exactly on the
        // target.
        return new Gradient(Color32.Lerp(a.topColor, b.topColor, percent), Color32.Lerp(a.bottomColor, b.bottomColor, percent));
    }

    public static Gradient Glow(float intensity, Gradient gr) // intensity must be 0 - 1
    {
        gr.topColor = Glow(intensity, gr.topColor);
        gr.bottomColor = Glow(intensity, gr.bottomColor);

        return gr;
    }

    static Color32 Glow(float intensity, Color32 color)
    {
        // Example: r of 100 with intensity 0.5 becomes 100 + 0.5 * 155 = 177.5, truncated to 177;
        // alpha is unchanged.
        color.r = (byte)(color.r + intensity * (byte.MaxValue - color.r));
        color.g = (byte)(color.g + intensity * (byte.MaxValue - color.g));
        color.b = (byte)(color.b + intensity * (byte.MaxValue - color.b));

        return color;
    }
}
