using UnityEngine;

namespace PrineRen
{
    /// <summary>
    /// While enabled, turns its transform about its own y axis by speed degrees per second. The
    /// radar's sweep.
    /// </summary>
    public class RotateOverTime : MonoBehaviour
    {
        public float speed = 90f;

        private void Update()
        {
            transform.Rotate(0f, speed * Time.deltaTime, 0f);
        }
    }
}
