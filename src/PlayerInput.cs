/*
 * Reads one Rewired player's input and turns it into commands on the BotBehaviour on the same
 * object and on that player's HUD. EngagePlayerInput must run first to bind the Rewired player and
 * the HUD, and until both are set FixedUpdate and Update do nothing. FixedUpdate drives movement,
 * while Update handles the vibration timeout, menus, aiming, firing, skills, the scoreboard and
 * zoom. Both methods refresh the last active controller and ignore input while chat disables
 * controls or the match is in a transition heat. Joysticks and the two console platforms send
 * analog values, while other controllers send only the sign of each axis.
 */
using UnityEngine;
using Rewired;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.General;
using Assets.Scripts.Enumerations;

public class PlayerInput : MonoBehaviour
{
    /// <summary>
    /// Bound once in EngagePlayerInput, because later calls leave an existing player unchanged.
    /// </summary>
    private Player _player;

    public UIHUDManager Hud;

    private int _playerNumber;

    /// <summary>
    /// The last aim input. On analog controllers it keeps the last stick vector above the dead
    /// zone, so the bot keeps its facing when the stick is released. On mouse it holds the mouse
    /// position in screen coordinates.
    /// </summary>
    private Vector2 _inputPosition;
    /// <summary>
    /// The time after which Update stops joystick vibration.
    /// </summary>
    private float _rumbleEnd;

    public Controller Controller
    {
        get
        {
            return _controller;
        }
    }
    public Player Player
    {
        get { return _player; }
    }

    /// <summary>
    /// The earliest time another zoom step is accepted.
    /// </summary>
    private float _scrollTimer;
    private Controller _controller;
    /// <summary>
    /// Used to ignore the Menu button for one second after Awake.
    /// </summary>
    private float _timeOfAwake;

    void Awake()
    {
        _timeOfAwake = Time.time;
    }

    void Start()
    {

    }

    /// <summary>
    /// With usesId, looks for the Rewired player whose id equals inputPlayerId. If none matches, or
    /// usesId is false, it falls back to the player at index playerNumber. The HUD is found by
    /// name, so player 2 looks for "HUD2", and a GameObject with that name must exist when this
    /// runs.
    /// </summary>
    public void EngagePlayerInput(int playerNumber, int inputPlayerId, bool usesId)
    {
        _playerNumber = playerNumber;


        if (_player == null)
        {
            Player foundPlayer = null;
            if (usesId)
            {
                foundPlayer = ReInput.players.Players.FirstOrDefault(p => p.id == inputPlayerId);
            }

            if (foundPlayer == null)
            {
                foundPlayer = ReInput.players.GetPlayer(playerNumber);
            }

            _player = foundPlayer;
        }


        if (Hud == null)
        {
            Hud = GameObject.Find("HUD" + playerNumber).GetComponent<UIHUDManager>();
        }
    }

    /// <summary>
    /// Sets both motors of the first joystick to 0.4, and Update stops them once Time.time passes
    /// _rumbleEnd. _rumbleEnd is set even when no joystick is present.
    /// </summary>
    public void Rumble(float duration)
    {
        if (_player != null)
        {
            if (_player.controllers != null && _player.controllers.Joysticks != null)
            {
                Joystick joystick = _player.controllers.Joysticks.FirstOrDefault();
                if (joystick != null)
                {
                    joystick.SetVibration(0.4f, 0.4f);
                }
            }
            _rumbleEnd = Time.time + duration;
        }
    }

