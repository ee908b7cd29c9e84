/*
 * Builds the launcher, radar, missile and tool gun from prefabs whose named parts Scene.Parts
 * adds, places them, and steps frames to check their timing, aim and spawns. The launcher aims at
 * the mark of a radar reported through a trigger and fires left, then right. The radar marks the
 * target nearest the player. The missile boosts, steers to an object named 2k11Mark and explodes.
 * The tool gun's lever height picks what a trigger pull does to the body it is aimed at.
 */
using System.Collections.Generic;
using System.Linq;
using FistVR;
using PrineRen;
using UnityEngine;
using Xunit;

// The 2K11 launcher, the 1S91 radar, the 2K11 missile and the tool gun.
public class WeaponTests
{
    /// <summary>
    /// The radar sits on a prefab named RadarTriggerTrue. Its spinner starts disabled so the test
    /// can see the radar turn it on, and its target list starts empty.
    /// </summary>
    static Radar1S91 Radar()
    {
        GameObject prefab = Host.Prefab("RadarTriggerTrue");
        Radar1S91 radar = prefab.AddComponent<Radar1S91>();
        Scene.Parts(radar, "pointing", "rotbase", "rotbaseelev", "sradar", "fradar", "radarfold", "fradarbase", "mark", "lookAtObj");
        radar.pointing.transform.position = new Vector3(0, 10, 100);
        radar.rot = radar.sradar.AddComponent<RotateOverTime>();
        radar.rot.enabled = false;
        radar.player = Scene.Head;
        radar.currentAI = new List<Rigidbody>();
        return Scene.Play<Radar1S91>(prefab);
    }

    /// <summary>
    /// A target is a rigidbody with a collider that the radar is told has entered its trigger.
    /// </summary>
    static GameObject Target(Radar1S91 radar, string name, Vector3 at)
    {
        var target = new GameObject(name);
        target.transform.position = at;
        target.AddComponent<Rigidbody>();
        radar.gameObject.SendMessage("OnTriggerEnter", target.AddComponent<BoxCollider>());
        return target;
    }

    [Fact]
    public void LauncherFiresLeftThenRightAfterCountdowns()
    {
        Scene.Load();
        GameObject prefab = Host.Prefab("Launcher2k11");
        Launcher2k11 launcher = prefab.AddComponent<Launcher2k11>();
        Scene.Parts(launcher, "pointing", "missileGeoL", "missileGeoR", "launchposL", "launchposR", "lookatobj", "frameX", "frameY");
        // The two launch points are 2 m apart, so each missile's start shows which side fired.
        launcher.launchposL.transform.localPosition = new Vector3(-1, 2, 0);
        launcher.launchposR.transform.localPosition = new Vector3(1, 2, 0);
        launcher.missileprefab = Host.Prefab("Missile");
        launcher = Scene.Play<Launcher2k11>(prefab);

        // Without a radar, after 1 s the countdown reads 10, the frame is raised about 30 degrees
        // and only the left missile model shows.
        Scene.Run(1f);
        Assert.Equal(10f, launcher.cd);
        Assert.InRange(launcher.frameX.transform.localEulerAngles.x, 29f, 30f);
        Assert.True(launcher.missileGeoL.activeSelf);
        Assert.False(launcher.missileGeoR.activeSelf);

        // A disabled radar with a 2k11Mark child at (1000,500,1000) stays in the trigger. The
        // launcher lowers the frame and aims at the mark, whose equal x and z give a yaw of 45
        // degrees.
        var radar = new GameObject("RadarTriggerTrue").AddComponent<Radar1S91>();
        radar.enabled = false;
        radar.mark = Scene.Child(radar.gameObject, "2k11Mark");
        radar.mark.transform.position = new Vector3(1000, 500, 1000);
        launcher.gameObject.SendMessage("OnTriggerStay", radar.gameObject.AddComponent<BoxCollider>());
        Scene.Run(8.9f);
        Assert.True(launcher.frameX.transform.localEulerAngles.x < 5f);
        Assert.True(Vector3.Angle(launcher.lookatobj.transform.forward, radar.mark.transform.position - launcher.lookatobj.transform.position) < 1f);
        Assert.InRange(launcher.frameY.transform.localEulerAngles.y, 44f, 46f);
        // There is no missile 8.9 s after contact and one at 9.1 s, spawned at the left launch
        // point.
        Assert.Empty(Scene.Named("Missile(Clone)"));
        Scene.Run(0.2f);
        Assert.Equal(launcher.launchposL.transform.position, Assert.Single(Scene.Named("Missile(Clone)")).transform.position);
        Assert.False(launcher.missileGeoL.activeSelf);

        // Losing the mark for one frame puts the countdown back to 10, and the frame starts
        // lifting.
        radar.mark.SetActive(false);
        Host.Frame(0.02f);
        Assert.Equal(10f, launcher.cd);
        Assert.True(launcher.frameX.transform.localEulerAngles.x > 0.5f);
        radar.mark.SetActive(true);
        // The second missile comes between 8.5 and 9.5 s after the mark returns, from the right
        // launch point.
        Scene.Run(8.5f);
        Assert.Single(Scene.Named("Missile(Clone)"));
        Scene.Run(1f);
        Assert.Equal(2, Scene.Named("Missile(Clone)").Length);
        Assert.Contains(Scene.Named("Missile(Clone)"), m => Vector3.Distance(m.transform.position, launcher.launchposR.transform.position) < 0.001f);
    }

