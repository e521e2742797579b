/*
 * Provides a one-use heal pad. When a local player's bot touches it, every local player returns to
 * spawn health and loses any malfunction time.
 */
using Assets.Scripts.Enumerations;
using UnityEngine;
using Assets.Scripts.General;

public class GameplayHealStation : MonoBehaviour
{
    public Sprite emptyStationSprite;

    private SpriteRenderer _spriteRenderer;

    private void Start()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();        
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        // The empty sprite doubles as the used-up flag, so once swapped the station ignores later
        // bots.
        if (collider.tag == "Bot" && _spriteRenderer.sprite != emptyStationSprite)
        {
            if (GameManager.Instance.IsLocalActualPlayer(collider.gameObject.GetPhotonView().viewID))
            {
                // Heals all local players, not only the one touching the pad, which covers
                // split-screen partners.
                foreach (var playerData in GameManager.Instance.LocalActualPlayers)
                {
                    playerData.Value.BotBehaviour.Bot.Properties.Status.Properties.CurrentHealth = playerData.Value.BotBehaviour.Bot.Properties.Status.Properties.SpawnHealth;
                    if (playerData.Value.BotBehaviour.Bot.Properties.Malfunction != null)
                    {
                        playerData.Value.BotBehaviour.Bot.Properties.Malfunction.MalfunctionDuration = 0;
                    }
                }

                _spriteRenderer.sprite = emptyStationSprite;
            }        
        }
    }
}
