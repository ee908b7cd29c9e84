/*
 * Shows objectToEnable only while mainObj sits in a quickbelt slot, checked every frame.
 */
using FistVR;
using UnityEngine;

namespace PrineRen
{
    public class EnableWhenSloted : MonoBehaviour
    {
        private void Start()
        {
        }

        private void Update()
        {
            if (mainObj.m_quickbeltSlot != null)
            {
                if (mainObj.m_quickbeltSlot.IsPlayer)
                {
                    // In a player slot the object copies MT's world pose. In any other slot it
                    // snaps to its parent's origin with zero rotation.
                    objectToEnable.transform.position = MT.position;
                    objectToEnable.transform.eulerAngles = MT.eulerAngles;
                }
                else if (!mainObj.m_quickbeltSlot.IsPlayer)
                {
                    objectToEnable.transform.localPosition = new Vector3(0f, 0f, 0f);
                    objectToEnable.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                }
                objectToEnable.SetActive(true);
            }
            else if (mainObj.m_quickbeltSlot == null)
            {
                objectToEnable.SetActive(false);
            }
        }
        public FVRPhysicalObject mainObj;
        public GameObject objectToEnable;
        public Transform MT;
    }
}
