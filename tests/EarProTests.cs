/*
 * Places the headset and three ear-pro classes in a fresh scene, then wears and switches them in
 * different ways. It checks the model shown, the listener volume and the low-pass cutoff. Play
 * wires the same named fields onto whichever class is under test. The headset is worn through a
 * trigger collider named HeadsetSensor, and the others through quickbelt slots and mounts. Shot
 * events drop the cutoff, which then climbs back each frame.
 */
using FistVR;
using PrineRen;
using UnityEngine;
using Xunit;

// The ComTac headset and the ear pro (physical object, attachment, attachment with case).
public class EarProTests
{
    /// <summary>
    /// T is the part under test and TMain is the component put in its mainOBJ field. The switch
    /// starts at 50 degrees, which every test treats as on; 30 degrees is off.
    /// </summary>
    static T Play<T, TMain>() where T : MonoBehaviour where TMain : Component
    {
        Scene.Load();
        GameObject prefab = Host.Prefab("EarPro"), whole = Scene.Child(prefab, "Whole"), powerswitch = Scene.Child(prefab, "Switch");
        powerswitch.transform.localEulerAngles = new Vector3(50, 0, 0);
        T parts = prefab.AddComponent<T>();
        var wiring = new (string, object)[] { ("powerswitch", powerswitch), ("alf", prefab.AddComponent<AudioLowPassFilter>()), ("whole", whole),
            ("on", Scene.Child(whole, "On")), ("off", Scene.Child(whole, "Off")), ("mainOBJ", prefab.AddComponent<TMain>()) };
        // GetField returns null for a field that T lacks, so the ?. skips it and one wiring list
        // serves all four part classes. The values are set on the prefab before it is copied.
        foreach ((string field, object value) in wiring) typeof(T).GetField(field)?.SetValue(parts, value);
        return Scene.Play<T>(prefab);
    }

    /// <summary>
    /// A fresh slot on its own object; the tests only need it to be non-null to count as slotted.
    /// </summary>
    static FVRQuickBeltSlot Slot() => new GameObject("Slot").AddComponent<FVRQuickBeltSlot>();

