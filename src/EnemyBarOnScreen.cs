/*
 * Holds floating enemy health bars below a set distance from the top of the screen by running a
 * Harmony postfix after EnemyHud.UpdateHuds. Awake binds the two settings before applying the
 * patch, so the static config entries exist by the time the postfix reads them each frame. The
 * postfix reads the game's private bar dictionary through reflection and checks each visible bar.
 * A bar above the limit is clamped to it, but only when its character, not a boss, player or
 * mount, is itself on screen and below the limit.
 */
using System;
using System.Collections;
using System.Reflection;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;

namespace EnemyBarOnScreen
{
    [BepInPlugin(Guid, ModName, Version)]
    public class Plugin : BaseUnityPlugin
    {
        public const string Guid = "EnemyBarOnScreen";
        public const string ModName = "EnemyBarOnScreen";
        public const string Version = "1.0.4";

        internal static ConfigEntry<bool> Enabled;
        internal static ConfigEntry<float> TopMargin;

        private void Awake()
        {
            Enabled = Config.Bind("General", "Enabled", true, "Turns the mod on or off.");
            // The accepted range keeps the margin between 3 and 50 percent, so the limit lies
            // between 50% and 97% of the screen height.
            TopMargin = Config.Bind(
                "General",
                "TopMarginPercent",
                10f,
                new ConfigDescription(
                    "How far below the top edge of the screen the health bar stops, in percent " +
                    "of the screen height. Raise it if the bar's name text is cut off or " +
                    "overlaps your hotbar.",
                    new AcceptableValueRange<float>(3f, 50f)));

            // Applies the patches declared on UpdateHudsPatch.
            new Harmony(Guid).CreateClassProcessor(typeof(UpdateHudsPatch)).Patch();
        }
    }

    // ---------------------------------------------------------------------------------------
    // Keeps the floating enemy health bars from leaving the top of the screen.
    //
    // The game still decides when a bar is shown and where it goes; once it has done so, any
    // visible bar that sits above the configured margin is moved down to that margin.
    // ---------------------------------------------------------------------------------------
    [HarmonyPatch(typeof(EnemyHud), nameof(EnemyHud.UpdateHuds))]
    internal static class UpdateHudsPatch
    {
        /// <summary>
        /// These fields are resolved once, when the class is first used, and are then reused for
        /// every bar on every frame.
        /// </summary>
        private static readonly FieldInfo hudsField =
            AccessTools.Field(typeof(EnemyHud), "m_huds");

        private static readonly Type hudDataType =
            AccessTools.Inner(typeof(EnemyHud), "HudData");

        private static readonly FieldInfo characterField =
            AccessTools.Field(hudDataType, "m_character");

        private static readonly FieldInfo guiField =
            AccessTools.Field(hudDataType, "m_gui");

        private static readonly FieldInfo isMountField =
            AccessTools.Field(hudDataType, "m_isMount");

        // Runs after the game has updated every bar. Only where bars are drawn is changed.
        private static void Postfix(EnemyHud __instance)
        {
            // The setting is read on every call, so turning it off stops the clamping without
            // removing the patch.
            if (!Plugin.Enabled.Value) return;

            // Private dictionary of every bar the game keeps.
            // The dictionary is read without generics because the type of its values is private,
            // which is why its fields are read through reflection.
            var huds = hudsField.GetValue(__instance) as IDictionary;
            if (huds == null) return;

            var cam = Utils.GetMainCamera();
            if (cam == null) return;

            // Screen y counts up from the bottom, so at a height of 1080 and a 10% margin the
            // limit is 1080 * 0.9 = 972.
            float topLimit = Screen.height * (1f - Plugin.TopMargin.Value / 100f);

            // Bosses, players and mounts are left where they are.
            foreach (var data in huds.Values)
            {
                var gui = guiField.GetValue(data) as GameObject;
                if (gui == null || !gui.activeSelf) continue;       // no bar on screen
                if ((bool)isMountField.GetValue(data)) continue;    // a mount: leave it in place

                var character = characterField.GetValue(data) as Character;
                if (character == null || character.IsBoss() || character.IsPlayer()) continue;

                var t = gui.transform;
                Vector3 pos = t.position;
                if (pos.z <= 0f) continue;        // behind the camera
                if (pos.y <= topLimit) continue;  // already below the limit

                // Only bars whose character is itself on screen and below the limit are moved.
                Vector3 ownerScreen = Utils.WorldToScreenPointScaled(cam, character.transform.position);
                if (ownerScreen.z <= 0f) continue;
                if (ownerScreen.y >= topLimit) continue;

                // Only y changes, so the bar keeps its horizontal place. The game sets the
                // position again on each update, so this clamp is applied again every frame.
                pos.y = topLimit;
                t.position = pos;
            }
        }
    }
}
