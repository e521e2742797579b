/*
 * A circular trigger area that, once armed by Execute with an owner's photon view ID and a base
 * damage, deals distance-scaled damage to enemy bots and turrets that enter it. Execute stores the
 * owner and damage and enables the collider. OnTriggerEnter2D then skips trigger colliders and
 * certain tagged objects, scales damage by distance, and looks up the owner in GameManager's
 * player table to compare teams before calling Hit. Execute must run first, because owner and
 * damage are only set there.
 */
using UnityEngine;
using Assets.Scripts.General;

[RequireComponent(typeof(CircleCollider2D))]
public class SplashDamage : MonoBehaviour
{
    CircleCollider2D _collider;

    float _damage;

    int _ownerPhotonViewId;

    void Awake()
    {
        _collider = GetComponent<CircleCollider2D>();
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Stores the owner and damage that OnTriggerEnter2D reads later, then enables the collider so
    /// overlaps can register.
    /// </summary>
    public void Execute(int ownerPhotonViewId, float damage)
    {
        _ownerPhotonViewId = ownerPhotonViewId;
        _damage = damage;
        _collider.enabled = true;
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // Only non-trigger colliders can take damage.
        if(other.isTrigger)
        {
            return;
        }

        if (other.gameObject.tag == "Flamethrower")
            return;

        if (other.gameObject.tag == "Secondary")
            return;

        if (other.gameObject.tag == "Hill")
            return;

        if (other.gameObject.tag == "Shield")
            return;

        // Both points get the same z, so distance is measured in the XY plane only.
        float dist = Vector3.Distance(new Vector3(other.transform.position.x, other.transform.position.y, 5), new Vector3(transform.position.x, transform.position.y, 5));

        float splashDamage = _damage;

        // Falloff tiers: with _damage 40, dist 0.8 gives 40, dist 1.5 gives 20, dist 2.5 gives 10.
        if (dist > 1)
        {
            splashDamage = _damage / 2;

            if (dist > 2)
            {
                splashDamage = splashDamage / 2;
            }
        }
        


        if (other.gameObject.layer.Equals(LayerMask.NameToLayer("Players")))
        {
            BotBehaviour player = other.gameObject.GetComponent<BotBehaviour>();

            if (player != null && player.photonView != null)
            {
                // Both victim and owner must be registered players on different teams; self-hits
                // are skipped because the owner's team always equals its own.
                if (GameManager.Instance.Players.ContainsKey(player.photonView.viewID) && GameManager.Instance.Players.ContainsKey(_ownerPhotonViewId)
                    && GameManager.Instance.Players[_ownerPhotonViewId] != null &&  GameManager.Instance.Players[_ownerPhotonViewId].BotBehaviour != null &&
                    GameManager.Instance.Players[_ownerPhotonViewId].BotBehaviour.Bot != null && GameManager.Instance.Players[_ownerPhotonViewId].BotBehaviour.Bot.Properties != null
                    && GameManager.Instance.Players[_ownerPhotonViewId].BotBehaviour.Bot.Properties.Stats != null && GameManager.Instance.Players[_ownerPhotonViewId].BotBehaviour.Bot.Properties.Stats.Team != player.Bot.Properties.Stats.Team)
                {
                    player.Hit(splashDamage, _ownerPhotonViewId);
                }
            }
        }
        if (other.gameObject.tag == "Turret")
        {
            TurretBehaviour turretBehaviour = other.gameObject.GetComponent<TurretBehaviour>();

            if (turretBehaviour != null && GameManager.Instance.Players != null && GameManager.Instance.Players.ContainsKey(_ownerPhotonViewId) && GameManager.Instance.Players[_ownerPhotonViewId] != null && GameManager.Instance.Players[_ownerPhotonViewId].BotBehaviour != null &&
                    GameManager.Instance.Players[_ownerPhotonViewId].BotBehaviour.Bot != null && GameManager.Instance.Players[_ownerPhotonViewId].BotBehaviour.Bot.Properties != null
                    && GameManager.Instance.Players[_ownerPhotonViewId].BotBehaviour.Bot.Properties.Stats != null)
            {
                // Turrets with no OwnerTeam take no damage; owned turrets are hit only by the
                // opposing team.
                if (turretBehaviour.OwnerTeam != null)
                {
                    if (GameManager.Instance.Players[_ownerPhotonViewId].BotBehaviour.Bot.Properties.Stats.Team != turretBehaviour.OwnerTeam.Value)
                    {
                        turretBehaviour.Hit(splashDamage, _ownerPhotonViewId);
                    }
                }
            }
        }
    }
}
