using UnityEngine;

/// <summary>
/// Bit-crusher audio effect; Music keeps a reference to it but sets nothing on it.
/// </summary>
public class Bitcrusher : MonoBehaviour
{
}
