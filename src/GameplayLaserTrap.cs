/*
 * Runs a blinking laser that, while lit, hurts and knocks back a local player's bot entering it,
 * and flashes that player's screen.
 */
using Assets.Scripts.Enumerations;
using Assets.Scripts.General;
using UnityEngine;

public class GameplayLaserTrap : MonoBehaviour
{
    [SerializeField] private Sprite _laserOffSprite;
    [SerializeField] private Sprite _laserOnSprite;

    private SpriteRenderer _spriteRenderer;

    private bool _laserOn;
    private float _nextToggleTime;

    private void Start()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        // Random.Range with ints excludes 10, so the first toggle lands between 3.0 and 3.9
        // seconds of Time.time.
        _nextToggleTime = Random.Range(0, 10)*0.1f;
        _nextToggleTime += 3f;
    }

    private void Update()
    {
        // Frozen in the ParseMap scene.
        if (Application.loadedLevelName == "ParseMap")
        {
            return;
        }

        if (Time.time >= _nextToggleTime)
        {
            ToggleLaser();
        }
    }

    private void ToggleLaser()
    {
        if (_laserOn)
        {
            _spriteRenderer.sprite = _laserOffSprite;
            _laserOn = false;
        }
        else
        {
            _spriteRenderer.sprite = _laserOnSprite;
            _laserOn = true;
        }

        // After the first toggle the laser flips every 0.4 to 0.8 seconds.
        _nextToggleTime = Time.time + Random.Range(0.4f, 0.8f);
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (_laserOn && collider.tag == "Bot")
        {
            if (GameManager.Instance.IsLocalActualPlayer(collider.gameObject.GetPhotonView().viewID))
            {
                var botBehaviour = collider.gameObject.GetComponent<BotBehaviour>();

                botBehaviour.Bot.Properties.Status.TakeDamage(25, botBehaviour.photonView.viewID);

                var forceMultipler = 5000;

                // Pushes the bot away horizontally. With the trap at x = 10 and the bot at 10.5,
                // the bot is below 11 and gets -5000, pushing it left; at 11.2 it gets +5000 and
                // goes right.
                if (collider.transform.position.x < transform.position.x + 1)
                {
                    forceMultipler = -5000;
                }

                botBehaviour.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(forceMultipler, 0));

                botBehaviour.HudManager.UIScreenFX.Zap(0.2f);
            }
        }
    }
}
