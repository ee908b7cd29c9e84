/*
 * Two BepInEx plugins for h3vr each use Harmony to add a postfix to the wrist menu's Awake, and
 * that postfix registers a button through Sodalite's WristMenuAPI. A check on the button text
 * keeps each button from being added twice. The first button toggles: it destroys an existing
 * hAtSystem(Clone) object, or else spawns that item plus one random food and one random drink at
 * the player's head. The second button only spawns the random food and drink. Each plugin sets a
 * static logger in Awake, and its static patch and click handler depend on it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using HarmonyLib;
using BepInEx;
using FistVR;
using BepInEx.Configuration;
using Sodalite.Api;
using Sodalite;

namespace PelriVia
{
    [BepInPlugin("PelriVia.WristHAT", "WristHAT", "1.0.0")]
    [BepInDependency("nrgill28.Sodalite", "1.4.1")]
    [BepInProcess("h3vr.exe")]
    public class WristHAT : BaseUnityPlugin
    {
        /// <summary>
        /// Set in Awake before patching, so the static postfix and click handler can log; it stays
        /// null until the plugin wakes.
        /// </summary>
        internal static BepInEx.Logging.ManualLogSource Logger { get; private set; }
        
        
        private void Awake()
        {
            Logger = base.Logger;
            Logger.LogMessage("New harmony");

            Logger.LogMessage("Setted the fields");

            // Reads the Harmony attributes on this class, so AddHATButton runs after every
            // FVRWristMenu2.Awake from now on.
            Harmony.CreateAndPatchAll(typeof(WristHAT));

            Logger.LogMessage("Loaded hAt System");
        }
        
        
        [HarmonyPatch(typeof(FVRWristMenu2), "Awake")]
        [HarmonyPostfix]
        public static void AddHATButton(FVRWristMenu2 __instance)
        {        
            if (__instance == null)
            {
                Logger.LogMessage("No FVRWristMenu2");
            }

            // WristMenuAPI.Buttons outlives any single menu instance, so matching on text keeps
            // one entry even if Awake runs more than once.
            bool buttonExists = false;
            string buttonText = "hAt System (Toggle)";
            foreach (WristMenuButton button in WristMenuAPI.Buttons)
            {
                Logger.LogMessage("CC " + button.Text);
                if (button.Text == buttonText)
                {
                    buttonExists = true; 
                    break;
                }
            }
            if (buttonExists == false) 
            { 
                // The handler is passed as a method group; Sodalite calls it with the sender and
                // click arguments.
                WristMenuAPI.Buttons.Add(new WristMenuButton(buttonText, SpawnHAT));
            }
        }
        private static void SpawnHAT(object sender, ButtonClickEventArgs args)
        {
            // Unity adds "(Clone)" to the names of instantiated copies, so this looks for an hAt
            // System spawned earlier; GameObject.Find only sees active objects.
            var existinghAt = GameObject.Find("hAtSystem(Clone)");
            if (existinghAt)
            {
                Logger.LogMessage("hAt System Found!");
                Destroy(existinghAt);
            }
            else
            {
                // The head position is the origin used for all three spawns below.
                FVRPlayerBody player = UnityEngine.Object.FindObjectOfType<FVRPlayerBody>();
                ItemSpawnerV2 spawner = new ItemSpawnerV2();

                ItemSpawnerID id = IM.GetSpawnerID("EFT Foods hAtSystem");
                ItemSpawnerID[] foodids = new ItemSpawnerID[2];
                foodids[0] = IM.GetSpawnerID("EFT BeefCan");
                foodids[1] = IM.GetSpawnerID("EFT MRE");
                ItemSpawnerID[] drinkids = new ItemSpawnerID[4];
                drinkids[0] = IM.GetSpawnerID("EFT WatterBottle");
                drinkids[1] = IM.GetSpawnerID("EFT JuiceBox Green");
                drinkids[2] = IM.GetSpawnerID("EFT JuiceBox Red");
                drinkids[3] = IM.GetSpawnerID("EFT JuiceBox Yellow");
                AnvilManager.Run(spawner.SpawnItemsToRayPoint(id, player.Head.transform.position));
                // The int overload of Random.Range excludes its upper bound, so the food index is
                // 0 or 1 here and the drink index runs from 0 to 3.
                AnvilManager.Run(spawner.SpawnItemsToRayPoint(foodids[UnityEngine.Random.Range(0, foodids.Length)], player.Head.transform.position));
                AnvilManager.Run(spawner.SpawnItemsToRayPoint(drinkids[UnityEngine.Random.Range(0, drinkids.Length)], player.Head.transform.position));
                UnityEngine.Object.Destroy(spawner);
            }
        }


    }
    /// <summary>
    /// Registers under its own plugin ID and button text, so it sits in the same menu list as the
    /// hAt button.
    /// </summary>
    [BepInPlugin("PelriVia.WristSF", "WristSF", "1.0.0")]
    [BepInDependency("nrgill28.Sodalite", "1.4.1")]
    [BepInProcess("h3vr.exe")]
    public class WristSF : BaseUnityPlugin
    {
        internal static BepInEx.Logging.ManualLogSource Logger { get; private set; }


        private void Awake()
        {
            Logger = base.Logger;
            Logger.LogMessage("New harmony");

            Logger.LogMessage("Setted the fields");

            // Patches only this class's attribute, so both postfixes run separately on the same
            // menu Awake.
            Harmony.CreateAndPatchAll(typeof(WristSF));

            Logger.LogMessage("Loaded sf System");
        }


        [HarmonyPatch(typeof(FVRWristMenu2), "Awake")]
        [HarmonyPostfix]
        public static void AddSFButton(FVRWristMenu2 __instance)
        {
            if (__instance == null)
            {
                Logger.LogMessage("No FVRWristMenu2");
            }

            bool buttonExists = false;
            string buttonText = "Some food?";
            foreach (WristMenuButton button in WristMenuAPI.Buttons)
            {
                Logger.LogMessage("CC " + button.Text);
                if (button.Text == buttonText)
                {
                    buttonExists = true;
                    break;
                }
            }
            if (buttonExists == false)
            {
                WristMenuAPI.Buttons.Add(new WristMenuButton(buttonText, SpawnSF));
            }
        }
        /// <summary>
        /// Unlike SpawnHAT, this keeps no toggle state, so each click spawns another food and drink
        /// pair.
        /// </summary>
        private static void SpawnSF(object sender, ButtonClickEventArgs args)
        {
                FVRPlayerBody player = UnityEngine.Object.FindObjectOfType<FVRPlayerBody>();
                ItemSpawnerV2 spawner = new ItemSpawnerV2();

                ItemSpawnerID[] foodids = new ItemSpawnerID[2];
                foodids[0] = IM.GetSpawnerID("EFT BeefCan");
                foodids[1] = IM.GetSpawnerID("EFT MRE");
                ItemSpawnerID[] drinkids = new ItemSpawnerID[4];
                drinkids[0] = IM.GetSpawnerID("EFT WatterBottle");
                drinkids[1] = IM.GetSpawnerID("EFT JuiceBox Green");
                drinkids[2] = IM.GetSpawnerID("EFT JuiceBox Red");
                drinkids[3] = IM.GetSpawnerID("EFT JuiceBox Yellow");
                AnvilManager.Run(spawner.SpawnItemsToRayPoint(foodids[UnityEngine.Random.Range(0, foodids.Length)], player.Head.transform.position));
                AnvilManager.Run(spawner.SpawnItemsToRayPoint(drinkids[UnityEngine.Random.Range(0, drinkids.Length)], player.Head.transform.position));
                UnityEngine.Object.Destroy(spawner);
                Logger.LogMessage("You are welcome.");

        }


    }
}
