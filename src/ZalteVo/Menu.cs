using BepInEx;
using FistVR;
using HarmonyLib;
using UnityEngine;
using ZalteVo;

/// <summary>
/// Puts the HATmenu section into each wrist menu the game wakes, beside the game's own sections,
/// and keeps one of the menu's own section buttons as the base that HATmenu copies its button from.
/// </summary>
[BepInPlugin("ZalteVo.HATmenu", "HATmenu", "1.0.0")]
[BepInProcess("h3vr.exe")]
public class Menu : BaseUnityPlugin
{
    public static GameObject BaseButton;

    private void Awake()
    {
        Harmony.CreateAndPatchAll(typeof(Menu));
        Logger.LogMessage("Loaded hAt menu");
    }

    [HarmonyPatch(typeof(FVRWristMenu2), "Awake")]
    [HarmonyPostfix]
    public static void AddHATmenu(FVRWristMenu2 __instance)
    {
        BaseButton = __instance.GetComponentInChildren<FVRWristMenuSectionButton>().gameObject;

        GameObject section = new GameObject("HATmenu", typeof(RectTransform));
        section.transform.SetParent(__instance.transform);
        HATmenu hatMenu = section.AddComponent<HATmenu>();
        hatMenu.hAtPrefab = IM.GetSpawnerID("EFT Foods hAtSystem").MainObject.GetGameObject();
        __instance.Sections.Add(hatMenu);
    }
}
