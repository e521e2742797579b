/*
 * A team's capture area, bound to the flag set through CurrentFlag. A flag enters either as a
 * "Flag"-tagged object or, in CTF, carried in a player bot's objective. When a flag of another
 * team reaches an area that has a flag assigned, that flag's selected data is looked up by team.
 * It is then captured for the carrier's owner and sent back to its own area's position and
 * rotation.
 */
using Assets.Scripts.bot.Objectives;
using Assets.Scripts.Enumerations;
using Assets.Scripts.General;
using Assets.Scripts.Helpers;
using UnityEngine;

public class FlagAreaBehaviour : Photon.MonoBehaviour
{
    private FlagData _currentFlag;

    public FlagData CurrentFlag
    {
        get { return _currentFlag; }
        set { _currentFlag = value; }
    }

    void Start ()
	{

    }
	
    void Update()
    {
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        FlagData flag = null;
        if (other.gameObject.layer == LayerMask.NameToLayer("Players"))
        {
            BotBehaviour otherBot = other.gameObject.GetComponent<BotBehaviour>();
            if (otherBot != null && GameManager.Instance.SelectedGameType == GameTypes.CTF)
            {
                // The cast expects every bot's objective in CTF to be an ObjectiveCTF; a null Flag
                // makes the bot fall through the check below.
                flag = ((ObjectiveCTF)otherBot.Bot.Properties.Objective).Flag;
            }
        }

        if (other.gameObject.CompareTag("Flag") || flag != null)
        {
            // An area with no flag assigned ignores everything that enters.
            if (_currentFlag != null)
            {
                GameObject flagGameObject = null;
                FlagInfo flagInfo = null;

                if (flag != null)
                {
                    flagGameObject = flag.FlagGameObject;
                    flagInfo = flag.Info;
                }
                else
                {
                    flagGameObject = other.gameObject;
                    flagInfo = flagGameObject.GetComponent<FlagInfo>();
                }
                // A flag of the area's own team entering is ignored; only an opposing flag counts
                // as a capture.
                if (flagInfo.Team != _currentFlag.Info.Team)
                {
                    int capturedById = flagInfo.Carrier.BotBehaviour.Bot.OwnerPhotonViewId;
                    FlagData lostFlag = null;
                    if (MapManager.Instance.SelectedFlags.ContainsKey(flagInfo.Team))
                    {
                        lostFlag = MapManager.Instance.SelectedFlags[flagInfo.Team];
                    }

                    // If MapManager has no selected flag for that team, nothing is captured.
                    if (lostFlag != null)
                    {
                        var position = lostFlag.FlagAreaGameObject.transform.position;
                        var rotation = lostFlag.FlagAreaGameObject.transform.rotation;
                        lostFlag.FlagBehaviour.CaptureFlag(capturedById, position, rotation, false);
                    }
                }
            }
        }
    }
}
