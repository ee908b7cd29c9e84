using UnityEngine;

namespace PrineRen
{
    /// <summary>
    /// The hAt system's levels. Both start full at 100 and fall by their rate per second, staying
    /// within 0 to 100. Food raises them (BeefCan).
    /// </summary>
    public class HungryAndThirsty : MonoBehaviour
    {
        public float levelOfHungry = 100f;
        public float levelOfThirsty = 100f;

        public float hungryRate = 0.05f;
        public float thirstyRate = 0.1f;

        private void Update()
        {
            levelOfHungry = Mathf.Clamp(levelOfHungry - hungryRate * Time.deltaTime, 0f, 100f);
            levelOfThirsty = Mathf.Clamp(levelOfThirsty - thirstyRate * Time.deltaTime, 0f, 100f);
        }
    }
}
