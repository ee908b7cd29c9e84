/*
 * Wakes each BepInEx plugin by adding it to an object named BepInEx_Manager, then checks what it
 * spawns, logs and adds to the wrist menu. WristMenu registers spawner IDs for the system, foods
 * and drinks, and builds a menu prefab with one section button; copies of it in the scene let the
 * plugins hook in. Clones finds spawned objects by their clone names.
 */
using System.IO;
using System.Linq;
using FistVR;
using PelriVia;
using Sodalite.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZalteVo;

// The plugins, woken as BepInEx does, and the wrist menu.
public class PluginTests
{
    /// <summary>
    /// A food or drink is any one of these clone names, so a single spawn of any kind satisfies
    /// Assert.Single(Clones(Foods)).
    /// </summary>
    static readonly string[] Foods = { "BeefCan(Clone)", "MRE(Clone)" };
    static readonly string[] Drinks = { "WaterBottle(Clone)", "JuiceBox Green(Clone)", "JuiceBox Red(Clone)", "JuiceBox Yellow(Clone)" };

    /// <summary>
    /// Concatenates the matches of every given name, so counts cover all the names together.
    /// </summary>
    static GameObject[] Clones(params string[] names) => names.SelectMany(Scene.Named).ToArray();

    static GameObject Wake<T>() where T : BepInEx.BaseUnityPlugin
    {
        GameObject manager = new GameObject("BepInEx_Manager");
        manager.AddComponent<T>();
        return manager;
    }

    // The game's items and its wrist menu: a section button with its label, collider and button.
    static GameObject WristMenu()
    {
        // Cleared first so entries from an earlier test do not carry over; each ID at index i maps
        // to the prefab named items[i].
        IM.SpawnerIDs.Clear();
        string[] items = { "hAtSystem", "BeefCan", "MRE", "WaterBottle", "JuiceBox Green", "JuiceBox Red", "JuiceBox Yellow" };
        string[] ids = { "EFT Foods hAtSystem", "EFT BeefCan", "EFT MRE", "EFT WatterBottle", "EFT JuiceBox Green", "EFT JuiceBox Red", "EFT JuiceBox Yellow" };
        for (int i = 0; i < ids.Length; i++)
            IM.SpawnerIDs[ids[i]] = new ItemSpawnerID { MainObject = new FVRObject { Prefab = Host.Prefab(items[i]) } };
        WristMenuAPI.Buttons.Clear();
        GameObject menu = Host.Prefab("WristMenu");
        menu.AddComponent<FVRWristMenu2>();
        GameObject button = new GameObject("SectionButton", typeof(RectTransform));
        button.transform.SetParent(menu.transform);
        new GameObject("Label", typeof(RectTransform)).transform.SetParent(button.transform);
        button.AddComponent<BoxCollider>();
        button.AddComponent<FVRWristMenuSectionButton>();
        button.AddComponent<Text>();
        button.AddComponent<FVRPointableButton>().Button = button.AddComponent<Button>();
        return menu;
    }

    [Fact]
    public void LevelLoadSpawnsTheSystemFoodAndDrinkAtTheHead()
    {
        Scene.Load();
        GameObject manager = Wake<HATSystemPlugin>();
        Scene.Head.position = new Vector3(1f, 1.6f, 2f);
        manager.SendMessage("OnLevelWasLoaded", 1);
        // 0.48 s is 24 frames and nothing has spawned yet; one more frame, 0.5 s after the load,
        // brings the spawn.
        Scene.Run(0.48f);
        Assert.Empty(Clones("Null(Clone)"));
        Scene.Run(0.02f);
        // One system object, named Null(Clone) here, plus exactly one food and one drink. The food
        // and drink sit at the moved head, and none of the three has a parent.
        GameObject[] spawned = { Assert.Single(Clones("Null(Clone)")), Assert.Single(Clones(Foods)), Assert.Single(Clones(Drinks)) };
        Assert.All(spawned.Skip(1), g => Assert.Equal(Scene.Head.position, g.transform.position));
        Assert.All(spawned, g => Assert.Null(g.transform.parent));
        Assert.Equal(1, Scene.Count("hAt System Spawned!"));
        Assert.Equal(1, Scene.Count("Random Food and Drink Spawned!"));
    }

