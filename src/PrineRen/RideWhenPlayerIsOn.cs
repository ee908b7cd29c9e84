/*
 * Carries the player with a moving object. Each frame followhead is moved to the player's head,
 * and while it stays inside this trigger the movement rig is parented to parent. On trigger exit,
 * disable or destroy, the rig is unparented and its pitch and roll are cleared so it stands
 * upright.
 */
using BepInEx;
using FistVR;
using UnityEngine;

namespace PrineRen
{
    public class RideWhenPlayerIsOn : MonoBehaviour
    {
        public Transform parent;

        public GameObject followhead;


        void Start()
        {

        }


        void OnTriggerStay(Collider other)
        {

            if (other.gameObject == followhead)
            {

                GM.CurrentMovementManager.gameObject.transform.SetParent(parent);

            }

        }
        void OnTriggerExit(Collider other)
        {

            if (other.gameObject == followhead)
            {

                GM.CurrentMovementManager.gameObject.transform.SetParent(null);
                GM.CurrentMovementManager.gameObject.transform.eulerAngles = new Vector3(0, GM.CurrentMovementManager.gameObject.transform.eulerAngles.y, 0);
            }

        }

        void Update()
        {
            followhead.transform.position = GM.CurrentMovementManager.Head.transform.position;
        }


        void OnDisable()
        {

            // This guard avoids detaching the rig when something else has since become its parent.
            if (GM.CurrentMovementManager.gameObject.transform.parent == parent)
            {
                GM.CurrentMovementManager.gameObject.transform.SetParent(null);
                GM.CurrentMovementManager.gameObject.transform.eulerAngles = new Vector3(0, GM.CurrentMovementManager.gameObject.transform.eulerAngles.y, 0);
            }
        }

        void OnDestroy()
        {
            if (GM.CurrentMovementManager.gameObject.transform.parent == parent)
            {
                GM.CurrentMovementManager.gameObject.transform.SetParent(null);
                GM.CurrentMovementManager.gameObject.transform.eulerAngles = new Vector3(0, GM.CurrentMovementManager.gameObject.transform.eulerAngles.y, 0);
            }
            Destroy(followhead);
        }

    }
}
