/*
 * Checks riding on a moving platform. Setup builds a platform with a trigger collider, a Deck
 * transform to ride on and a HeadProxy with a collider, and the tests send trigger messages with
 * that proxy's collider. While riding, the movement rig is parented to the deck; leaving,
 * disabling or destroying drops it level.
 */
using FistVR;
using PrineRen;
using UnityEngine;
using Xunit;

// Riding a moving platform.
public class RideTests
{
    static RideWhenPlayerIsOn ride;
    static Transform rig;
    static Collider proxy;

    static void Setup()
    {
        Scene.Load();
        GameObject prefab = Host.Prefab("Platform");
        prefab.AddComponent<BoxCollider>();
        RideWhenPlayerIsOn parts = prefab.AddComponent<RideWhenPlayerIsOn>();
        parts.parent = Scene.Child(prefab, "Deck").transform;
        parts.followhead = Scene.Child(prefab, "HeadProxy");
        parts.followhead.AddComponent<BoxCollider>();
        ride = Scene.Play<RideWhenPlayerIsOn>(prefab);
        rig = GM.CurrentMovementManager.transform;
        proxy = ride.followhead.GetComponent<Collider>();
    }

    [Fact]
    public void PlayerWhoseHeadIsOnThePlatformRidesWithItAndLeavesLevel()
    {
        Setup();
        rig.position = new Vector3(3, 0, 0);
        Host.Frame(0.02f);
        // After a frame the head proxy sits at the head, with the rig moved to x 3.
        Assert.Equal(0f, Vector3.Distance(Scene.Head.position, ride.followhead.transform.position), 4);
        ride.gameObject.SendMessage("OnTriggerStay", new GameObject("Hand").AddComponent<BoxCollider>());
        Assert.Null(rig.parent);
        ride.gameObject.SendMessage("OnTriggerStay", proxy);
        Assert.Same(ride.parent, rig.parent);

        ride.parent.position = new Vector3(0, 0, 2);
        // The deck starts at the origin, so moving it to z 2 carries the rig from (3,0,0) to
        // (3,0,2).
        Assert.Equal(0f, Vector3.Distance(new Vector3(3, 0, 2), rig.position), 4);
        ride.parent.eulerAngles = new Vector3(10, 30, 5);
        ride.gameObject.SendMessage("OnTriggerExit", proxy);
        Assert.Null(rig.parent);
        // Leaving a deck tilted to (10,30,5) keeps only the 30 degree yaw.
        Assert.Equal(0f, rig.eulerAngles.x, 2);
        Assert.Equal(30f, rig.eulerAngles.y, 2);
        Assert.Equal(0f, rig.eulerAngles.z, 2);
    }

    [Fact]
    public void DisablingOrDestroyingTheRideDropsThePlayerAndDestroyingTakesTheProxy()
    {
        Setup();
        Host.Frame(0.02f);
        ride.gameObject.SendMessage("OnTriggerStay", proxy);
        ride.parent.eulerAngles = new Vector3(10, 30, 5);
        ride.enabled = false;
        Assert.Null(rig.parent);
        Assert.Equal(0f, rig.eulerAngles.x, 2);
        Assert.Equal(30f, rig.eulerAngles.y, 2);
        Assert.Equal(0f, rig.eulerAngles.z, 2);

        ride.enabled = true;
        ride.gameObject.SendMessage("OnTriggerStay", proxy);
        UnityEngine.Object.Destroy(ride);
        Host.Frame(0.02f);
        Assert.Null(rig.parent);
        // Unity's == reports the destroyed proxy as null.
        Assert.True(ride.followhead == null);
    }
}
