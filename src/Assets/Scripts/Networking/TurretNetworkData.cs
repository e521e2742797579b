/*
 * Keeps a turret's weapon rotation and firing state in step across Photon clients. On the owning
 * client, the serialize callback writes the rotation and then the firing flag. On other clients it
 * reads both into cached fields, and each frame Update eases the weapon toward the received
 * rotation and applies the flag.
 */
using UnityEngine;

namespace Assets.Scripts.Networking
{
    public class TurretNetworkData : Photon.MonoBehaviour
    {
        private GameObject _weapon;
        /// <summary>
        /// Last rotation received from the owner; identity until the first update arrives.
        /// </summary>
        private Quaternion networkedWeaponRotation = Quaternion.identity;
        private bool firing;

        private TurretBehaviour turretBehaviour;

        // Use this for initialization
        void Start()
        {
            Transform weaponTransform = gameObject.transform.FindChild("Weapon");
            _weapon = weaponTransform.gameObject;
            turretBehaviour = gameObject.GetComponent<TurretBehaviour>();
        }

        // Update is called once per frame
        void Update()
        {
            if (photonView != null)
            {
                PhotonDeserializeView();
            }
        }

        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            PhotonSerializeView(stream, info);
        }

        public void PhotonDeserializeView()
        {
            if (photonView != null && !photonView.isMine)
            {
                // A factor of deltaTime*15 is 0.25 at 60 fps (1/60*15), so each frame covers a
                // quarter of the remaining angle, smoothing the gaps between network updates.
                _weapon.transform.rotation = Quaternion.Lerp(_weapon.transform.rotation, networkedWeaponRotation, Time.deltaTime * 15);

                turretBehaviour.IsFiring = firing;
            }
        }

        public void PhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            // Skips serialization until Start has found the Weapon child.
            if (_weapon == null)
            {
                return;
            }

            if (stream.isWriting)
            {
                // We own this turret: send weapon rotation and firing state to the others
                stream.SendNext(_weapon.transform.rotation);
                stream.SendNext(turretBehaviour.IsFiring);
            }
            else
            {
                // Network player, recieve the right turret state
                networkedWeaponRotation = (Quaternion)stream.ReceiveNext();
                // Values must be read in the same order they were written: rotation first, then
                // firing.
                firing = (bool)stream.ReceiveNext();
            }
        }
    }
}
