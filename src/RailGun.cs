/*
 * Drives a bot's beam weapon. While firing, each LateUpdate casts 2D rays from the gun, stretches
 * up to three arc effects to whatever they hit and deals damage at the turret's fire rate.
 * StartFiring sets the pattern from the gun type: spread fires three beams, angle fire tilts the
 * gun, and any other type fires one straight beam. StopFiring collapses every beam and stops the
 * sound. Update polls the owning bot's team every two seconds and recolours the beams to match.
 */
using System;
using System.Linq;
using Assets.Scripts.Bot;
using UnityEngine;

[RequireComponent(typeof(ArcReactor_Arc))]
public class RailGun : MonoBehaviour
{
    [SerializeField] private ArcReactor_Arc _arc;
    [SerializeField] private ArcReactor_Arc _arc2;
    [SerializeField] private ArcReactor_Arc _arc3;
    private bool _isFiring;
    private float _nextTickTime;
    private BotBehaviour _botBehaviour;
    private float _nextTeamCheck;
    private Assets.Scripts.Enumerations.Teams _team;
    private Type _gunType;
    private Quaternion _arc2Quaternion;
    private Quaternion _arc3Quaternion;

    private AudioSource _audio;
	
    private void Awake()
    {
        // This runs before _audio is fetched, so only the beams and firing state are reset here.
        StopFiring();
        // The owning BotBehaviour must sit exactly three parents above this object.
        _botBehaviour = transform.parent.parent.parent.GetComponent<BotBehaviour>();
        // Turns only: FireArc applies them to transform.up, which already holds the gun's rotation.
        _arc2Quaternion = Quaternion.AngleAxis(-10, transform.forward);
        _arc3Quaternion = Quaternion.AngleAxis(10, transform.forward);
        _audio = GetComponent<AudioSource>();
       
    }

    private void Update()
    {
        // _nextTeamCheck starts at 0 and advances by 2 from its own value, not from Time.time; at
        // Time.time 10 it takes five frames (checks at 0, 2, 4, 6 and 8) to catch up.
        if (Time.time > _nextTeamCheck)
        {
            // A bot whose team equals the enum's default value never triggers SetColor here, so
            // its beams keep their serialized colours.
            if (_botBehaviour.Bot.Properties.Stats.Team != _team)
            {
                _team = _botBehaviour.Bot.Properties.Stats.Team;
                SetColor(_team);
            }
            _nextTeamCheck += 2;
        }
    }

    private void SetColor(Assets.Scripts.Enumerations.Teams team)
    {
        // These values are the fallback for any team other than A, C and D; the ifs below only
        // override them.
        var innerRayColor = new Color(1f, 0f, 0f, 1f);
        var outerRayColor = new Color(1f, 0.75f, 0.08f, 1f);

		if (team == Assets.Scripts.Enumerations.Teams.A)
		{
			innerRayColor = new Color(1f, 0.55f, 0f, 1f);
			outerRayColor = new Color(1f, 0.88f, 0.53f, 1f);
		}
		if (team == Assets.Scripts.Enumerations.Teams.C)
		{
			innerRayColor = new Color(0.8f, 0f, 0.8f, 1f);
			outerRayColor = new Color(1f, 0.51f, 0.8f, 1f);
		}

		if (team == Assets.Scripts.Enumerations.Teams.D)
		{
			innerRayColor = new Color(0f, 0.51f, 0.81f, 1f);
			outerRayColor = new Color(0.54f, 1f, 1f, 1f);
		}

	    // Only the first arc entry of each effect is recoloured, with the inner colour as
	    // startColor and the outer as coreColor.
	    _arc.arcs[0].colorOptions.startColor = GradientFromColor(innerRayColor);
	    _arc.arcs[0].colorOptions.coreColor = GradientFromColor(outerRayColor);
	    _arc2.arcs[0].colorOptions.startColor = GradientFromColor(innerRayColor);
	    _arc2.arcs[0].colorOptions.coreColor = GradientFromColor(outerRayColor);
	    _arc3.arcs[0].colorOptions.startColor = GradientFromColor(innerRayColor);
	    _arc3.arcs[0].colorOptions.coreColor = GradientFromColor(outerRayColor);
    }

    private Gradient GradientFromColor(Color color)
    {
        // One colour key and one full-alpha key at time 0 give a gradient of that colour along its
        // whole length.
        var gradient = new Gradient();
        var colorKeys = new[] { new GradientColorKey(color, 0f) };
        var alphaKeys = new[] { new GradientAlphaKey(1f, 0f) };
        gradient.SetKeys(colorKeys, alphaKeys);
        return gradient;
    }

    private void LateUpdate()
    {
        if (!_isFiring)
        {
            return;
        }

        // SetRotation runs after these casts, so a tilt applied in this frame affects the rays of
        // the next frame.
        FireArc(_arc, Quaternion.identity);

        if (_gunType == typeof(GunSpreadFire))
        {
            // The side beams are turned 10 degrees either way about the gun's forward axis.
            FireArc(_arc2, _arc2Quaternion);
            FireArc(_arc3, _arc3Quaternion);
        }
        else if (_gunType == typeof (GunAngleFire))
        {
            SetRotation(false);
        }
        else
        {
            // Other gun types hide the side arcs by collapsing them to two points at the origin.
            _arc2.shapePoints = new Vector3[] { new Vector3(0, 0, 0), new Vector3(0, 0, 0) };
            _arc3.shapePoints = new Vector3[] { new Vector3(0, 0, 0), new Vector3(0, 0, 0) };
            SetRotation(true);
        }
    }