    [Fact]
    public void RadarMarksTheTargetNearestThePlayer()
    {
        Scene.Load();
        // The player is 800 m down z, so distance from the player, not from the radar, decides
        // which target is nearest.
        Scene.Head.position = new Vector3(0, 1.7f, 800);
        Radar1S91 radar = Radar();
        radar.rotbase.transform.localPosition = new Vector3(0, 0.01f, 0);
        Host.Frame(0.02f);
        Assert.False(radar.mark.activeSelf);

        // Of these three, only the last is tracked: the low one at height 50 and the one named
        // Crate are not.
        Target(radar, "MIG29ATar", new Vector3(0, 50, 300));
        Target(radar, "Crate", new Vector3(0, 400, 300));
        GameObject first = Target(radar, "MIG29ATar", new Vector3(0, 400, 300));
        Scene.Run(0.1f);
        Assert.Single(radar.currentAI);
        Assert.True(radar.mark.activeSelf);
        Assert.Equal(first.transform.position, radar.mark.transform.position);
        Assert.True(radar.rot.enabled);
        float yaw = radar.sradar.transform.localEulerAngles.y;
        Host.Frame(0.02f);
        // While a target is marked the spinner turns speed degrees per second, here speed times
        // one 0.02 s frame.
        Assert.Equal(yaw + radar.rot.speed * 0.02f, radar.sradar.transform.localEulerAngles.y, 2);

        // This target is about 140 m from the head against about 640 m for the first, so the mark
        // moves here.
        GameObject nearer = Target(radar, "Sosig_Torso", new Vector3(0, 100, 900));
        Scene.Run(0.1f);
        Assert.Equal(nearer.transform.position, radar.mark.transform.position);

        // Moved out to z 2500 and 2100, both targets drop off the list, and the radar stops
        // marking and spinning.
        first.transform.position = new Vector3(0, 400, 2500);
        nearer.transform.position = new Vector3(0, 100, 2100);
        Scene.Run(0.1f);
        Assert.Empty(radar.currentAI);
        Assert.False(radar.mark.activeSelf);
        Assert.False(radar.rot.enabled);

        // An object named F18_Steak(Clone) is marked without any trigger message.
        var steak = new GameObject("F18_Steak(Clone)");
        steak.transform.position = new Vector3(0, 300, 500);
        Scene.Run(0.1f);
        Assert.Equal(steak.transform.position, radar.mark.transform.position);
        Assert.True(radar.rot.enabled);
    }

    static Missile2k11 Missile(Vector3 at)
    {
        GameObject prefab = Host.Prefab("Missile");
        Missile2k11 missile = prefab.AddComponent<Missile2k11>();
        missile.rb = prefab.AddComponent<Rigidbody>();
        Scene.Parts(missile, "roc", "subrocket", "mainrocket", "targrot", "FX");
        missile.rocket = missile.roc.AddComponent<Rigidbody>();
        missile.explosion = Host.Prefab("Explosion");
        missile.explode = Host.Prefab("Explode");
        return Object.Instantiate(prefab, at, Quaternion.identity).GetComponent<Missile2k11>();
    }