    [Fact]
    public void WornAndSwitchedOnTheHeadsetOpensUpAndAShotDullsIt()
    {
        ComTacHeadset set = Play<ComTacHeadset, BoxCollider>();
        // A collider on an object named HeadsetSensor puts the headset on; the next test shows
        // that one named Hand does not.
        set.gameObject.SendMessage("OnTriggerEnter", new GameObject("HeadsetSensor").AddComponent<BoxCollider>());
        float start = set.alf.cutoffFrequency;
        Host.Frame(0.02f);
        Assert.True(set.whole.activeSelf && set.on.activeSelf && !set.off.activeSelf);
        Assert.Equal(1.75f, AudioListener.volume);
        // One 0.02 s frame raised the cutoff by exactly 100, so the headset climbs 100 per frame.
        Assert.Equal(start + 100f, set.alf.cutoffFrequency);
        // Scene.Run(2f) is 100 frames, enough for the climb to stop at its cap of 10000.
        Scene.Run(2f);
        Assert.Equal(10000f, set.alf.cutoffFrequency);
        // A shot sets the cutoff straight to 100, and the next frame climbs from there to 200.
        GM.CurrentSceneSettings.OnShotFired(null);
        Assert.Equal(100f, set.alf.cutoffFrequency);
        Host.Frame(0.02f);
        Assert.Equal(200f, set.alf.cutoffFrequency);

        // After destruction the volume is back at 1 and a shot leaves the cutoff as it was.
        UnityEngine.Object.Destroy(set.gameObject);
        Host.Frame(0.02f);
        float cutoff = set.alf.cutoffFrequency;
        GM.CurrentSceneSettings.OnShotFired(null);
        Assert.Equal(cutoff, set.alf.cutoffFrequency);
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void HeadsetSwitchedOffOrTakenOffRestsAndOnlyTheSensorPutsItOn()
    {
        ComTacHeadset set = Play<ComTacHeadset, BoxCollider>();
        BoxCollider sensor = new GameObject("HeadsetSensor").AddComponent<BoxCollider>();
        set.gameObject.SendMessage("OnTriggerEnter", new GameObject("Hand").AddComponent<BoxCollider>());
        Host.Frame(0.02f);
        Assert.False(set.whole.activeSelf);
        set.gameObject.SendMessage("OnTriggerEnter", sensor);
        Host.Frame(0.02f);
        float cutoff = set.alf.cutoffFrequency;
        // Turning the switch to 30 degrees keeps the part visible but shows the off model, puts
        // the volume at 1 and freezes the cutoff.
        set.powerswitch.transform.localEulerAngles = new Vector3(30, 0, 0);
        Host.Frame(0.02f);
        Assert.True(set.whole.activeSelf && set.off.activeSelf && !set.on.activeSelf);
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(cutoff, set.alf.cutoffFrequency);
        set.powerswitch.transform.localEulerAngles = new Vector3(50, 0, 0);
        Host.Frame(0.02f);
        // Leaving the sensor trigger hides the part even though the switch is on.
        set.gameObject.SendMessage("OnTriggerExit", sensor);
        Host.Frame(0.02f);
        Assert.False(set.whole.activeSelf);
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void SlottedAndSwitchedOnTheEarProOpensUpAndGunfireDullsIt()
    {
        TacEarPro ear = Play<TacEarPro, FVRPhysicalObject>();
        // The ear pro counts as worn once its physical object has a quickbelt slot.
        ear.mainOBJ.m_quickbeltSlot = Slot();
        float start = ear.alf.cutoffFrequency;
        Host.Frame(0.02f);
        Assert.True(ear.whole.activeSelf && ear.on.activeSelf && !ear.off.activeSelf);
        Assert.Equal(1.5f, AudioListener.volume);
        // Unlike the headset, it gives volume 1.5 and climbs only 10 per frame.
        Assert.Equal(start + 10f, ear.alf.cutoffFrequency);
        Scene.Run(12f);
        Assert.Equal(10000f, ear.alf.cutoffFrequency);
        GM.CurrentSceneSettings.OnShotFired(null);
        // A player shot drops the cutoff to 200, and Sosig gunfire right after leaves it at 400.
        Assert.Equal(200f, ear.alf.cutoffFrequency);
        GM.CurrentSceneSettings.OnSosiggunFired(null);
        Assert.Equal(400f, ear.alf.cutoffFrequency);
    }

    [Fact]
    public void EarProSwitchedOffUnslottedOrDestroyedRestsAndStopsListening()
    {
        TacEarPro ear = Play<TacEarPro, FVRPhysicalObject>();
        ear.mainOBJ.m_quickbeltSlot = Slot();
        Host.Frame(0.02f);
        ear.powerswitch.transform.localEulerAngles = new Vector3(30, 0, 0);
        Host.Frame(0.02f);
        Assert.True(ear.whole.activeSelf && ear.off.activeSelf && !ear.on.activeSelf);
        Assert.Equal(1f, AudioListener.volume);
        ear.powerswitch.transform.localEulerAngles = new Vector3(50, 0, 0);
        Host.Frame(0.02f);
        ear.mainOBJ.m_quickbeltSlot = null;
        Host.Frame(0.02f);
        Assert.False(ear.whole.activeSelf);
        Assert.Equal(1f, AudioListener.volume);

        // It is slotted again before destruction, so the check shows that destroying a working
        // part resets the volume and unhooks both shot events.
        ear.mainOBJ.m_quickbeltSlot = Slot();
        UnityEngine.Object.Destroy(ear.gameObject);
        Host.Frame(0.02f);
        Assert.Equal(1f, AudioListener.volume);
        float cutoff = ear.alf.cutoffFrequency;
        GM.CurrentSceneSettings.OnShotFired(null);
        GM.CurrentSceneSettings.OnSosiggunFired(null);
        Assert.Equal(cutoff, ear.alf.cutoffFrequency);
    }

    [Fact]
    public void AttachedEarProWorksWhenItOrTheObjectItIsMountedOnIsSlotted()
    {
        TacEarPro2 ear = Play<TacEarPro2, FVRFireArmAttachment>();
        FVRFireArmAttachmentMount mount = new GameObject("Mount").AddComponent<FVRFireArmAttachmentMount>();
        mount.MyObject = mount.gameObject.AddComponent<FVRPhysicalObject>();
        FVRQuickBeltSlot slot = Slot();
        // Each row sets the mount, the slot of the mount's object and the attachment's own slot.
        // The part works when either the mounted object or the attachment itself is slotted; a
        // mount alone does not count.
        foreach ((FVRFireArmAttachmentMount on, FVRQuickBeltSlot objectSlot, FVRQuickBeltSlot ownSlot, bool active) in new (FVRFireArmAttachmentMount, FVRQuickBeltSlot, FVRQuickBeltSlot, bool)[]
            { (mount, slot, null, true), (mount, null, null, false), (null, null, slot, true), (null, null, null, false) })
        {
            (ear.mainOBJ.curMount, mount.MyObject.m_quickbeltSlot, ear.mainOBJ.m_quickbeltSlot) = (on, objectSlot, ownSlot);
            Host.Frame(0.02f);
            Assert.Equal(active, ear.whole.activeSelf);
            Assert.Equal(active ? 1.5f : 1f, AudioListener.volume);
        }
        ear.mainOBJ.m_quickbeltSlot = slot;
        UnityEngine.Object.Destroy(ear.gameObject);
        Host.Frame(0.02f);
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void AttachedEarProRestsOnlyInItsCase()
    {
        TacEarPro3 ear = Play<TacEarPro3, FVRFireArmAttachment>();
        // A mount named Rail works unslotted, one named PodCase rests, and with no mount only a
        // slot makes the part work.
        foreach ((string mount, bool slotted, bool active) in new[] { ("Rail", false, true), ("PodCase", false, false), (null, true, true) })
        {
            ear.mainOBJ.curMount = mount == null ? null : new GameObject(mount).AddComponent<FVRFireArmAttachmentMount>();
            ear.mainOBJ.m_quickbeltSlot = slotted ? Slot() : null;
            Host.Frame(0.02f);
            Assert.Equal(active, ear.whole.activeSelf);
            Assert.Equal(active ? 1.5f : 1f, AudioListener.volume);
        }
        UnityEngine.Object.Destroy(ear.gameObject);
        Host.Frame(0.02f);
        Assert.Equal(1f, AudioListener.volume);
    }
}
