using FistVR;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZalteVo
{
    public class HATmenu : FVRWristMenuSection
    {
        public GameObject hAtPrefab;

        public bool isHATspawned = false;
        public static bool init;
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
            if (pages != null)
            {
                return;
            }
            pages = new Dictionary<int, List<KeyValuePair<FVRPointableButton, Vector3>>>();
            Image image = this.gameObject.AddComponent<Image>();
            image.rectTransform.sizeDelta = new Vector2(500f, 350f);
            image.color = new Color(0.1f, 0.1f, 0.1f, 1f);

            #region Buttons
            InitButton(new List<int>()
            {
                0
            }, new List<Vector3>()
            {
                    new Vector3(0, 150, 0),
            }, new Vector2(1200f, 150f), new Vector2(340f, 45f), new ButtonClick(this.OnEatButtonClicked), "hAt System: " + isHATspawned, out eatText);

            #endregion
        }
        private void InitButton(List<int> pageIndices, List<Vector3> positions, Vector2 sizeDelta, Vector2 boxSize, ButtonClick clickMethod, string defaultText, out Text textOut)
        {
            GameObject gameObject = Object.Instantiate<GameObject>(global::Menu.BaseButton, base.transform);
            RectTransform component = gameObject.GetComponent<RectTransform>();
            component.anchorMax = new Vector2(0.5f, 0.5f);
            component.anchorMin = new Vector2(0.5f, 0.5f);
            component.sizeDelta = sizeDelta;
            component.GetChild(0).GetComponent<RectTransform>().sizeDelta = sizeDelta;
            BoxCollider component2 = gameObject.GetComponent<BoxCollider>();
            component2.size = new Vector3(boxSize.x, boxSize.y, component2.size.z);
            gameObject.transform.localPosition = positions[0];
            gameObject.transform.localRotation = Quaternion.identity;
            Object.Destroy(gameObject.GetComponent<FVRWristMenuSectionButton>());
            gameObject.GetComponent<Text>().text = defaultText;
            FVRPointableButton component3 = gameObject.GetComponent<FVRPointableButton>();

            Text buttonText = gameObject.GetComponent<Text>();
            textOut = buttonText;
            component3.Button.onClick.AddListener(() =>
            {
                clickMethod.Invoke(buttonText);
            });
            for (int i = 0; i < pageIndices.Count; i++)
            {
                List<KeyValuePair<FVRPointableButton, Vector3>> list;
                if (pages.TryGetValue(pageIndices[i], out list))
                {
                    list.Add(new KeyValuePair<FVRPointableButton, Vector3>(component3, positions[i]));
                }
                else
                {
                    pages.Add(pageIndices[i], new List<KeyValuePair<FVRPointableButton, Vector3>>
                    {
                        new KeyValuePair<FVRPointableButton, Vector3>(component3, positions[i])
                    });
                }
            }
        }
        private void OnColorClicked(Text textRef)
        {
        }
        private void SpawnHATSystem()
        {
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
            List<KeyValuePair<FVRPointableButton, Vector3>> list;
            if (this.currentPage != -1 && this.pages.TryGetValue(this.currentPage, out list))
            {
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].Key.gameObject.SetActive(false);
                }
            }
            List<KeyValuePair<FVRPointableButton, Vector3>> list2;
            if (this.pages.TryGetValue(index, out list2))
            {
                for (int j = 0; j < list2.Count; j++)
                {
                    list2[j].Key.gameObject.SetActive(true);
                    list2[j].Key.GetComponent<RectTransform>().localPosition = list2[j].Value;
                }
            }
            this.currentPage = index;
        }
        private delegate void ButtonClick(Text text);
    }
}