    [Fact]
    public void MissileBoostsThenSteersToTheMarkAndExplodesThere()
    {
        Scene.Load();
        var mark = new GameObject("2k11Mark");
        mark.transform.position = new Vector3(100, 0, 400);
        // The mark at (100,0,400) lies to the right of the launch heading.
        Missile2k11 missile = Missile(Vector3.zero);
        Scene.Run(0.6f);
        // In the first 0.6 s the rocket body moves forward and spins about z.
        Assert.True(missile.rocket.velocity.z > 0 && missile.rocket.angularVelocity.z > 0);
        Scene.Run(2.2f);
        Vector3 boost = missile.rocket.velocity;
        Scene.Run(1f);
        // From 2.8 s the boost velocity stays fixed and the sub rocket shows.
        Assert.Equal(boost, missile.rocket.velocity);
        Assert.True(missile.subrocket.activeSelf && !missile.mainrocket.activeSelf);

        Scene.Run(1.5f);
        // By 5.3 s the main rocket burns, the roc part is destroyed, the speed grows and the nose
        // points within a degree of the mark.
        Assert.True(missile.mainrocket.activeSelf && !missile.subrocket.activeSelf);
        Assert.False(missile.roc);
        float speed = missile.m_speed;
        Scene.Run(0.1f);
        Assert.True(missile.m_speed > speed);
        Assert.True(missile.transform.forward.x > 0.2f);
        Assert.True(Vector3.Angle(missile.transform.forward, mark.transform.position - missile.transform.position) < 1f);

        // The mark is put just inside the distance one more frame travels, (speed + 1) times 0.02.
        // That frame hits it, and the missile is destroyed with one of each effect.
        mark.transform.position = missile.transform.position + missile.transform.forward * (missile.m_speed + 1f) * 0.02f;
        Host.Frame(0.02f);
        Assert.False(missile);
        Assert.Single(Scene.Named("Explosion(Clone)"));
        Assert.Single(Scene.Named("Explode(Clone)"));
    }

    [Fact]
    public void MissileWithoutMarkFliesStraightToMinusThirtyAndBlowsUpOnCollision()
    {
        Scene.Load();
        Missile2k11 missile = Missile(Vector3.zero);
        // 595 frames of 0.1 s with no mark: the missile flies straight along z past 1000 m and is
        // gone with an explosion by 60.1 s.
        Scene.Run(59.5f, 0.1f);
        Assert.True(missile.transform.position.z > 1000f);
        Assert.Equal(Vector3.forward, missile.transform.forward);
        Scene.Run(0.6f, 0.1f);
        Assert.False(missile);
        Assert.Single(Scene.Named("Explosion(Clone)"));

        Missile2k11 hit = Missile(new Vector3(5, 0, 0));
        hit.gameObject.SendMessage("OnCollisionEnter", new Collision());
        Host.Frame(0.02f);
        Assert.False(hit);
        // The count of 2 includes one left by the first missile.
        Assert.Equal(2, Scene.Named("Explode(Clone)").Length);
    }

    static ToolGun Gun()
    {
        GameObject prefab = Host.Prefab("ToolGun");
        ToolGun gun = prefab.AddComponent<ToolGun>();
        gun.mainobj = prefab.AddComponent<FVRPhysicalObject>();
        Scene.Parts(gun, "none", "hinge", "fix", "spring", "force", "triggergeo", "trigger", "togglelever", "buttonlever");
        gun.muzzle = Scene.Child(prefab, "Muzzle").transform;
        // -1 as a layer mask sets every bit, so no layer is excluded.
        gun.lm = -1;
        gun.mathinge = new Material();
        gun.matfixed = new Material();
        gun.matspring = new Material();
        gun.fire = new AudioEvent();
        return Scene.Play<ToolGun>(prefab);
    }

    static Rigidbody Body(string name, Vector3 at)
    {
        var body = new GameObject(name);
        body.transform.position = at;
        body.AddComponent<BoxCollider>();
        return body.AddComponent<Rigidbody>();
    }

    /// <summary>
    /// Points the gun from the muzzle at the body and holds the trigger at 20 degrees for the given
    /// frames, then releases it for one more frame.
    /// </summary>
    static void Pull(ToolGun gun, Rigidbody at, int frames = 1)
    {
        gun.transform.forward = at.transform.position - gun.muzzle.position;
        gun.trigger.transform.localEulerAngles = new Vector3(20, 0, 0);
        Scene.Run(frames * 0.02f);
        gun.trigger.transform.localEulerAngles = Vector3.zero;
        Host.Frame(0.02f);
    }

