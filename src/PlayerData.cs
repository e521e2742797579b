using UnityEngine;

/// <summary>
/// A player in play: local player number, object and bot behaviour (null until spawned).
/// </summary>
public class PlayerData
{
    public int PlayerNumber;
    public GameObject GameObject;
    public BotBehaviour BotBehaviour;

    /// <summary>
    /// Player 0 is the main local player, whose camera is the scene's own.
    /// </summary>
    public bool IsMainPlayer()
    {
        return PlayerNumber == 0;
    }
}
