using UnityEngine;

/// <summary>
/// The behaviour of a team flag.
/// </summary>
public class FlagBehaviour : Photon.MonoBehaviour
{
    /// <summary>
    /// Credits the capture to capturedById and sends the flag back to the given place.
    /// </summary>
    public void CaptureFlag(int capturedById, Vector3 position, Quaternion rotation, bool arg4)
    {
    }
}
