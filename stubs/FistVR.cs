// Stand-in for the game that loads the mods (namespace FistVR), which is not rebuilt here: the
// members that the mods call, as plain data, with the game's calls that the host makes
// (raising the shot events, spawning an item).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FistVR
{
    public static class GM
    {
        public static FVRPlayerBody CurrentPlayerBody;
        public static FVRMovementManager CurrentMovementManager;
        public static FVRSceneSettings CurrentSceneSettings;
    }

    public class FVRPlayerBody : MonoBehaviour
    {
        public Transform Head;
    }

    public class FVRMovementManager : MonoBehaviour
    {
        public Transform Head;
    }

    public class FVRSceneSettings : MonoBehaviour
    {
        public event Action<FVRFireArm> ShotFiredEvent;
        public event Action<SosigWeapon> SosiggunFiredEvent;
        public void OnShotFired(FVRFireArm firearm) => ShotFiredEvent?.Invoke(firearm);
        public void OnSosiggunFired(SosigWeapon weapon) => SosiggunFiredEvent?.Invoke(weapon);
    }

    public class FVRQuickBeltSlot : MonoBehaviour
    {
        public bool IsPlayer;
    }

    public class FVRPhysicalObject : MonoBehaviour
    {
        public FVRQuickBeltSlot m_quickbeltSlot;
        public FVRViveHand m_hand;
        public FVRQuickBeltSlot QuickbeltSlot => m_quickbeltSlot;
    }

    public class FVRFireArm : FVRPhysicalObject { }

    public class FVRFireArmAttachment : FVRPhysicalObject
    {
        public FVRFireArmAttachmentMount curMount;
    }

    public class FVRFireArmAttachmentMount : MonoBehaviour
    {
        public FVRPhysicalObject MyObject;
    }

    public class SosigWeapon : MonoBehaviour { }

    public struct HandInput
    {
        public bool TriggerPressed;
    }

    public class FVRViveHand : MonoBehaviour
    {
        public HandInput Input;
    }

    public class AudioEvent { }

    public static class SM
    {
        public enum GlobalUISound { Beep, Error }
        /// <summary>
        /// Only logs the position in this stub; the game plays the clip set at that point.
        /// </summary>
        public static void PlayGenericSound(AudioEvent clipSet, Vector3 pos) => Debug.Log("Generic sound played at " + pos);
        public static void PlayGlobalUISound(GlobalUISound sound, Vector3 pos) => Debug.Log("UI sound " + sound + " played at " + pos);
    }

    public class FVRWristMenu2 : MonoBehaviour
    {
        public List<FVRWristMenuSection> Sections = new List<FVRWristMenuSection>();
        private void Awake() { }
    }

    public class FVRWristMenuSection : MonoBehaviour
    {
        public virtual void Enable() { }
    }

    public class FVRWristMenuSectionButton : MonoBehaviour { }

    public class FVRPointableButton : MonoBehaviour
    {
        public Button Button;
    }

    public class FVRObject
    {
        public GameObject Prefab;
        public GameObject GetGameObject() => Prefab;
    }

    public class ItemSpawnerID
    {
        public FVRObject MainObject;
    }

    public static class IM
    {
        /// <summary>The spawner ids the game registered, by item id.</summary>
        public static readonly Dictionary<string, ItemSpawnerID> SpawnerIDs = new Dictionary<string, ItemSpawnerID>();
        public static ItemSpawnerID GetSpawnerID(string id) => SpawnerIDs.TryGetValue(id, out ItemSpawnerID found) ? found : null;
    }

    public class ItemSpawnerV2 : MonoBehaviour
    {
        public IEnumerator SpawnItemsToRayPoint(ItemSpawnerID id, Vector3 point)
        {
            UnityEngine.Object.Instantiate(id.MainObject.GetGameObject(), point, Quaternion.identity);
            yield break;
        }
    }

    public static class AnvilManager
    {
        /// <summary>
        /// Runs the whole routine at once in this stub, with no wait at any yield, where the game
        /// runs it as a coroutine across frames.
        /// </summary>
        public static void Run(IEnumerator routine)
        {
            while (routine.MoveNext()) { }
        }
    }
}