    /// <summary>
    /// Local rotation is always reset first, so for angle fire the offset is applied fresh each
    /// frame and never adds up.
    /// </summary>
    public void SetRotation(bool normal)
    {
        if (normal)
        {
            transform.localRotation = Quaternion.identity;
        }
        else
        {
            transform.localRotation = Quaternion.identity;
            var firstGun = _botBehaviour.Bot.Properties.Turret.Properties.Guns.FirstOrDefault();
            // Only the turret's first gun decides the offset; if it is not an angle-fire gun, the
            // gun stays at its rest rotation.
            if (firstGun != null && firstGun.GetType() == typeof(GunAngleFire))
            {
                var offset = ((GunAngleFire) firstGun).ShootOffset;
            
                var shootQuaternion = Quaternion.AngleAxis(offset, transform.forward) * transform.rotation;
                transform.rotation = shootQuaternion;
            }
        }
        
    }

    private void FireArc(ArcReactor_Arc arc, Quaternion targetQuaternion)
    {
        // Every layer except the shooter's own team shield layer, named Shield plus the team
        // value, can block the ray.
        int layerMask = ~LayerMask.GetMask("Shield" + _botBehaviour.Bot.Properties.Stats.Team);
        // Range is unlimited, and the first collider hit stops the beam whether or not it can take
        // damage.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, targetQuaternion * gameObject.transform.up, Mathf.Infinity, layerMask);
        if (hit.collider != null)
        {
            HitTarget(hit.collider.gameObject);
            UpdateLaserBeam(arc ,hit.point);
        }
        else
        {
            // With nothing hit, the beam is collapsed rather than drawn to some maximum length.
            arc.shapePoints = new Vector3[] { new Vector3(0, 0, 0), new Vector3(0, 0, 0) };
        }
    }

    private void HitTarget(GameObject colliderGO)
    {
        // Generators stop the beam but take no damage, and other tags do nothing.
        switch (colliderGO.tag)
        {
            case "Bot":
                HittingBot(colliderGO);
                break;
            case "Generator":
                break;
            case "Turret":
                HittingTurret(colliderGO);
                break;
        }
    }

    private void HittingBot(GameObject colliderGO)
    {
        // Damage is applied only by the client that owns the target's PhotonView.
        if (colliderGO.GetPhotonView().isMine)
        {
            // _nextTickTime is shared by all beams and both target kinds, so three spread beams
            // together land at most one hit per tick.
            if (Time.time > _nextTickTime)
            {
                var hitBotBehaviour = colliderGO.GetComponent<BotBehaviour>();
                if(hitBotBehaviour != null && _botBehaviour != null && hitBotBehaviour.Bot != null && _botBehaviour.Bot != null)
                {
                    if (hitBotBehaviour.Bot.Properties.Stats.Team != _botBehaviour.Bot.Properties.Stats.Team)
                    {
                        var gun = _botBehaviour.Bot.Properties.Turret.Properties.Guns.FirstOrDefault();
                        if (gun != null)
                        {
                            hitBotBehaviour.Hit(gun.Properties.Bullet.Properties.Damage, _botBehaviour.photonView.viewID);
                        }

                        // The tick interval is 1/FireRate seconds, so a FireRate of 4 allows a hit
                        // every 0.25 s. A teammate in the beam does not advance the timer.
                        _nextTickTime = Time.time + 1 / _botBehaviour.Bot.Properties.Turret.Properties.FireRate;
                    }
                }
                
            }
        }
    }

    private void HittingGenerator(GameObject colliderGO)
    {
    }

    private void HittingTurret(GameObject colliderGO)
    {
        if (colliderGO.GetPhotonView().isMine)
        {
            if (Time.time > _nextTickTime)
            {
                if (colliderGO.GetComponent<TurretBehaviour>() != null)
                {
                    if (_botBehaviour != null)
                    {
                        // Turrets are hit without any team comparison, using the first gun's
                        // bullet damage.
                        colliderGO.GetComponent<TurretBehaviour>().Hit(_botBehaviour.Bot.Properties.Turret.Properties.Guns.FirstOrDefault().Properties.Bullet.Properties.Damage, _botBehaviour.photonView.viewID);
                        _nextTickTime = Time.time + 1 / _botBehaviour.Bot.Properties.Turret.Properties.FireRate;
                    }
                }
            }
        }
    }

    private void UpdateLaserBeam(ArcReactor_Arc arc, Vector2 hitPoint)
    {
        // The beam runs from the gun's position to the hit point, with its end drawn at z -5.
        arc.shapePoints = new Vector3[] { transform.position, new Vector3(hitPoint.x, hitPoint.y, -5) };
    }

    /// <summary>
    /// The gun type is read again in every LateUpdate, so calling this with another type switches
    /// the pattern without restarting sound that is already playing.
    /// </summary>
    public void StartFiring(Type gunType)
    {
        _gunType = gunType;
        _isFiring = true;
        if (_audio != null)
        {
	        if (!_audio.isPlaying)
	        {
		        _audio.Play();
	        }
         
        }
    }

    public void StopFiring()
    {
        // Once _isFiring is false, LateUpdate no longer redraws the beams, so collapsing them here
        // hides them at once.
        _gunType = null;
        _isFiring = false;

        _arc.shapePoints = new Vector3[] { new Vector3(0, 0, 0), new Vector3(0, 0, 0) };
        _arc2.shapePoints = new Vector3[] { new Vector3(0, 0, 0), new Vector3(0, 0, 0) };
        _arc3.shapePoints = new Vector3[] { new Vector3(0, 0, 0), new Vector3(0, 0, 0) };
        if (_audio != null)
        {
            _audio.Stop();
        }
    }
}
