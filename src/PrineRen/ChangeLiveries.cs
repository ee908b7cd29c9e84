/*
 * Swaps both renderers among four materials according to the bead's local x position, checked
 * every frame; Start sets only rend.
 */
using UnityEngine;
namespace PrineRen
{
    public class ChangeLiveries : MonoBehaviour
    {
        public Material m1;
        public Material m2;
        public Material m3;
        public Material m4;
        public MeshRenderer rend;
        public MeshRenderer rend2;
        public GameObject bead;

        private void Start()
        {
            rend.material = m1;
        }

        private void Update()
        {
            // Bands: below 0.5 gives m1, 0.5–1.5 gives m2, 1.5–2.5 gives m3 and 2.5–3.5 gives m4,
            // so x = 1.2 gives m2. Exactly 0.5, 1.5 or 2.5, and 3.5 or above, match no branch and
            // keep the previous materials.
            if (bead.transform.localPosition.x < 0.5f)
            {
                rend.material = m1;
                rend2.material = m1;
            }
            else if (bead.transform.localPosition.x > 0.5f && bead.transform.localPosition.x < 1.5f)
            {
                rend.material = m2;
                rend2.material = m2;
            }
            else if (bead.transform.localPosition.x > 1.5f && bead.transform.localPosition.x < 2.5f)
            {
                rend.material = m3;
                rend2.material = m3;
            }
            else if (bead.transform.localPosition.x > 2.5f && bead.transform.localPosition.x < 3.5f)
            {
                rend.material = m4;
                rend2.material = m4;
            }
        }
    }
}
