/*
 * Attachment version of the slot swap. Each frame, movingGEO shows only while the attachment
 * itself is in a player quickbelt slot; otherwise staticGEO shows.
 */
using FistVR;
using UnityEngine;
namespace PrineRen
{
    public class FollowHeadOnSlotedAttach : MonoBehaviour
    {
        public FVRFireArmAttachment mainObj;
        public GameObject staticGEO;
        public GameObject movingGEO;
        private void Start()
        {
        }

        private void Update()
        {
            if (mainObj.m_quickbeltSlot != null)
            {
                // Only the attachment's own slot is checked; a mount it sits on is not considered.
                if (mainObj.QuickbeltSlot.IsPlayer)
                {
                    staticGEO.SetActive(false);
                    movingGEO.SetActive(true);
                }
                else
                {
                    staticGEO.SetActive(true);
                    movingGEO.SetActive(false);
                }

            }
            else if (mainObj.m_quickbeltSlot == null)
            {
                staticGEO.SetActive(true);
                movingGEO.SetActive(false);
            }
        }
    }
}