    [Fact]
    public void MissingBundleIsLogged()
    {
        Scene.Load();
        string bundle = Path.Combine(Path.GetDirectoryName(typeof(HATSystemPlugin).Assembly.Location), "hAtSystem");
        // The bundle beside the plugin assembly is moved away only while the plugin wakes. The
        // finally block restores it even if waking throws, so later tests still find it.
        File.Move(bundle, bundle + ".away");
        try
        {
            Wake<HATSystemPlugin>();
        }
        finally
        {
            File.Move(bundle + ".away", bundle);
        }
        Assert.Equal(1, Scene.Count("Failed to load AssetBundle!"));
    }

    [Fact]
    public void HatToggleSpawnsTheSystemThenRemovesIt()
    {
        Scene.Load();
        GameObject menu = WristMenu();
        Wake<WristHAT>();
        // Three menu copies still yield only one toggle button.
        for (int i = 0; i < 3; i++) Object.Instantiate(menu);
        WristMenuButton toggle = Assert.Single(WristMenuAPI.Buttons, b => b.Text == "hAt System (Toggle)");
        Scene.Head.position = new Vector3(0.5f, 1.5f, -1f);

        toggle.CallOnClick(null);
        Host.Frame(0.02f);
        GameObject[] spawned = { Assert.Single(Clones("hAtSystem(Clone)")), Assert.Single(Clones(Foods)), Assert.Single(Clones(Drinks)) };
        Assert.All(spawned, g => Assert.Equal(Scene.Head.position, g.transform.position));

        // The second click removes the system but leaves the food spawned with it.
        toggle.CallOnClick(null);
        Host.Frame(0.02f);
        Assert.Empty(Clones("hAtSystem(Clone)"));
        Assert.Single(Clones(Foods));
    }

    [Fact]
    public void SomeFoodSpawnsOneFoodAndOneDrink()
    {
        Scene.Load();
        GameObject menu = WristMenu();
        Wake<WristSF>();
        // Two menu copies give one Some food? button, which spawns a food and a drink but no
        // system and logs its message once.
        Object.Instantiate(menu);
        Object.Instantiate(menu);
        Assert.Single(WristMenuAPI.Buttons, b => b.Text == "Some food?").CallOnClick(null);
        Host.Frame(0.02f);
        Assert.Equal(Scene.Head.position, Assert.Single(Clones(Foods)).transform.position);
        Assert.Equal(Scene.Head.position, Assert.Single(Clones(Drinks)).transform.position);
        Assert.Empty(Clones("hAtSystem(Clone)"));
        Assert.Equal(1, Scene.Count("You are welcome."));
    }

    [Fact]
    public void HatMenuSectionSpawnsTheSystemOnce()
    {
        Scene.Load();
        GameObject prefab = WristMenu();
        Wake<Menu>();
        HATmenu section = Assert.IsType<HATmenu>(Assert.Single(Scene.Play<FVRWristMenu2>(prefab).Sections));
        // Enabling twice still leaves a single button child.
        section.Enable();
        section.Enable();
        Host.Frame(0.02f);
        Assert.Equal(new Vector2(500f, 350f), section.GetComponent<Image>().rectTransform.sizeDelta);
        Transform button = section.transform.GetChild(Assert.Single(Enumerable.Range(0, section.transform.childCount)));
        Assert.Equal("hAt System: False", button.GetComponent<Text>().text);
        Assert.Equal(new Vector3(0, 150, 0), button.localPosition);
        // The button arrives without its section button component.
        Assert.Null(button.GetComponent<FVRWristMenuSectionButton>());

        // The first click spawns the system with a beep; the second spawns nothing more and plays
        // the error sound.
        button.GetComponent<FVRPointableButton>().Button.onClick.Invoke();
        Assert.Single(Clones("hAtSystem(Clone)"));
        Assert.Equal((1, 0), (Scene.Count("UI sound Beep"), Scene.Count("UI sound Error")));
        button.GetComponent<FVRPointableButton>().Button.onClick.Invoke();
        Assert.Single(Clones("hAtSystem(Clone)"));
        Assert.Equal((1, 1), (Scene.Count("UI sound Beep"), Scene.Count("UI sound Error")));
    }
}
