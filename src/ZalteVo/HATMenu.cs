/*
 * Wrist-menu section with one button that spawns the hAt system prefab once. Enable builds the UI
 * on first use and then shows page 0. InitButton clones the shared menu button, sizes it, wires
 * its click to a handler, and files it under each listed page with a position. SetPage uses that
 * pages map to hide the previous page's buttons, then shows and places the new page's buttons.
 */
using FistVR;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZalteVo
{
    public class HATmenu : FVRWristMenuSection
    {
        public GameObject hAtPrefab;

        /// <summary>
        /// Per menu instance: once this is true, further presses only play the error sound.
        /// </summary>
        public bool isHATspawned = false;
        public static bool init;
        /// <summary>
        /// A value of -1 means no page is shown yet, so the first SetPage call has nothing to hide.
        /// </summary>
        private int currentPage = -1;
        private Dictionary<int, List<KeyValuePair<FVRPointableButton, Vector3>>> pages;
        public static Text eatText;     

        public override void Enable()
        {
            InitButtons();
            SetPage(0);
        }
        private void InitButtons()
        {
            // pages doubles as the built flag: later Enable calls skip the rebuild and only reset
            // to page 0.
            if (pages != null)
            {
                return;
            }
            pages = new Dictionary<int, List<KeyValuePair<FVRPointableButton, Vector3>>>();
            // Dark background panel, 500 by 350, added to this section's own object.
            Image image = this.gameObject.AddComponent<Image>();
            image.rectTransform.sizeDelta = new Vector2(500f, 350f);
            image.color = new Color(0.1f, 0.1f, 0.1f, 1f);

            #region Buttons
            // One button on page 0 at (0, 150, 0). Its label embeds the flag's value at build
            // time, for example "hAt System: False".
            InitButton(new List<int>()
            {
                0
            }, new List<Vector3>()
            {
                    new Vector3(0, 150, 0),
            }, new Vector2(1200f, 150f), new Vector2(340f, 45f), OnEatButtonClicked, "hAt System: " + isHATspawned, out eatText);

            #endregion
        }
        private void InitButton(List<int> pageIndices, List<Vector3> positions, Vector2 sizeDelta, Vector2 boxSize, ButtonClick clickMethod, string defaultText, out Text textOut)
        {
            GameObject buttonObject = Object.Instantiate(global::Menu.BaseButton, base.transform);
            RectTransform rectTransform = buttonObject.GetComponent<RectTransform>();
            rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            rectTransform.sizeDelta = sizeDelta;
            // The first child is resized to match the button.
            rectTransform.GetChild(0).GetComponent<RectTransform>().sizeDelta = sizeDelta;
            BoxCollider boxCollider = buttonObject.GetComponent<BoxCollider>();
            // Only the collider's x and y change; its depth is kept.
            boxCollider.size = new Vector3(boxSize.x, boxSize.y, boxCollider.size.z);
            // Initial placement uses positions[0]. SetPage later moves the button to the stored
            // position for whichever page is shown.
            buttonObject.transform.localPosition = positions[0];
            buttonObject.transform.localRotation = Quaternion.identity;
            // Strips the FVRWristMenuSectionButton component from the clone; clicks reach the
            // handler through the listener added below.
            Object.Destroy(buttonObject.GetComponent<FVRWristMenuSectionButton>());
            buttonObject.GetComponent<Text>().text = defaultText;
            FVRPointableButton pointableButton = buttonObject.GetComponent<FVRPointableButton>();

            Text buttonText = buttonObject.GetComponent<Text>();
            textOut = buttonText;
            // The lambda captures buttonText, so the handler receives this button's own label.
            pointableButton.Button.onClick.AddListener(() =>
            {
                clickMethod.Invoke(buttonText);
            });
            // positions[i] pairs with pageIndices[i], so positions needs at least as many entries
            // as pageIndices. A button listed on several pages gets one position per page.
            for (int i = 0; i < pageIndices.Count; i++)
            {
                List<KeyValuePair<FVRPointableButton, Vector3>> pageButtons;
                if (pages.TryGetValue(pageIndices[i], out pageButtons))
                {
                    pageButtons.Add(new KeyValuePair<FVRPointableButton, Vector3>(pointableButton, positions[i]));
                }
                else
                {
                    pages.Add(pageIndices[i], new List<KeyValuePair<FVRPointableButton, Vector3>>
                    {
                        new KeyValuePair<FVRPointableButton, Vector3>(pointableButton, positions[i])
                    });
                }
            }
        }
        private void OnColorClicked(Text textRef)
        {
        }
        private void SpawnHATSystem()
        {
            // The first press beeps and spawns; later presses play the error sound and spawn
            // nothing.
            if (!isHATspawned)
            {
                SM.PlayGlobalUISound(SM.GlobalUISound.Beep, base.transform.position);
                Object.Instantiate(hAtPrefab);
                isHATspawned = true;
            }
            else
            {
                SM.PlayGlobalUISound(SM.GlobalUISound.Error, base.transform.position);
            }
        }

        private void OnEatButtonClicked(Text textRef)
        {
            SpawnHATSystem();
        }

        private void SetPage(int index)
        {
            List<KeyValuePair<FVRPointableButton, Vector3>> currentPageButtons;
            // Hiding the old page first means a button that appears on both pages ends up active
            // again below.
            if (this.currentPage != -1 && this.pages.TryGetValue(this.currentPage, out currentPageButtons))
            {
                for (int i = 0; i < currentPageButtons.Count; i++)
                {
                    currentPageButtons[i].Key.gameObject.SetActive(false);
                }
            }
            List<KeyValuePair<FVRPointableButton, Vector3>> newPageButtons;
            // An index with no buttons hides the old page and shows nothing, but it is still
            // recorded as current.
            if (this.pages.TryGetValue(index, out newPageButtons))
            {
                for (int j = 0; j < newPageButtons.Count; j++)
                {
                    newPageButtons[j].Key.gameObject.SetActive(true);
                    newPageButtons[j].Key.GetComponent<RectTransform>().localPosition = newPageButtons[j].Value;
                }
            }
            this.currentPage = index;
        }
        private delegate void ButtonClick(Text text);
    }
}
