/*
 * Flies a spawned missile through a timed sequence driven by countdown, which starts at 30 and
 * drops one per second. Between 29.5 and 27.5 it kicks the rocket body with impulse torque and
 * forward force. Below 25 it switches from subrocket to mainrocket visuals and moves its transform
 * forward at rising speed. If an active object named 2k11Mark exists, it also turns toward that
 * object. It explodes on any collision, within 1 unit of the mark, at countdown -25 while a mark
 * exists, or at -30 without one. FX and targrot are detached each frame and destroyed along with
 * the missile.
 */
using BepInEx;
using UnityEngine;

namespace PrineRen
{
    public class Missile2k11 : MonoBehaviour
    {


        public Rigidbody rocket;

        public GameObject roc;

        public Rigidbody rb;

        public GameObject explosion;

        public GameObject explode;

        public GameObject mark;

        public GameObject subrocket;

        public GameObject mainrocket;

        public GameObject targrot;

        public GameObject FX;

        public float Xref;
        public float Yref;
        public float Zref;

        public bool subtomain = false;

        public float countdown = 30;

        public float m_speed = 25;

        public float maxrot = 2;

        public float acc = 50;

        public float m_rotspeed = 1;

        /// <summary>
        /// This is the per-frame lerp fraction for m_rotspeed. At 0.0001, going from 1 toward
        /// maxrot 2 gives 1.0001 after one frame, so the turn rate grows very slowly.
        /// </summary>
        public float a = 0.0001f;

        public bool lostTar = false;

        /// <summary>
        /// This is set once the missile comes within 10 units of the mark. If it is later 15 or
        /// more away, lostTar latches and steering stops for good, so an overshoot flies on
        /// straight.
        /// </summary>
        public bool comming = false;

            // Use this for initialization
        void Start()
        {

            subrocket.SetActive(true);

            mainrocket.SetActive(false);

            

        }

        // Update is called once per frame
        void Update()
        {

            FX.transform.position = gameObject.transform.position;
            FX.transform.eulerAngles = gameObject.transform.eulerAngles;

            FX.transform.SetParent(null);

            targrot.transform.SetParent(null);
            targrot.transform.position = gameObject.transform.position;

            // The mark is looked up by name every frame. GameObject.Find only returns active
            // objects, so a deactivated mark counts as no target.
            mark = GameObject.Find("2k11Mark");

            // The boost window runs from about 0.5 s to 2.5 s after spawn. The impulses are
            // applied every frame in that window, so the total kick depends on frame rate.
            if(countdown < 29.5f && countdown > 27.5f)
            {

                rocket.AddRelativeTorque(new Vector3(0, 0, 50), ForceMode.Impulse);

                rocket.AddRelativeForce(new Vector3(0, 0, 1000), ForceMode.Impulse);

            }


            if (countdown < 25 && mark == null)
            {
                

                m_rotspeed = Mathf.Lerp(m_rotspeed, maxrot, a);

                m_speed += acc * Time.deltaTime;

                transform.position += transform.forward * m_speed * Time.deltaTime;


                rb.drag = Mathf.Lerp(rb.drag, 1, 0.01f);

            }

            if (countdown < 25 && mark != null)
            {




                if(lostTar == false)
                {

                    m_rotspeed = Mathf.Lerp(m_rotspeed, maxrot, a);

                    Vector3 targetDir = mark.transform.position - transform.position;

                    float step = m_rotspeed * Time.deltaTime;

                    // The step is in radians per frame, and the zero magnitude delta keeps newDir
                    // a unit direction.
                    Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, step, 0f);

                    transform.rotation = Quaternion.LookRotation(newDir);

                    AxisLookAt(targrot.transform, mark.transform.position, Vector3.forward);

                }



                Destroy(roc);

                
                m_speed += acc * Time.deltaTime;

                transform.position += transform.forward * m_speed * Time.deltaTime;


                rb.drag = Mathf.Lerp(rb.drag, 1, 0.01f);


                if (Vector3.Distance(transform.position, mark.transform.position) >= 15)
                {

                    if (comming == true)
                    {



                        lostTar = true;

                    }


                }

                if (Vector3.Distance(transform.position, mark.transform.position) < 10)
                {


                    comming = true;

                }


            }

            if(mark != null)
            {

                if (countdown <= -30)
                {

                    countdown = -30;

                }

                // A countdown of -25 is about 55 s after spawn. Without a mark the missile instead
                // detonates at -30, about 60 s. countdown is decremented only after these checks.
                if (Vector3.Distance(transform.position, mark.transform.position) < 1 || countdown < -25)
                {



                    Instantiate(explode, transform.position, transform.rotation);

                    Instantiate(explosion, transform.position, transform.rotation);

                    Destroy(gameObject);


                }


            }
            else if(mark == null)
            {
                if (countdown <= -30)
                {

                    countdown = -30;

                    Instantiate(explode, transform.position, transform.rotation);

                    Instantiate(explosion, transform.position, transform.rotation);

                    Destroy(gameObject);

                }
            }

            
                countdown -= 1f*Time.deltaTime;

            if(countdown <= 25)
            {

                subrocket.SetActive(false);

                mainrocket.SetActive(true);
            }



        }

        public void OnCollisionEnter(Collision collision)
        {

            Instantiate(explode, transform.position, transform.rotation);

            Instantiate(explosion, transform.position, transform.rotation);

            Destroy(gameObject);

        }

        // FX and targrot are detached each frame, so they are destroyed with the missile.
        void OnDestroy()
        {
            Destroy(FX);
            Destroy(targrot);
        }

        /// <summary>
        /// Rotates tr_self by the shortest arc that carries its local directionAxis onto the
        /// direction to lookPos. For example, forward along +z with the target along +x gives a
        /// cross product of +y and an angle of 90, which is a quarter turn about +y.
        /// </summary>
        void AxisLookAt(Transform tr_self, Vector3 lookPos, Vector3 directionAxis)
        {
            Quaternion rot = tr_self.rotation;
            Vector3 lookDir = lookPos - tr_self.position;
            Vector3 selfDir = tr_self.rotation * directionAxis;
            Vector3 normal = Vector3.Cross(selfDir, lookDir).normalized;
            float angle = Vector3.Angle(selfDir, lookDir);
            tr_self.rotation = Quaternion.AngleAxis(angle, normal) * rot;
            tr_self.localEulerAngles = new Vector3(tr_self.localEulerAngles.x, tr_self.localEulerAngles.y, tr_self.localEulerAngles.z);
        }



    }
}
