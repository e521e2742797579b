/*
 * Drives a malfunction look on one camera. Analog TV and RGB split stay on for the whole
 * malfunction, while threshold and pixelate flash on briefly at random intervals. StartMalfunction
 * sets the first flash times and a flag. FixedUpdate ramps an intensity and fires the flashes.
 * EndMalfunction cancels pending flash ends and turns all four effects off.
 */
using Assets.Scripts.General;
using UnityEngine;

/// <summary>
/// Camera effects for a malfunction on its HUD's player's camera (Camera + number's "Main Camera", made
/// after the HUD); all four effect components must be on it, or the calls below throw.
/// </summary>
public class ScreenFX : Singleton<ScreenFX>
{
    protected ScreenFX()
    {
    }

    private bool effecting;

    /// <summary>
    /// Intensity from 0 to 1 that scales the RGB split amount; it moves by the step's delta time,
    /// so a full ramp takes about one second.
    /// </summary>
    private float effectMultiplyer;
    private CC_Threshold threshold;
    private CC_AnalogTV analogtv;

    private CC_RGBSplit rgbsplit;
    private CC_Pixelate pixelate;


    private float nextFlickerTime;
    private float nextPixelTime;
    private void Start()
    {
        var camera = transform.root.GetComponent<UIHUDManager>().Camera.transform.Find("Main Camera");
        threshold = camera.GetComponent<CC_Threshold>();
        analogtv = camera.GetComponent<CC_AnalogTV>();
        rgbsplit = camera.GetComponent<CC_RGBSplit>();
        pixelate = camera.GetComponent<CC_Pixelate>();
    }

    public void StartMalfunction()
    {
        // The first threshold flash comes 1 to 2.3 s in, and the first pixelate flash 2.8 to 4 s
        // in.
        nextFlickerTime = Time.time + Random.Range(1f, 2.3f);
        nextPixelTime = Time.time + Random.Range(2.8f, 4f);
        effecting = true;
        analogtv.enabled = true;
        rgbsplit.enabled = true;
    }

    public void EndMalfunction()
    {
        effecting = false;
        // The stop methods are reached only by name through Invoke, so renaming them means
        // changing every such string.
        CancelInvoke("ThresholdStop");
        CancelInvoke("PixelateStop");
        pixelate.enabled = false;
        threshold.enabled = false;
        analogtv.enabled = false;
        rgbsplit.enabled = false;
    }

    /// <summary>
    /// A brief threshold flash for the given seconds, e.g. 0.2 from a laser trap.
    /// </summary>
    public void Zap(float duration)
    {
        threshold.enabled = true;
        Invoke("ThresholdStop", duration);
    }

    void FixedUpdate()
    {
        if (effecting)
        {
            if(effectMultiplyer < 1) effectMultiplyer += Time.deltaTime;
        }
        else
        {
            if(effectMultiplyer > 0) effectMultiplyer -= Time.deltaTime;
        }
        if (effectMultiplyer < 0) effectMultiplyer = 0;
        if (effectMultiplyer > 1) effectMultiplyer = 1;

        // Example: at intensity 0.5 the amount is drawn between 2.5 and 7.5 each step; it is still
        // set after the component is disabled.
        rgbsplit.amount = Random.Range(5*effectMultiplyer, 15*effectMultiplyer);

        if (effecting && Time.time > nextFlickerTime)
        {
            ThresholdStart();
            // Each flash schedules the next one 1 to 3.5 s later; threshold stays on for 0.1 s and
            // pixelate for 0.2 s.
            nextFlickerTime = Time.time + Random.Range(1, 3.5f);
        }
        if (effecting && Time.time > nextPixelTime)
        {
            PixelateStart();
            nextPixelTime = Time.time + Random.Range(1, 3.5f);
        }
    }

    private void ThresholdStart()
    {
        threshold.enabled = true;
        Invoke("ThresholdStop", 0.1f);
    }

    private void ThresholdStop()
    {
        threshold.enabled = false;
    }

    private void PixelateStart()
    {
        pixelate.enabled = true;
        Invoke("PixelateStop", 0.2f);
    }

    private void PixelateStop()
    {
        pixelate.enabled = false;
    }
}
