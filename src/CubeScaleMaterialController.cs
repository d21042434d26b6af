/*
 * Fades the alpha of a shared scaling material. OnScaleUpCubes and OnScaleDownCubes pick the
 * colour and halt any fade, and setting LerpAlphaTo starts a fade from the current alpha. Update
 * raises EventOnMaterialInvisible in the frame the fade finishes.
 */
using System;
using UnityEngine;

public class CubeScaleMaterialController : MonoBehaviour
{
    public event Action EventOnMaterialInvisible;

    [SerializeField] Material material;
    [SerializeField] Color scaleUp;
    [SerializeField] Color scaleDown;
    [SerializeField] float interpolationSpeed = 2f; // Speed of fading the color when cube in scaling process
    Color activeColor; // Selected material color ("scale up" or "scale down")
    Interpolator<float> alphaInterpolator;

    public const string COLOR = "_Color";

    public float LerpAlphaTo { //Encapsulated field
        get { return alphaInterpolator.Value; }
        // Starts from activeColor's current alpha, so a new target set mid-fade continues from
        // where the fade stopped.
        set { alphaInterpolator.Reset(activeColor.a, value, 0, interpolationSpeed); }
    }

    private void Start()
    {
        alphaInterpolator = new Interpolator<float>(1, 0, 2, interpolationSpeed, Mathf.Lerp);
    }

    private void Update()
    {
        if(alphaInterpolator.percent < 1)
        {
            activeColor.a = alphaInterpolator.InterpolateAndGetValue();
            material.SetColor(COLOR, activeColor);

            // Checked after interpolating and only while below 1, so the event fires once per
            // fade.
            if (alphaInterpolator.percent >= 1)
                if (EventOnMaterialInvisible != null)
                    EventOnMaterialInvisible();
        }
    }

    public void OnScaleUpCubes() // Called via EventOnCubesScaledUp
    {
        activeColor = scaleUp;
        material.SetColor(COLOR, scaleUp);

        // A value of 2 halts any running fade, and the colour keeps its inspector alpha.
        alphaInterpolator.percent = 2;
    }

    public void OnScaleDownCubes() // Called via EventOnCubesScaledDown
    {
        activeColor = scaleDown;
        material.SetColor(COLOR, scaleDown);

        alphaInterpolator.percent = 2;
    }
}
