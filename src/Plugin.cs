/*
 * Registers the mod's settings in the in-game config menu and creates a hidden object that carries
 * ArmMover for the whole session. ArmMover reads these settings every frame.
 */
using BepInEx;
using BepInEx.Logging;
using PluginConfig.API;
using PluginConfig.API.Fields;
using UnityEngine;

namespace ArmPositionClassic
{
    [BepInPlugin("com.yourname.armposition.classic", "Custom Arm Position Classic", "1.2.0")]
    [BepInDependency("com.eternalUnion.pluginConfigurator")]
    public class Plugin : BaseUnityPlugin
    {
        internal static ManualLogSource Log;

        /// <summary>
        /// These static fields are shared with ArmMover. It reads each .value every LateUpdate, so
        /// a change in the menu takes effect on the next frame.
        /// </summary>
        internal static BoolField ModEnabled;
        internal static BoolField MoveWhiplash;
        internal static FloatField PosX, PosY, PosZ;
        internal static FloatField RotX, RotY, RotZ;

        private void Awake()
        {
            Log = Logger;

            PluginConfigurator config = PluginConfigurator.Create(
                "Custom Arm Position Classic", "com.yourname.armposition.classic");

            ModEnabled = new BoolField(config.rootPanel, "Mod enabled", "mod_enabled", true);
            MoveWhiplash = new BoolField(config.rootPanel, "Move Whiplash (green arm) too", "move_whiplash", true);
            // The offsets are clamped to -20..20 and added to the arm's local position. Rotations
            // are clamped to -180..180 degrees.
            PosX = new FloatField(config.rootPanel, "Position X: right (+) / left (-)", "pos_x", 0.10f, -20f, 20f);
            PosY = new FloatField(config.rootPanel, "Position Y: up (+) / down (-)", "pos_y", -0.20f, -20f, 20f);
            PosZ = new FloatField(config.rootPanel, "Position Z: forward (+) / back (-)", "pos_z", 0.30f, -20f, 20f);
            RotX = new FloatField(config.rootPanel, "Rotation X, degrees (pitch)", "rot_x", 0f, -180f, 180f);
            RotY = new FloatField(config.rootPanel, "Rotation Y, degrees (yaw)", "rot_y", 0f, -180f, 180f);
            RotZ = new FloatField(config.rootPanel, "Rotation Z, degrees (roll)", "rot_z", 0f, -180f, 180f);

            GameObject go = new GameObject("ArmPositionClassic");
            // HideAndDontSave keeps the object out of the hierarchy and out of saved scenes.
            // DontDestroyOnLoad keeps it, and so ArmMover, alive across scene loads.
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);
            go.AddComponent<ArmMover>();

            Logger.LogInfo("Custom Arm Position Classic loaded!");
        }
    }
}
