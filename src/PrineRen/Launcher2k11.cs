/*
 * Aims a two-rail launcher at the mark of a radar it has touched and fires the rails in turn.
 * OnTriggerStay stores that radar. While the radar's mark is active, Update aims lookatobj at it,
 * lowers frameX toward level and runs down the shared lock-on timer cd. Each rail has its own
 * reload timer. A rail fires only when it is loaded, it is that rail's turn, the frame is level
 * and cd is under 1. Firing spawns missileprefab at that rail's launch point, resets its reload
 * and cd, and passes the turn to the other rail.
 */
using BepInEx;
using FistVR;
using UnityEngine;
using UnityEngine.AI;

namespace PrineRen
{
    public class Launcher2k11 : MonoBehaviour
    {


        public GameObject pointing;

        public NavMeshAgent agent;

        public bool rdytolaunchL = false;

        public bool rdytolaunchR = false;

        public GameObject missileGeoL;

        public GameObject missileGeoR;

        public GameObject launchposL;

        public GameObject launchposR;

        public GameObject missileprefab;

        /// <summary>
        /// Turn flags for the two rails. Start gives the left rail the first turn, and each launch
        /// clears its own flag and sets the other rail's.
        /// </summary>
        public bool fireL = false;

        public bool fireR = false;

        /// <summary>
        /// Shared lock-on timer in seconds. It is held at 10 while nothing is marked and counts
        /// down while a mark is active, so each launch needs a little over 9 s of continuous
        /// tracking after a reset.
        /// </summary>
        public float cd = 10;

        /// <summary>
        /// Seconds until the left rail is loaded. It is reset to 20 on launch and counts as loaded
        /// below 1, so a reload takes about 19 s.
        /// </summary>
        public float reloadL = 20;

        public float reloadR = 20;

        public GameObject lookatobj;

        public bool fire = false;

        public GameObject frameX;
        public GameObject frameY;

        public Radar1S91 radar;

        public Vector3 xvel = Vector3.zero;
        public Vector3 yvel = Vector3.zero;

        /// <summary>
        /// This is the only place radar is assigned, and it accepts any collider named exactly
        /// RadarTriggerTrue.
        /// </summary>
        public void OnTriggerStay(Collider other)
        {

            if (other.gameObject.name == "RadarTriggerTrue")
            {

                radar = other.gameObject.GetComponent<Radar1S91>();

            }

        }
        /// <summary>
        /// The left rail starts loaded, since 0 is already below 1, while the right rail needs its
        /// full 20 s.
        /// </summary>
        void Start()
        {

            fireL = true;

            fireR = false;

            missileGeoL.SetActive(false);

            missileGeoR.SetActive(false);

            reloadL = 0;

            reloadR = 20f;

        }

        // Update is called once per frame
        void Update()
        {

            if (radar == null)
            {

                cd = 10;

                lookatobj.transform.localEulerAngles = Vector3.RotateTowards(lookatobj.transform.localEulerAngles, Vector3.zero, 360, 360);

                // Each frame moves pitch 10% of the remaining gap toward the stowed 30 degrees;
                // starting from 0 it reads 3, then 5.7, and so on.
                frameX.transform.localEulerAngles = new Vector3(Mathf.Lerp(frameX.transform.localEulerAngles.x, 30, 0.1f), 0, 0);
            }
            if (radar != null)
            {
                if (radar.mark.activeInHierarchy == true)
                {

                    cd -= 1f * Time.deltaTime;

                    if (cd < 0)
                    {

                        cd = 0;

                    }

                    lookatobj.transform.forward = Vector3.RotateTowards(lookatobj.transform.forward, radar.mark.transform.position - lookatobj.transform.position, 360, 360);


                    frameX.transform.localEulerAngles = new Vector3(Mathf.Lerp(frameX.transform.localEulerAngles.x, 0, 0.1f), 0, 0);

                    // localEulerAngles.x reads from 0 to 360, so a pitch just below zero shows as
                    // nearly 360 and does not count as level.
                    if (frameX.transform.localEulerAngles.x < 5)
                    {
                        fire = true;

                    }

                }
                else if (radar.mark.activeInHierarchy == false)
                {
                    cd = 10;

                    lookatobj.transform.localEulerAngles = Vector3.RotateTowards(lookatobj.transform.localEulerAngles, Vector3.zero, 360, 360);

                    frameX.transform.localEulerAngles = new Vector3(Mathf.Lerp(frameX.transform.localEulerAngles.x, 30, 0.1f), 0, 0);
                }

            }


            // Yaw of frameY eases toward the aiming object's yaw with a 2 s smooth time, the short way round.
            frameY.transform.localEulerAngles = new Vector3(0, Mathf.SmoothDampAngle(frameY.transform.localEulerAngles.y, lookatobj.transform.localEulerAngles.y, ref yvel.y, 2f), 0);
            

            if(reloadL >= 0)
            {

                reloadL -= 1f * Time.deltaTime;

            }

            if(reloadL < 0)
            {
                reloadL = 0;

            }

            if(reloadL < 1)
            {

                missileGeoL.SetActive(true);

                rdytolaunchL = true;

            }

            if(rdytolaunchL == true && fireL == true && fire == true && cd < 1)
            {

                missileGeoL.SetActive(false);

                Instantiate(missileprefab, launchposL.transform.position, launchposL.transform.rotation);

                reloadL = 20;

                rdytolaunchL = false;

                fireL = false;

                // Because cd is reset here, the right-rail check later in this same frame cannot
                // also fire; it waits for a fresh lock-on countdown.
                cd = 10;

                fireR = true;
            }



            if (reloadR >= 0)
            {

                reloadR -= 1f * Time.deltaTime;

            }

            if (reloadR < 0)
            {
                reloadR = 0;

            }

            if (reloadR < 1)
            {

                missileGeoR.SetActive(true);

                rdytolaunchR = true;

            }

            if (rdytolaunchR == true && fireR == true && fire == true && cd < 1)
            {

                missileGeoR.SetActive(false);

                Instantiate(missileprefab, launchposR.transform.position, launchposR.transform.rotation);

                reloadR = 20;

                rdytolaunchR = false;

                fireR = false;

                cd = 10;

                fireL = true;
            }


        }

    }
}
