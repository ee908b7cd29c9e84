/*
 * Attachment version of the ear protection. It is active when it sits in a quickbelt slot itself,
 * or when it is mounted on an object that sits in one. Denoise holds the shared worn logic (switch
 * check, volume boost and cutoff ramp), and Update decides when to call it. Shot events lower the
 * cutoff as in the slotted variant.
 */
using FistVR;
using UnityEngine;

namespace PrineRen
{
    public class TacEarPro2 : MonoBehaviour
    {
        public GameObject powerswitch;
        public FVRFireArmAttachment mainOBJ;
        public AudioLowPassFilter alf;
        public GameObject on;
        public GameObject off;
        public GameObject whole;

        public float alfMax = 10000f;
        public float alfMin = 200f;
        public float alfHalfMin = 400f;
        public float alfIncRate = 10f;

        public float soundvolumeNorm = 1f;
        public float soundvolumeInc = 1.5f;

        private void OnShotFired(FVRFireArm firearm)
        {
            alf.cutoffFrequency = alfMin;
        }
        private void OnSosigGunFired(SosigWeapon sosigWeapon)
        {
            alf.cutoffFrequency = alfHalfMin;
        }

        private void Awake()
        {
            GM.CurrentSceneSettings.ShotFiredEvent += OnShotFired;
            GM.CurrentSceneSettings.SosiggunFiredEvent += OnSosigGunFired;
        }

        /// <summary>
        /// A tilt of 45 degrees or more counts as on, which raises the volume and ramps the cutoff
        /// by alfIncRate toward alfMax. Below 45 the normal volume returns.
        /// </summary>
        private void Denoise()
        {
            whole.SetActive(true);
            if (powerswitch.transform.localEulerAngles.x >= 45f)
            {
                on.SetActive(true);
                off.SetActive(false);
                AudioListener.volume = soundvolumeInc;
                if (alf.cutoffFrequency != alfMax)
                {
                    alf.cutoffFrequency += alfIncRate;
                }

                if (alf.cutoffFrequency > alfMax)
                {
                    alf.cutoffFrequency = alfMax;
                }
            }
            if (powerswitch.transform.localEulerAngles.x < 45f)
            {
                on.SetActive(false);
                off.SetActive(true);
                AudioListener.volume = soundvolumeNorm;
            }

        }

        private void Update()
        {
            if(mainOBJ.curMount != null)
            {
                // curMount.MyObject is the object that carries the mount; only that object's
                // quickbelt slot matters here.
                if (mainOBJ.curMount.MyObject.m_quickbeltSlot != null)
                {
                    Denoise();
                }
                else
                {
                    whole.SetActive(false);
                    AudioListener.volume = soundvolumeNorm;
                }
            }
            
            // Runs independently of the mount branch. If both hold, Denoise runs twice that frame
            // and the cutoff rises by 20 instead of 10. A disable from the branch above is also
            // overridden.
            if (mainOBJ.m_quickbeltSlot != null)
            {
                Denoise();
            }

            // When the attachment is neither slotted nor mounted, its visuals are hidden and the
            // normal volume is restored.
            if (mainOBJ.m_quickbeltSlot == null && mainOBJ.curMount == null)
            {
                whole.SetActive(false);
                AudioListener.volume = soundvolumeNorm;
            }
        }
        private void OnDestroy()
        {
            GM.CurrentSceneSettings.ShotFiredEvent -= OnShotFired;
            GM.CurrentSceneSettings.SosiggunFiredEvent -= OnSosigGunFired;
            AudioListener.volume = soundvolumeNorm;
        }
    }
}
