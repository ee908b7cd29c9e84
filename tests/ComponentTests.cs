/*
 * xUnit tests that build a prefab with Host.Prefab, wire the component's fields, then take the
 * live copy from Scene.Play and check it after each Host.Frame(0.02f) step. Each test calls
 * Scene.Load first. The Slot helper makes quickbelt slots that are marked as the player's or not.
 * Geometry sets up the two head-following components through a reflected mainObj field.
 */
using FistVR;
using PrineRen;
using UnityEngine;
using Xunit;

// Liveries, parts shown while slotted, head-following geometry, one of two shown.
public class ComponentTests
{
    static FVRQuickBeltSlot Slot(bool player)
    {
        // Each call makes its own GameObject, so consecutive slots are always distinct instances.
        FVRQuickBeltSlot slot = new GameObject("Slot").AddComponent<FVRQuickBeltSlot>();
        slot.IsPlayer = player;
        return slot;
    }

    [Fact]
    public void BeadPicksTheLiveryOfBothRenderers()
    {
        Scene.Load();
        GameObject prefab = Host.Prefab("Vehicle");
        ChangeLiveries parts = prefab.AddComponent<ChangeLiveries>();
        parts.rend = Scene.Child(prefab, "Body").AddComponent<MeshRenderer>();
        parts.rend2 = Scene.Child(prefab, "Turret").AddComponent<MeshRenderer>();
        parts.bead = Scene.Child(prefab, "Bead");
        // The assignments inside the initializer fill the fields and the array with the same
        // instances, so Assert.Same can test identity by index 0 to 3.
        Material[] m = { parts.m1 = new Material(), parts.m2 = new Material(), parts.m3 = new Material(), parts.m4 = new Material() };
        // From here on only the played instance's fields are read and moved.
        ChangeLiveries liveries = Scene.Play<ChangeLiveries>(prefab);
        // In each pair the expected index is the whole-number part of x, e.g. 2.2 gives m3 at
        // index 2. The order is not sorted, so every step must change both materials.
        foreach ((float x, int livery) in new[] { (3f, 3), (1f, 1), (2.2f, 2), (0.3f, 0) })
        {
            liveries.bead.transform.localPosition = new Vector3(x, 0, 0);
            Host.Frame(0.02f);
            Assert.Same(m[livery], liveries.rend.material);
            Assert.Same(m[livery], liveries.rend2.material);
        }
    }

    [Fact]
    public void SlottedPartShowsAtMTOnThePlayerAtZeroElsewhereAndHidesUnslotted()
    {
        Scene.Load();
        GameObject prefab = Host.Prefab("Item");
        EnableWhenSloted parts = prefab.AddComponent<EnableWhenSloted>();
        parts.mainObj = prefab.AddComponent<FVRPhysicalObject>();
        parts.objectToEnable = Scene.Child(prefab, "Part");
        // The part starts off its parent's origin so later zero-offset checks prove it was moved.
        parts.objectToEnable.transform.localPosition = new Vector3(0, 0, -0.5f);
        parts.MT = Scene.Child(prefab, "MT").transform;
        parts.MT.localPosition = new Vector3(0.1f, 0.2f, 0.3f);
        parts.MT.localEulerAngles = new Vector3(0, 90, 0);
        EnableWhenSloted item = Scene.Play<EnableWhenSloted>(prefab);
        item.transform.position = new Vector3(1, 0, 0);
        item.transform.eulerAngles = new Vector3(0, 30, 0);
        Transform part = item.objectToEnable.transform;

        item.mainObj.m_quickbeltSlot = Slot(true);
        Host.Frame(0.02f);
        Assert.True(part.gameObject.activeSelf);
        Assert.Equal(0f, Vector3.Distance(item.MT.position, part.position), 4);
        // The world yaw is the item's 30 plus MT's local 90, giving 120.
        Assert.Equal(120f, part.eulerAngles.y, 2);

        // In a slot that is not the player's, the part stays visible but sits at zero local offset
        // and yaw instead of at MT.
        item.mainObj.m_quickbeltSlot = Slot(false);
        Host.Frame(0.02f);
        Assert.True(part.gameObject.activeSelf);
        Assert.Equal(0f, part.localPosition.magnitude, 4);
        Assert.Equal(0f, part.localEulerAngles.y, 2);

        item.mainObj.m_quickbeltSlot = null;
        Host.Frame(0.02f);
        Assert.False(part.gameObject.activeSelf);
    }