    void FixedUpdate()
    {
        // Fetched every step, and no movement is sent unless a BotBehaviour is attached.
        BotBehaviour botBehaviour = gameObject.GetComponent<BotBehaviour>();

        if (_player != null && botBehaviour != null && Hud != null && !Hud.ControlsDisabledForChat)
        {
            if (_player.controllers != null)
            {
                _controller = _player.controllers.GetLastActiveController();
            }

            if (_controller != null)
            {
                if (GameManager.Instance.MatchManager != null && GameManager.Instance.MatchManager.CurrentHeat == Heats.Transition)
                {
                    return;
                }

                if (!Hud.ControlsDisabled)
                {
                    if (_controller.type == ControllerType.Joystick || Application.platform == RuntimePlatform.PS4
                        || Application.platform == RuntimePlatform.XboxOne)
                    {
                        // The horizontal axis is negated in both branches before it reaches
                        // MoveTo.
                        botBehaviour.MoveTo(new Vector2(-_player.GetAxis("Movement Horizontal"), _player.GetAxis("Movement Vertical")));
                    }
                    else
                    {
                        // Each axis is reduced to -1, 0 or 1 by its sign, so a horizontal value of
                        // 0.3 becomes 1 and is then passed as -1.
                        float moveHorizontal = 0;
                        if (_player.GetAxis("Movement Horizontal") > 0)
                            moveHorizontal++;
                        if (_player.GetAxis("Movement Horizontal") < 0)
                            moveHorizontal--;

                        float moveVertical = 0;
                        if (_player.GetAxis("Movement Vertical") > 0)
                            moveVertical++;
                        if (_player.GetAxis("Movement Vertical") < 0)
                            moveVertical--;

                        botBehaviour.MoveTo(new Vector2(-moveHorizontal, moveVertical));
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        BotBehaviour botBehaviour = gameObject.GetComponent<BotBehaviour>();

        if (_player != null && botBehaviour != null && Hud != null && !Hud.ControlsDisabledForChat)
        {
            // Once the deadline has passed, vibration is stopped every frame, not only once.
            if (_rumbleEnd < Time.time && _player.controllers != null && _player.controllers.Joysticks != null)
            {
                Joystick joystick = _player.controllers.Joysticks.FirstOrDefault();
                if (joystick != null)
                {
                    joystick.StopVibration();
                }
            }
            if (_player.controllers != null)
            {
                _controller = _player.controllers.GetLastActiveController();
            }

            if (_controller != null)
            {
                if (GameManager.Instance.MatchManager != null && GameManager.Instance.MatchManager.CurrentHeat == Heats.Transition)
                {
                    return;
                }

                if (_player.GetButtonDown("Menu") && Time.time > _timeOfAwake + 1)
                {
                    Hud.ToggleEscapeMenu();
                }

                // Bot Setup toggles in any game type other than Survival and Campaign. In those
                // two types it toggles only while this player's bot exists and is alive.
                if ((GameManager.Instance.SelectedGameType != GameTypes.Survival &&
                     GameManager.Instance.SelectedGameType != GameTypes.Campaign)
                    ||
                    (
                         (GameManager.Instance.SelectedGameType == GameTypes.Survival ||
                          GameManager.Instance.SelectedGameType == GameTypes.Campaign)
                      && (botBehaviour.Bot != null && botBehaviour.Bot.Properties.Alive))
                    )
                {
                    if (_player.GetButtonDown("Bot Setup"))
                    {
                        Hud.ToggleBotSetup();
                    }
                }

                if (!Hud.ControlsDisabled)
                {
                    if (_controller.type == ControllerType.Joystick || Application.platform == RuntimePlatform.PS4
                        || Application.platform == RuntimePlatform.XboxOne)
                    {
                        Vector2 aim = new Vector2(_player.GetAxis("Aim Horizontal"), _player.GetAxis("Aim Vertical"));
                        // A dead zone of 0.1 keeps small stick drift from overwriting the stored
                        // aim.
                        if (aim.magnitude > 0.1f)
                        {
                            _inputPosition = aim;
                        }
                        botBehaviour.RotateAnalog(_inputPosition);

                        if (_player.GetButtonDown("Fire Console"))
                        {
                            botBehaviour.StartFiring();
                        }
                        if (_player.GetButtonUp("Fire Console"))
                        {
                            botBehaviour.StopFiring();
                        }
                    }
                    else
                    {
                        // The mouse path uses RotateTowards with a screen position, while the
                        // analog path uses RotateAnalog with a direction vector.
                        _inputPosition = Input.mousePosition;
                        botBehaviour.RotateTowards(_inputPosition);

                        if (_player.GetButtonDown("Fire"))
                        {
                            botBehaviour.StartFiring();
                        }
                        if (_player.GetButtonUp("Fire"))
                        {
                            botBehaviour.StopFiring();
                        }
                    }

                    if (_player.GetButtonDown("Malfunction Gun"))
                    {
                        botBehaviour.FireMalfunctionGun();
                    }

                    if (_player.GetButtonDown("Skill 1"))
                    {
                        botBehaviour.SecondarySkill(0);
                    }

                    if (_player.GetButtonDown("Skill 2"))
                    {
                        botBehaviour.SecondarySkill(1);
                    }

                    if (_player.GetButtonDown("Scoreboard"))
                    {
                        Hud.Scoreboard.ShowScoreboard();
                    }

                    if (_player.GetButtonUp("Scoreboard"))
                    {
                        Hud.Scoreboard.HideScoreBoard();
                    }

                    // Allows one zoom step per half second whatever the axis size. A positive
                    // value zooms in and a negative value zooms out.
                    if (_player.GetAxis("Zoom") != 0 && _scrollTimer < Time.time)
                    {
                        _scrollTimer = Time.time + 0.5f;

                        if (_player.GetAxis("Zoom") > 0 && Hud.Camera != null)
                        {
                            Hud.Camera.GetComponentInChildren<CameraSize>().ZoomIn();
                        }

                        if (_player.GetAxis("Zoom") < 0 && Hud.Camera != null)
                        {
                            Hud.Camera.GetComponentInChildren<CameraSize>().ZoomOut();
                        }
                    }

                    // Only in non-release builds, this button deals a hit of 5 to the player's own
                    // bot.
                    if (!Settings.IsRelease&& _player.GetButtonDown("Take Damage"))
                    {
                        botBehaviour.Hit(5, 0);
                    }
                }
			}

        }
    }
}
