/*
 * BepInEx plugin that loads a food-and-drink asset bundle once in Awake. Half a second after each
 * level load, it spawns the bundle's system object plus one random food and one random drink at
 * the player's head. Instantiate reads the fields that Awake fills, so Awake has to load the
 * bundle first.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using BepInEx;
using BepInEx.Logging;
using FistVR;

namespace PelriVia
{
    [BepInPlugin("com.example.hatsystem", "EFT Food hAt System", "1.0.0")]
    [BepInProcess("h3vr.exe")]
    public class HATSystemPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Folder that holds the plugin assembly; the bundle file named hAtSystem is looked up
        /// beside it.
        /// </summary>
        private static readonly string BasePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        private Transform headposFood;
         private Transform headposDrink;
        private GameObject hAtSystem;
        private GameObject[] prefabsFood;
        private GameObject[] prefabsDrink;

        internal static ManualLogSource Logger;

        public void Instantiate()
        {
            UnityEngine.Object.Instantiate(hAtSystem);
            Debug.Log("hAt System Spawned!");

            headposFood = GM.CurrentPlayerBody.Head.transform;
            headposDrink = GM.CurrentPlayerBody.Head.transform;

            // The int overload of Random.Range excludes its upper bound, so it returns 0 or 1 for
            // the two foods and 0 to 3 for the four drinks. Parenting to the head places the copy
            // at the head's pose.
            var newFood = UnityEngine.Object.Instantiate(prefabsFood[UnityEngine.Random.Range(0, prefabsFood.Length)], headposFood);
            var newDrink = UnityEngine.Object.Instantiate(prefabsDrink[UnityEngine.Random.Range(0, prefabsDrink.Length)], headposDrink);

            // Detaching keeps the world pose but stops the item from following the head
            // afterwards.
            newFood.transform.parent = null;
            newDrink.transform.parent = null;

            Debug.Log("Random Food and Drink Spawned!");
        }

        public void OnLevelWasLoaded(int level)
        {
            // Delays the spawn by 0.5 seconds after Unity reports a loaded level.
            // GM.CurrentPlayerBody is read only when the delayed call runs.
            Invoke("Instantiate", 0.5f);
        }

        #region Init
        public void Awake()
        {
            Logger = base.Logger;
            LoadAssets();
            var bundle = AssetBundle.LoadFromFile(Path.Combine(BasePath, "hAtSystem"));
            // If the bundle fails to load, the method returns here and hAtSystem and both prefab
            // arrays stay null.
            if (bundle == null)
            {
                Debug.Log("Failed to load AssetBundle!");
                return;
            }
            // get the hAtSystem
            hAtSystem = bundle.LoadAsset<GameObject>("Null");
            // get the Food and Drink
            prefabsFood = new GameObject[2];
            prefabsDrink = new GameObject[4];

            prefabsFood[0] = bundle.LoadAsset<GameObject>("BeefCan");
            prefabsFood[1] = bundle.LoadAsset<GameObject>("MRE");

            prefabsDrink[0] = bundle.LoadAsset<GameObject>("WaterBottle");
            prefabsDrink[1] = bundle.LoadAsset<GameObject>("JuiceBox Green");
            prefabsDrink[2] = bundle.LoadAsset<GameObject>("JuiceBox Red");
            prefabsDrink[3] = bundle.LoadAsset<GameObject>("JuiceBox Yellow");
            // Unload(false) releases the bundle file but keeps the assets already loaded, so the
            // stored prefabs stay usable.
            bundle.Unload(false);
        }
        private void LoadAssets()
        {
        }
        #endregion
    }
}
