using UnityEngine;

/// <summary>
/// A team's flag in play: the flag, its info and behaviour, and its home area.
/// </summary>
public class FlagData
{
    public GameObject FlagGameObject { get; set; }

    public FlagInfo Info { get; set; }

    public FlagBehaviour FlagBehaviour { get; set; }

    public GameObject FlagAreaGameObject { get; set; }
}
