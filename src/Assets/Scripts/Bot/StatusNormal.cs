using Assets.Scripts.Builders;
using Assets.Scripts.Enumerations;
using Assets.Scripts.Interfaces.Builders;
using UnityEngine;

namespace Assets.Scripts.Bot
{
    /// <summary>
    /// Status (health) part; damage and malfunctions are decided on the bot owner's client and sent to
    /// every client by RPC.
    /// </summary>
    public class StatusNormal : PlayableObject<StatusProperties>
    {
        private const float MalfunctionDuration = 5f;

        /// <summary>
        /// Applies damage from the given view id; a negative amount heals, up to the spawn health. A hit
        /// may start a malfunction (MalfunctionChancePercentage), never on a boss; at zero health the
        /// bot dies.
        /// </summary>
        public void TakeDamage(float damage, int photonViewId)
        {
            if (!Owner.Bot.Properties.Alive)
            {
                return;
            }

            Properties.CurrentHealth = Mathf.Min(Properties.CurrentHealth - damage, Properties.SpawnHealth);
            if (Properties.CurrentHealth <= 0f)
            {
                Owner.photonView.RPC("Die", PhotonTargets.All, photonViewId, null);
            }
            else if (damage > 0f && !Owner.IsBoss && Random.Range(0f, 100f) < Properties.MalfunctionChancePercentage)
            {
                Malfunction();
            }
        }

        /// <summary>
        /// Kills the bot by drowning.
        /// </summary>
        public void Splash()
        {
            Properties.CurrentHealth = 0f;
            Owner.photonView.RPC("Die", PhotonTargets.All, OwnerPhotonViewId, "Splash");
        }

        /// <summary>
        /// Starts a malfunction on a part chosen at random, with a polarity the part allows; a bot that
        /// has one already gets it extended instead.
        /// </summary>
        public void Malfunction()
        {
            var active = Owner.Bot.Properties.Malfunction;
            if (active != null)
            {
                active.ExtendDuration();
                active.StateMalfunction(true);
                return;
            }

            int part = Random.Range(0, 3);
            var malfunction = CreateMalfunction(part);
            var polarity = malfunction.CanBePositive && malfunction.CanBeNegative ? PolaritiesHelper.GetRandomPolarity()
                : malfunction.CanBePositive ? Polarities.Positive : Polarities.Negative;
            Owner.photonView.RPC("StartMalfunction", PhotonTargets.All, part, (int)polarity);
        }

        /// <summary>
        /// Gives the bot the malfunction (0 movement acceleration, 1 spread fire, 2 angle fire); only the
        /// owner's copy gets the screen effects.
        /// </summary>
        public void StartMalfunction(int part, Polarities polarity, int? ownerPhotonViewId)
        {
            var malfunction = CreateMalfunction(part);
            malfunction.Polarity = polarity;
            Owner.Bot.Properties.Malfunction = malfunction;
            malfunction.Start(ownerPhotonViewId);
            malfunction.StateMalfunction();
        }

        private Components.Malfunction CreateMalfunction(int part)
        {
            var bot = Owner.Bot;
            var malfunction = new Components.Malfunction { MalfunctionDuration = MalfunctionDuration };
            if (part == 0)
            {
                var movement = bot.OriginalProperties.Movement;
                var modifier = new MovementAccelerationModifier();
                var builder = new MovementBuilder(modifier);
                builder.WithReferenceTransform(movement.Properties.ChildTransform).WithTopSpeed(movement.Properties.TopSpeed)
                    .WithAcceleration(movement.Properties.Acceleration).WithDeceleration(movement.Properties.Deceleration)
                    .WithRotationSpeed(movement.Properties.RotationSpeed);
                builder.ForGameObject(movement.GameObject).WithPhotonViewId(OwnerPhotonViewId).Build();
                malfunction.Movement = modifier;
            }
            else
            {
                var guns = bot.Properties.Turret.Properties.Guns;
                var gun = part == 1 ? new GunSpreadFire() : (GunNormal)new GunAngleFire();
                var builder = new GunBuilder(gun);
                builder.WithPosition(guns[0].Properties.Position).WithBullet(guns[0].Properties.Bullet)
                    .WithHeatGeneration(guns[0].Properties.GeneratedHeat);
                builder.ForGameObject(guns[0].GameObject).WithPhotonViewId(OwnerPhotonViewId).Build();
                malfunction.Gun = gun;
            }

            return malfunction;
        }
    }
}
