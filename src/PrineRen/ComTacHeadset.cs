/*
 * Models powered hearing protection worn on the head. Trigger contact with an object named
 * HeadsetSensor marks it worn, and the power switch's tilt turns amplification on. Every player
 * shot muffles sound by dropping a low-pass cutoff, which then climbs back each frame. Volume
 * changes go through the global AudioListener, so OnDestroy restores the normal volume and removes
 * the shot handler that Awake added.
 */
using FistVR;
using UnityEngine;

namespace PrineRen
{
    public class ComTacHeadset : MonoBehaviour
    {
        private AudioSource[] audioSources;
        private AudioClip[] audioClips;
        public AudioEvent[] ade;
        public GameObject powerswitch;
        public float limit;
        public AudioLowPassFilter alf;
        public GameObject on;
        public GameObject off;
        public GameObject whole;

        public float alfMax = 10000f;
        public float alfMin = 100f;
        public float alfIncRate = 100f;

        public float soundvolumeNorm = 1f;
        public float soundvolumeInc = 1.75f;
        public float rmsVal;
        public float dbVal;

        private const int QSamples = 1024;
        private const float RefValue = 0.1f;

        private float[] _samples;

        private bool isHeaded = false;

        private void OnShotFired(FVRFireArm firearm)
        {
            // Muffles on each shot. Update ramps the cutoff back up only while the headset is worn
            // and switched on; otherwise the cutoff stays where it is.
            alf.cutoffFrequency = alfMin;
        }

        private void Awake()
        {
            GM.CurrentSceneSettings.ShotFiredEvent += OnShotFired;
        }

        private void Start()
        {
            _samples = new float[QSamples];
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.name == "HeadsetSensor")
            {
                isHeaded = true;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject.name == "HeadsetSensor")
            {
                isHeaded = false;
            }
        }

        private void Update()
        {
            audioSources = Resources.FindObjectsOfTypeAll(typeof(AudioSource)) as AudioSource[];

            if (isHeaded)
            {
                whole.SetActive(true);
                // The switch counts as on at a local x tilt of 45 degrees or more.
                if (powerswitch.transform.localEulerAngles.x >= 45f)
                {
                    on.SetActive(true);
                    off.SetActive(false);
                    AudioListener.volume = soundvolumeInc;
                    if (alf.cutoffFrequency != alfMax)
                    {
                        // The ramp runs per frame: with the defaults it goes 100, 200 and so on,
                        // reaching 10000 after 99 frames, so recovery time depends on frame rate.
                        alf.cutoffFrequency += alfIncRate;
                    }

                    if (alf.cutoffFrequency > alfMax)
                    {
                        // Clamps the cutoff when an increment overshoots alfMax.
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

            // Taking the headset off hides its visuals and resets the global volume on every
            // frame.
            if (!isHeaded)
            {
                whole.SetActive(false);
                AudioListener.volume = soundvolumeNorm;
            }
        }
        private void OnDestroy()
        {
            GM.CurrentSceneSettings.ShotFiredEvent -= OnShotFired;
            AudioListener.volume = soundvolumeNorm;
        }
    }
}
