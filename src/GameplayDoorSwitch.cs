/*
 * Lets the master client detect a bot of the selected team stepping on a switch and tells every
 * client to open the linked door and show the active switch sprite.
 */
using System.Linq;
using Assets.Scripts.Enumerations;
using Assets.Scripts.General;
using UnityEngine;

public class GameplayDoorSwitch : Photon.MonoBehaviour
{
    [SerializeField] public GameplayDoor _door;
    [SerializeField] private SpriteRenderer _spriteRenderer;
    [SerializeField] private Sprite _switchActiveSprite;

    private bool _triggered;

    public GameplayDoor Door
    {
        get { return _door; }
        set { _door = value; }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Only the master client checks triggers, and only it sets _triggered, so the RPC is sent
        // at most once per switch. The compared team is the one mapped to MapTeams.One.
        if (!_triggered && PhotonNetwork.isMasterClient && collider.tag == "Bot")
        {
            Teams enemyTeam = TeamManager.Instance.SelectedTeams.Where(x => x.MapTeam == MapTeams.One).FirstOrDefault().Team;

            if (collider.gameObject.GetComponent<BotBehaviour>().Bot.Properties.Stats.Team == enemyTeam)
            {
                // Sent to every client, so each one opens its copy of the door.
                photonView.RPC("OpenDoor", PhotonTargets.All);
                _triggered = true;
            }
        }
    }

    [RPC]
    private void OpenDoor()
    {
        _door.OpenDoor();
        _spriteRenderer.sprite = _switchActiveSprite;
    }
}
