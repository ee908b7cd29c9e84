// The host's part, run on the stand-ins: what the game (the player, the scene settings, the wrist
// menu, the item spawner and the ids it registers), the engine (frames, messages) and BepInEx (the
// plugins on one manager object) would do for the mods, and no more. What it prints is read from
// the scene that the mods' code left, beside the mods' and the stand-ins' own logs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using FistVR;
using PrineRen;
using Sodalite.Api;
using UnityEngine;
using UnityEngine.UI;
using ZalteVo;

// The player (body and head, movement manager) and the scene settings.
var rig = new GameObject("Player");
Transform head = Child(rig, "Head").transform;
head.position = new Vector3(0, 1.7f, 0);
GM.CurrentPlayerBody = rig.AddComponent<FVRPlayerBody>();
GM.CurrentPlayerBody.Head = head;
GM.CurrentMovementManager = rig.AddComponent<FVRMovementManager>();
GM.CurrentMovementManager.Head = head;
GM.CurrentSceneSettings = new GameObject("SceneSettings").AddComponent<FVRSceneSettings>();

// The spawner ids that the wrist buttons ask for, each with a blank item template, but for what
// its prefab carries here: the hAt system its levels, the beef can its parts.
var items = new Dictionary<string, string>
{
    ["EFT Foods hAtSystem"] = "hAtSystem", ["EFT BeefCan"] = "BeefCan", ["EFT MRE"] = "MRE", ["EFT WatterBottle"] = "WaterBottle",
    ["EFT JuiceBox Green"] = "JuiceBox Green", ["EFT JuiceBox Red"] = "JuiceBox Red", ["EFT JuiceBox Yellow"] = "JuiceBox Yellow",
};
foreach (var item in items)
    IM.SpawnerIDs[item.Key] = new ItemSpawnerID { MainObject = new FVRObject { Prefab = Host.Prefab(item.Value) } };
IM.GetSpawnerID("EFT Foods hAtSystem").MainObject.Prefab.AddComponent<HungryAndThirsty>();
GameObject beefCan = IM.GetSpawnerID("EFT BeefCan").MainObject.Prefab;
BeefCan parts = beefCan.AddComponent<BeefCan>();
parts.thisStuff = beefCan;
parts.ringMani = Child(beefCan, "RingHandle");
parts.ring = Child(beefCan, "Ring");
parts.canLid = Child(beefCan, "Lid");
parts.lidRing = Child(parts.canLid, "LidRing");
parts.beef = Child(beefCan, "Beef");
parts.canEat = Child(beefCan, "EatSound").AddComponent<AudioSource>();
parts.canOpen = Child(beefCan, "OpenSound").AddComponent<AudioSource>();

// The wrist menu as the game holds it: a prefab with one section button of its own.
GameObject wristMenu = Host.Prefab("WristMenu");
wristMenu.AddComponent<FVRWristMenu2>();
GameObject sectionButton = Child(wristMenu, "SectionButton", typeof(RectTransform));
Child(sectionButton, "Label", typeof(RectTransform));
sectionButton.AddComponent<BoxCollider>();
sectionButton.AddComponent<FVRWristMenuSectionButton>();
sectionButton.AddComponent<Text>();
Button button = sectionButton.AddComponent<Button>();
sectionButton.AddComponent<FVRPointableButton>().Button = button;

// BepInEx: every [BepInPlugin] class of the mod assembly on one manager object.
Assembly mods = typeof(PelriVia.HATSystemPlugin).Assembly;
Console.WriteLine($"Plugins of {mods.GetName().Name} in {Path.GetDirectoryName(mods.Location)}");
var manager = new GameObject("BepInEx_Manager");
foreach (Type type in mods.GetTypes().Where(t => t.GetCustomAttribute<BepInPlugin>() != null))
{
    Console.WriteLine($"Loading [{type.GetCustomAttribute<BepInPlugin>().Name} {type.GetCustomAttribute<BepInPlugin>().Version}]");
    typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(manager, null);
}

// Wake the wrist menu.
FVRWristMenu2 menu = UnityEngine.Object.Instantiate(wristMenu).GetComponent<FVRWristMenu2>();
Console.WriteLine($"{menu.name}: sections {string.Join(", ", menu.Sections.Select(s => s.name))}");
foreach (WristMenuButton b in WristMenuAPI.Buttons) Console.WriteLine($"Sodalite button \"{b.Text}\"");