    /// <summary>
    /// GetField returns null when T has no public field named mainObj, and SetValue would then
    /// throw. TMain lets the attachment test supply an FVRFireArmAttachment with curMount.
    /// </summary>
    static T Geometry<T, TMain>() where T : MonoBehaviour where TMain : FVRPhysicalObject
    {
        GameObject prefab = Host.Prefab("Helmet");
        T parts = prefab.AddComponent<T>();
        typeof(T).GetField("mainObj").SetValue(parts, prefab.AddComponent<TMain>());
        Scene.Parts(parts, "staticGEO", "movingGEO");
        return Scene.Play<T>(prefab);
    }

    [Fact]
    public void MovingGeometryShowsOnlyInThePlayersSlot()
    {
        Scene.Load();
        FollowHeadOnSloted geo = Geometry<FollowHeadOnSloted, FVRPhysicalObject>();
        // The player slot comes back after the other slot to show that the moving part is
        // re-enabled. The null slot at the end hides the moving part again.
        foreach ((FVRQuickBeltSlot slot, bool worn) in new (FVRQuickBeltSlot, bool)[] { (Slot(true), true), (Slot(false), false), (Slot(true), true), (null, false) })
        {
            geo.mainObj.m_quickbeltSlot = slot;
            Host.Frame(0.02f);
            Assert.Equal(worn, geo.movingGEO.activeSelf);
            Assert.Equal(!worn, geo.staticGEO.activeSelf);
        }
    }

    [Fact]
    public void AttachmentFollowsTheHeadInItsOwnSlotNotThroughItsMount()
    {
        Scene.Load();
        FollowHeadOnSlotedAttach geo = Geometry<FollowHeadOnSlotedAttach, FVRFireArmAttachment>();
        FVRFireArmAttachmentMount mount = new GameObject("Mount").AddComponent<FVRFireArmAttachmentMount>();
        mount.MyObject = mount.gameObject.AddComponent<FVRPhysicalObject>();
        // The mount's own object is in a player slot, yet the attachment still shows static
        // geometry.
        mount.MyObject.m_quickbeltSlot = Slot(true);

        geo.mainObj.curMount = mount;
        Host.Frame(0.02f);
        Assert.True(geo.staticGEO.activeSelf);
        Assert.False(geo.movingGEO.activeSelf);

        geo.mainObj.curMount = null;
        // Only once the attachment itself is slotted and unmounted does the moving geometry
        // appear.
        geo.mainObj.m_quickbeltSlot = Slot(true);
        Host.Frame(0.02f);
        Assert.False(geo.staticGEO.activeSelf);
        Assert.True(geo.movingGEO.activeSelf);
    }

    [Fact]
    public void EnableShowsExactlyWhileDisableIsOutOfTheHierarchy()
    {
        Scene.Load();
        GameObject prefab = Host.Prefab("Switcher");
        enableanddisable parts = prefab.AddComponent<enableanddisable>();
        parts.enable = Scene.Child(prefab, "A");
        // B sits under Holder, so toggling Holder changes whether B is active in the hierarchy
        // without touching B's own activeSelf.
        parts.disable = Scene.Child(Scene.Child(prefab, "Holder"), "B");
        enableanddisable pair = Scene.Play<enableanddisable>(prefab);
        GameObject holder = pair.disable.transform.parent.gameObject;
        foreach (bool held in new[] { true, false, true })
        {
            holder.SetActive(held);
            Host.Frame(0.02f);
            // A is active exactly while Holder, and with it B, is inactive.
            Assert.Equal(!held, pair.enable.activeSelf);
        }
    }
}
