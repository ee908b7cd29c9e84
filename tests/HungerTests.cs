/*
 * Checks that the hunger and thirst levels fall at their rates, and that an opened beef can
 * brought to the mouth is eaten once and sets both levels. Setup puts a fresh system and can into
 * a new scene for every test.
 */
using PrineRen;
using UnityEngine;
using Xunit;

// The beef can and the hAt system's levels.
public class HungerTests
{
    /// <summary>
    /// These are shared by the tests of this class and replaced by Setup at the start of each one;
    /// the assembly attribute keeps tests from running in parallel.
    /// </summary>
    static BeefCan can;
    static HungryAndThirsty hAt;

    static void Setup()
    {
        Scene.Load();
        hAt = new GameObject("hAtSystem(Clone)").AddComponent<HungryAndThirsty>();
        GameObject prefab = Host.Prefab("BeefCan");
        BeefCan parts = prefab.AddComponent<BeefCan>();
        parts.thisStuff = prefab;
        parts.ringMani = Scene.Child(prefab, "RingHandle");
        parts.ring = Scene.Child(prefab, "Ring");
        parts.canLid = Scene.Child(prefab, "Lid");
        parts.lidRing = Scene.Child(parts.canLid, "LidRing");
        parts.beef = Scene.Child(prefab, "Beef");
        parts.canEat = Scene.Child(prefab, "EatSound").AddComponent<AudioSource>();
        parts.canOpen = Scene.Child(prefab, "OpenSound").AddComponent<AudioSource>();
        // Worked example from the eating test: hunger 50 plus refill 60 gives about 110, and
        // thirst 100 minus dry 30 gives about 70. Both come out a little lower after each frame's
        // fall.
        parts.dry = 30f;
        parts.refill = 60f;
        can = Scene.Play<BeefCan>(prefab);
    }

    [Fact]
    public void LevelsFallOverTimeAndStopAtZero()
    {
        Setup();
        Scene.Run(10f);
        Assert.Equal(100f - 10f * hAt.hungryRate, hAt.levelOfHungry, 2);
        Assert.Equal(100f - 10f * hAt.thirstyRate, hAt.levelOfThirsty, 2);
        // At 50 per second, 3 s would take 150 from each level, so both end clamped at 0.
        hAt.hungryRate = hAt.thirstyRate = 50f;
        Scene.Run(3f);
        Assert.Equal(0f, hAt.levelOfHungry);
        Assert.Equal(0f, hAt.levelOfThirsty);
    }

    [Fact]
    public void OpenedCanAtTheMouthIsEatenOnce()
    {
        Setup();
        hAt.levelOfHungry = 50f;
        // A ring turned 85 degrees counts as pulled: the ring handle hides and the open sound
        // plays.
        can.ring.transform.localEulerAngles = new Vector3(0, 0, 85);
        Host.Frame(0.02f);
        Assert.False(can.ringMani.activeSelf);
        Assert.True(can.canOpen.isPlaying);
        can.canOpen.Stop();
        // A lid at 80 degrees hides the lid ring and shows the beef, and the open sound does not
        // start again.
        can.canLid.transform.localEulerAngles = new Vector3(80, 0, 0);
        Scene.Run(0.1f);
        Assert.False(can.canOpen.isPlaying);
        Assert.False(can.lidRing.activeSelf);
        Assert.True(can.beef.activeSelf);

        // 0.2 m below and 0.15 m in front of the head is close enough to eat; the can plays the
        // eat sound and deactivates itself.
        can.transform.position = Scene.Head.position + new Vector3(0, -0.2f, 0.15f);
        Host.Frame(0.02f);
        Assert.True(can.canEat.isPlaying);
        Assert.False(can.beef.activeSelf);
        Assert.False(can.gameObject.activeSelf);
        Assert.InRange(hAt.levelOfHungry, 109.9f, 110f);
        Assert.InRange(hAt.levelOfThirsty, 69.9f, 70f);
        // Once reactivated, the can does not eat again, and the next frame brings hunger from
        // about 110 to just under 100.
        can.gameObject.SetActive(true);
        can.canEat.Stop();
        Host.Frame(0.02f);
        Assert.False(can.canEat.isPlaying);
        Assert.InRange(hAt.levelOfHungry, 99.9f, 100f);
    }

    [Fact]
    public void ShutOrFarCanIsNotEaten()
    {
        Setup();
        // A lid at 45 degrees is not open enough, and 0.25 m in front is too far, so neither frame
        // eats.
        can.transform.position = Scene.Head.position + new Vector3(0, -0.2f, 0);
        can.canLid.transform.localEulerAngles = new Vector3(45, 0, 0);
        Host.Frame(0.02f);
        can.canLid.transform.localEulerAngles = new Vector3(90, 0, 0);
        can.transform.position = Scene.Head.position + new Vector3(0, -0.2f, 0.25f);
        Host.Frame(0.02f);
        Assert.False(can.canEat.isPlaying);
        Assert.True(can.beef.activeSelf);
        Assert.True(hAt.levelOfHungry < 100f);
    }
}
