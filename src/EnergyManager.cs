/*
 * Holds an energy spawn delay, 30 seconds by default, and an optional last spawn time.
 */
using Assets.Scripts.Helpers;
using UnityEngine;
using Random = UnityEngine.Random;

public class EnergyManager : MonoBehaviour
{
    private float? _lastSpawnTime;
    public float energySpawnDelay = 30f;

    void Start()
    {
    }

    void Update()
    {

    }
}
