/*
 * Each frame, keeps enable active exactly when disable is inactive in the hierarchy, which also
 * counts disable's inactive parents.
 */
using UnityEngine;

namespace PrineRen
{
    public class enableanddisable : MonoBehaviour
    {
        public GameObject enable;
        public GameObject disable;

        private void Start()
        {
        }

        private void Update()
        {
            if (disable.activeInHierarchy)
            {
                enable.SetActive(false);
            }
            else
            {
                enable.SetActive(true);
            }
        }
    }
}
