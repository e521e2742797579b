/*
 * Runs a hacking minigame. A row of sliders each moves on its own, and each Fire press stops the
 * current slider and moves to the next. After every stop, a coroutine checks at the end of the
 * frame whether any stopped slider is not open, and if so it marks the puzzle failed and turns the
 * energy bar red. Stopping the last slider sets the state to Complete unless that check then
 * fails. The next press in Complete dispenses a random reward, and a press in either end state
 * closes the puzzle. Every press also updates the generator set by SetGenerator, which must be
 * called before the first press.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.General;
using System.Linq;
using Assets.Scripts.Enumerations;
using Rewired;

public class PuzzleSlide : MonoBehaviour 
{
    #region Fields

    [SerializeField]
    private RectTransform _energy;

    [SerializeField]
    private Image _energyImage;
    /// <summary>
    /// Captured in Awake so RestartPuzzle can undo the red failure colour.
    /// </summary>
    private Color _energyBaseColor;

    [SerializeField]
    private Slider[] _sliders;

    [SerializeField]
    private UIHUDManager _hudManager;
    private Player _player;
    private int _currentSlider;
    /// <summary>
    /// The energy bar width at Awake, which RestartPuzzle restores.
    /// </summary>
    private float _energyStart;
    private PuzzleState _puzzleState;
    private GeneratorBehaviour _generatorBehaviour;
    /// <summary>
    /// Passed on to MassiveEmp when that reward is chosen.
    /// </summary>
    private int _ownerPhotonViewId;

    private Color _red = new Color(1, 0, 0, 1);

    #endregion

    #region Methods

    void Awake()
    {
        _energyStart = _energy.sizeDelta.x;
        _energyBaseColor = _energyImage.color;
    }

	/// <summary>
	/// Each slider gets a random offset from 0 to 100 and an integer speed from 4 to 13, because
	/// Unity's integer Random.Range excludes its upper bound.
	/// </summary>
	void OnEnable ()
	{
        foreach (Slider slider in _sliders)
        {
            slider.puzzleSlider.Offset = Random.Range(0f, 100f);
            slider.puzzleSlider.Speed = Random.Range(4, 14);
            slider.puzzleSlider.Playing = true;
        }
        RestartPuzzle();
	}
	
	void Update () 
    {
        // The Rewired player is resolved lazily from the HUD's bot. Until then, only the left
        // mouse button in the scene named "HUD" can trigger an action.
        if (_player == null)
        {
            if (_hudManager.Player != null && _hudManager.Player.BotBehaviour != null)
            {
                _player = _hudManager.Player.BotBehaviour.PlayerInput.Player;
            }
        }

        if (_player != null)
        {
            if (_player.GetButtonDown("Fire") || _player.GetButtonDown("Fire Console"))
            {
                DoAction();
            }
        }

        if (Application.loadedLevelName == "HUD")
        {
            if (Input.GetMouseButtonDown(0))
            {
                DoAction();
            }
        }
	}

    private void SetImagesAlpha(Image[] images, float alpha )
    {
        foreach (Image image in images)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
        }
    }

    /// <summary>
    /// Dims every slider to 0.2 alpha, then shows the first slider at full alpha.
    /// </summary>
    private void RestartPuzzle()
    {
        foreach (Slider slider in _sliders)
        {
            SetImagesAlpha(slider.dots, 0.2f);
            SetImagesAlpha(slider.blocks, 0.2f);
            slider.puzzleSlider.Playing = true;
        }
        _currentSlider = 0;
        HighlightSlider();

        _energy.sizeDelta = new Vector2(_energyStart, _energy.sizeDelta.y);

        _puzzleState = PuzzleState.Playing;

        _energyImage.color = _energyBaseColor;
    }

    private void HighlightSlider()
    {
        SetImagesAlpha(_sliders[_currentSlider].dots, 1f);
        SetImagesAlpha(_sliders[_currentSlider].blocks, 1f);
    }

    /// <summary>
    /// Waits until the end of the frame so the check reads Open values from this frame's slider
    /// updates. It can only set Failed and never clears it.
    /// </summary>
    IEnumerator CheckEnergyPath()
    {
        yield return new WaitForEndOfFrame();

        bool failed = false;
        foreach (Slider slider in _sliders)
        {
            if (!slider.puzzleSlider.Playing && !slider.puzzleSlider.Open)
            {
                failed = true;
            }
        }

        if (failed)
        {
            _puzzleState = PuzzleState.Failed;
            _energyImage.color = _red;
        }
    }

    /// <summary>
    /// In Playing, each stop widens the energy bar by 100, and the final stop widens it by 500.
    /// With three sliders, the bar ends 700 wider than at the start. The generator is marked
    /// Hacking on every stop.
    /// </summary>
    private void DoAction()
    {
        switch (_puzzleState)
        {
            case PuzzleState.Playing:
                _sliders[_currentSlider].puzzleSlider.Playing = false;
                _currentSlider++;
                if (_currentSlider == _sliders.Length)
                {
                    _energy.sizeDelta = new Vector2(_energy.sizeDelta.x + 500,_energy.sizeDelta.y);
                    _puzzleState = PuzzleState.Complete;
                }
                else
                {
                    HighlightSlider();
                    _energy.sizeDelta = new Vector2(_energy.sizeDelta.x + 100, _energy.sizeDelta.y);
                }

                StartCoroutine(CheckEnergyPath());
                _generatorBehaviour.SetGeneratorStatus(GeneratorStatus.Hacking);
                break;
            // A failed hack returns the generator to Safe and records the attempt time.
            case PuzzleState.Failed:
                ClosePuzzle();
                _generatorBehaviour.SetGeneratorStatus(GeneratorStatus.Safe);
                _generatorBehaviour.LastHackTime = Time.time;
                break;
            case PuzzleState.Complete:
                DispenseReward();
                ClosePuzzle();
                _generatorBehaviour.SetGeneratorStatus(GeneratorStatus.Hacked);
                _generatorBehaviour.LastHackTime = Time.time;
                break;
            default:
            break;
        }
    }

    private void ClosePuzzle()
    {
        _hudManager.ClosePuzzle();
    }

    /// <summary>
    /// Picks one of three rewards with equal chance. If any bot player already has a mini bot,
    /// "bots" is rejected and the method calls itself to draw again.
    /// </summary>
    private void DispenseReward()
    {
        if (_generatorBehaviour == null)
        {
            return;
        }

        string[] rewards = new [] {"bots", "damage", "emp"};

        int reward = UnityEngine.Random.Range(0, rewards.Length);

        if (reward < rewards.Length)
        {
            string rewardString = rewards[reward];

            switch (rewardString)
            {
                case "bots":
                    if (GameManager.Instance.BotPlayers.Any(p => p.Value != null &&
                                                            p.Value.BotBehaviour != null &&
                                                            p.Value.BotBehaviour.Bot.Properties.IsMiniBot))
                    {
                        DispenseReward();
                    }
                    else
                    {
                        _generatorBehaviour.MiniBots();
                        _generatorBehaviour.SendRewardsMessage(rewardString);
                    }
                    break;
                case "damage":
                    _generatorBehaviour.DamageIncrease();
                    _generatorBehaviour.SendRewardsMessage(rewardString);
                    break;
                case "emp":
                    _generatorBehaviour.MassiveEmp(_ownerPhotonViewId);
                    _generatorBehaviour.SendRewardsMessage(rewardString);
                    break;
            }
            StatsManager.Instance.UnlockAchievement(Achievements.Hack_Generator);
        }
    }

    public void SetGenerator(GeneratorBehaviour generatorBehaviour, int ownerPhotonViewId)
    {
        _generatorBehaviour = generatorBehaviour;
        _ownerPhotonViewId = ownerPhotonViewId;
    }

    #endregion

    private enum PuzzleState
    {
        Playing,
        Failed,
        Complete
    }

    /// <summary>
    /// Groups one moving slider with the images that RestartPuzzle dims and HighlightSlider
    /// brightens.
    /// </summary>
    [System.Serializable]
    public struct Slider
    {
        public PuzzleSlideSlider puzzleSlider;
        public Image[] dots;
        public Image[] blocks;
    }
}
