// Stand-in for BepInEx's Harmony.CreateAndPatchAll, which Lib.Harmony lacks: a static extension
// member on Harmony that hands on to Lib.Harmony's own patching.
using System;

namespace HarmonyLib
{
    public static class HarmonyExtensions
    {
        extension(Harmony)
        {
            public static Harmony CreateAndPatchAll(Type type, string harmonyInstanceId = null)
            {
                var harmony = new Harmony(harmonyInstanceId ?? "harmony-auto-" + Guid.NewGuid());
                harmony.CreateClassProcessor(type).Patch();
                return harmony;
            }
        }
    }
}