    /// <summary>
    /// The lever's height picks the mode: 1 hinge, 2 fixed, 3 spring, 4 force and 0 none, as the
    /// tests below show.
    /// </summary>
    static void Mode(ToolGun gun, float lever)
    {
        gun.togglelever.transform.localPosition = new Vector3(0, lever, 0);
        Host.Frame(0.02f);
    }

    [Fact]
    public void ToolGunHingesTheSecondBodyToTheFirst()
    {
        Scene.Load();
        ToolGun gun = Gun();
        Rigidbody a = Body("A", new Vector3(0, 0, 5)), b = Body("B", new Vector3(3, 0, 5));
        Mode(gun, 1f);
        Assert.Equal(new[] { false, true, false, false, false }, new[] { gun.none, gun.hinge, gun.fix, gun.spring, gun.force }.Select(g => g.activeSelf));
        Assert.Equal(new Vector3(20, 0, 0), gun.buttonlever.transform.localEulerAngles);

        Pull(gun, a, frames: 5);
        Assert.Same(a.gameObject, gun.objA);
        // The second pull joins B to A with all three linear axes locked, clears the selection and
        // draws a line from A to B with the hinge material.
        Pull(gun, b);
        ConfigurableJoint joint = b.GetComponent<ConfigurableJoint>();
        Assert.Same(a, joint.connectedBody);
        Assert.Equal(new[] { ConfigurableJointMotion.Locked, ConfigurableJointMotion.Locked, ConfigurableJointMotion.Locked }, new[] { joint.xMotion, joint.yMotion, joint.zMotion });
        Assert.Null(gun.objA);
        LineRenderer line = b.GetComponentInChildren<LineRenderer>();
        Assert.Same(gun.mathinge, line.material);
        Assert.Equal((a.transform.position, b.transform.position, 0.01f), (line.GetPosition(0), line.GetPosition(1), line.startWidth));
        // One sound per pull.
        Assert.Equal(2, Scene.Count("Generic sound played"));
    }

    [Fact]
    public void ToolGunModesJoinPushOrClearTheSameBody()
    {
        Scene.Load();
        ToolGun gun = Gun();
        Rigidbody a = Body("A", new Vector3(0, 0, 5)), b = Body("B", new Vector3(3, 0, 5)), c = Body("C", new Vector3(-3, 0, 5));
        Mode(gun, 2f);
        Pull(gun, a);
        // Pulling the same body twice clears the selection without making a joint.
        Pull(gun, a);
        Assert.Null(a.GetComponent<FixedJoint>());
        Assert.Null(gun.objA);
        Pull(gun, a);
        Pull(gun, b);
        Assert.Same(a, b.GetComponent<FixedJoint>().connectedBody);
        Assert.Same(gun.matfixed, b.GetComponent<ToolGunLine>().mat);

        Mode(gun, 3f);
        Assert.Equal(new Vector3(340, 0, 0), gun.buttonlever.transform.localEulerAngles);
        Pull(gun, a);
        Pull(gun, c);
        SpringJoint spring = c.GetComponent<SpringJoint>();
        // Spring mode uses spring 25, damper 5, tolerance 0.025 and zero anchors set by hand.
        Assert.Equal((25f, 5f, 0.025f, false), (spring.spring, spring.damper, spring.tolerance, spring.autoConfigureConnectedAnchor));
        Assert.Equal((Vector3.zero, Vector3.zero), (spring.anchor, spring.connectedAnchor));

        Mode(gun, 4f);
        Assert.True(gun.force.activeSelf && !gun.spring.activeSelf);
        Pull(gun, a);
        // Force mode sets a velocity of 20 along the aim, here straight down z.
        Assert.Equal(new Vector3(0, 0, 20), a.velocity);

        Mode(gun, 0f);
        Pull(gun, b);
        // The pairs a-a, a-b and a-c give 6 sounds and the push gives 1, so the pull in mode 0
        // plays none.
        Assert.Equal(7, Scene.Count("Generic sound played"));
        gun.mainobj.m_hand = new GameObject("Hand").AddComponent<FVRViveHand>();
        gun.mainobj.m_hand.Input.TriggerPressed = true;
        Host.Frame(0.02f);
        // A hand holding the trigger turns the trigger model to 90 degrees.
        Assert.Equal(new Vector3(90, 0, 0), gun.triggergeo.transform.localEulerAngles);
    }
}