// The hAt system on, its items and levels.
List<Transform> before = Clones();
Click("hAt System (Toggle)");
Run(50);
Spawned(before);
Levels();

// One beef can from the item spawner: open it and bring it to the mouth.
before = Clones();
AnvilManager.Run(new ItemSpawnerV2().SpawnItemsToRayPoint(IM.GetSpawnerID("EFT BeefCan"), head.position + new Vector3(0, -0.7f, 0.6f)));
BeefCan can = Resources.FindObjectsOfTypeAll(typeof(BeefCan)).Cast<BeefCan>().Last();
Spawned(before);
can.ring.transform.localEulerAngles = new Vector3(0, 0, 90);
Host.Frame(0.02f);
Console.WriteLine($"Ring at z {can.ring.transform.localEulerAngles.z}: ring handle shown {can.ringMani.activeSelf}, open sound playing {can.canOpen.isPlaying}");
can.canLid.transform.localEulerAngles = new Vector3(80, 0, 0);
Host.Frame(0.02f);
Console.WriteLine($"Lid at x {can.canLid.transform.localEulerAngles.x}: lid ring shown {can.lidRing.activeSelf}");
can.transform.position = head.position + new Vector3(0, -0.2f, 0);
Host.Frame(0.02f);
Console.WriteLine($"Can at {can.transform.position}: eat sound playing {can.canEat.isPlaying}, beef shown {can.beef.activeSelf}, can shown {can.gameObject.activeSelf}");
Run(50);
Levels();

// The hAt system off, then some food.
Click("hAt System (Toggle)");
Host.Frame(0.02f);
Console.WriteLine($"hAtSystem(Clone) in the scene: {(bool)GameObject.Find("hAtSystem(Clone)")}");
before = Clones();
Click("Some food?");
Spawned(before);

// The HATmenu section: open it, click its button twice.
HATmenu section = menu.Sections.OfType<HATmenu>().First();
section.Enable();
Vector2 panel = section.GetComponent<Image>().rectTransform.sizeDelta;
FVRPointableButton hatButton = section.GetComponentInChildren<FVRPointableButton>();
Console.WriteLine($"{section.name} opened: panel {panel.x}x{panel.y}, button \"{hatButton.GetComponent<Text>().text}\" at {hatButton.transform.localPosition}");
for (int i = 0; i < 2; i++)
{
    before = Clones();
    hatButton.Button.onClick.Invoke();
    Spawned(before);
}

// A level loads: the plugins hear of it, and half a second of frames runs.
before = Clones();
manager.SendMessage("OnLevelWasLoaded", 1);
Run(25);
Spawned(before);

static GameObject Child(GameObject parent, string name, params Type[] components)
{
    var child = new GameObject(name, components);
    child.transform.SetParent(parent.transform);
    return child;
}

static void Run(int frames)
{
    for (int i = 0; i < frames; i++) Host.Frame(0.02f);
}

static void Click(string text)
{
    WristMenuButton button = WristMenuAPI.Buttons.First(b => b.Text == text);
    Console.WriteLine($"Click \"{button.Text}\"");
    button.CallOnClick(null);
}

// The copies that the scene holds, active: what the spawners and the mods instantiated.
static List<Transform> Clones() =>
    Resources.FindObjectsOfTypeAll(typeof(Transform)).Cast<Transform>().Where(t => t.name.EndsWith("(Clone)") && t.gameObject.activeInHierarchy).ToList();

static void Spawned(List<Transform> before)
{
    List<Transform> spawned = Clones().Except(before).ToList();
    Console.WriteLine($"Spawned {spawned.Count}:");
    foreach (Transform t in spawned) Console.WriteLine($"  {t.name} at {t.position}, parent {(t.parent == null ? "none" : t.parent.name)}");
}

static void Levels()
{
    HungryAndThirsty hAt = UnityEngine.Object.FindObjectOfType<HungryAndThirsty>();
    Console.WriteLine($"{hAt.name}: hunger {hAt.levelOfHungry:F3}, thirst {hAt.levelOfThirsty:F3}");
}
