/*
 * Drives four particle systems as a group: Start switches their emission off, SetEmmission toggles
 * all four together, and each frame the line stream's start rotation follows the bot base's z
 * rotation.
 */
using UnityEngine;

public class ParticlesDatastream : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem _datastreamOne;
    [SerializeField]
    private ParticleSystem _datastreamZero;
    [SerializeField]
    private ParticleSystem _datastreamLine;
    [SerializeField]
    private ParticleSystem _datastreamGlow;
    [SerializeField]
    private Transform _botBase;

    // Use this for initialization
    void Start()
	{
        SetEmmission(false);
    }

    // Update is called once per frame
    void Update()
	{
        // Negates the base angle, adds 90 and converts to radians; a base at 0 degrees gives 90
        // degrees, about 1.571 radians.
        _datastreamLine.startRotation = Mathf.Deg2Rad * (-_botBase.rotation.eulerAngles.z + 90);
    }

    public void SetEmmission(bool value)
    {
        _datastreamOne.enableEmission = value;
        _datastreamZero.enableEmission = value;
        _datastreamLine.enableEmission = value;
        _datastreamGlow.enableEmission = value;
    }
}
