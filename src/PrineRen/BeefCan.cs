/*
 * Drives a food can's opening and eating. Turning the ring past 85 degrees opens it once with a
 * sound, and tilting the lid past 70 hides the lid ring. With the lid past 45 degrees, bringing
 * the can near the mouth adds its refill to the shared hunger level once and hides the can.
 */
using FistVR;
using UnityEngine;

namespace PrineRen
{
    public class BeefCan : MonoBehaviour
    {
        public GameObject thisStuff;
        public GameObject ringMani;
        public GameObject ring;
        public GameObject lidRing;
        public GameObject canLid;
        public GameObject beef;
        public AudioSource canEat;
        public AudioSource canOpen;
        public HungryAndThirsty hAt;

        public float dry = 0f;
        public float refill = 100f;
        public bool isEated = false;
        public bool isCanOpened = false;

        private void Start()
        {
            // Looked up once. If no HungryAndThirsty exists, eating still plays the sound and
            // hides the can but changes no levels.
            hAt = FindObjectOfType<HungryAndThirsty>();
        }
        private void Update()
        {
            if (ring.transform.localEulerAngles.z >= 85f)
            {
                ringMani.SetActive(false);
                if (!isCanOpened)
                {
                    canOpen.Play();
                    isCanOpened = true;
                }
            }
            if (canLid.transform.localEulerAngles.x >= 70f)
            {
                lidRing.SetActive(false);
            }
            if (canLid.transform.localEulerAngles.x > 45f)
            {
                // The mouth point is 0.2 units below the head along the head's own up axis. The
                // can counts as eaten within 0.2 units of it, whether or not isCanOpened is set.
                Vector3 destination = GM.CurrentPlayerBody.Head.transform.position + GM.CurrentPlayerBody.Head.transform.up * -0.2f;
                float dist = Vector3.Distance(transform.position, destination);
                if (dist <= 0.2f)
                {
                    if (!isEated)
                    {
                        canEat.Play();
                        if (hAt != null)
                        {
                            // Hunger rises by refill (100 by default) and thirst falls by dry (0
                            // by default), once per can.
                            hAt.levelOfHungry += refill;
                            hAt.levelOfThirsty -= dry;
                        }
                        isEated = true;
                    }
                    if (isEated)
                    {
                        beef.SetActive(false);
                        thisStuff.SetActive(false);
                    }
                }
            }
        }
    }
}
