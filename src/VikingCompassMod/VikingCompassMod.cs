/*
 * Registers a craftable compass item loaded from an embedded asset bundle, and shows an on-screen
 * compass whose arrow follows the local player's facing while that compass is in the right hand.
 * Awake fills the static asset field that the Harmony patch and Compass_UI later read, so it must
 * run first. FixedUpdate polls on each physics step to show or hide the UI, while a coroutine
 * started by Compass_UI.Init turns the arrow every frame and plays a clip after each 90 degrees of
 * accumulated turning.
 */
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using HarmonyLib;
using ItemManager;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace VikingCompassMod
{

    [BepInPlugin(GUID, PluginName, PluginVersion)]
    public class VikingCompassMod: BaseUnityPlugin
    {
        private void Awake()
        {
            EnableCompassSound = Config.Bind("General", "Enable Compass Sound", true, "Enable/Disable the compass sound");
            // Set before Compass_UI.Init, which starts its coroutine on this instance.
            _instance = this;
            asset = GetAssetBundle("vikingcompassmod");
            Compass_GO = asset.LoadAsset<GameObject>("VikingCompass");
            Item compass = new Item(Compass_GO, false);
            compass.Name.English("Compass");
            compass.Description.English("A compass that shows you directions");
            compass.CraftAmount = 1;
            compass.Crafting.Add(CraftingTable.Workbench, 1);
            compass.RequiredItems.Add("Wood", 5);
            compass.RequiredItems.Add("Bronze", 2);
            Compass_UI.Init();
            // Applies the AudioMan patch; AUsrc and Clip stay null until the game's AudioMan.Awake
            // runs.
            new Harmony(GUID).PatchAll();
        }

        private static AssetBundle GetAssetBundle(string filename)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            // Single throws unless exactly one embedded resource name ends with the file name.
            string name = executingAssembly.GetManifestResourceNames().Single(str => str.EndsWith(filename));
            using (Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(name))
                return AssetBundle.LoadFromStream(manifestResourceStream);
        }

        /// <summary>
        /// Compares the right-hand item's drop prefab to the loaded compass prefab by reference;
        /// callers must ensure the local player exists.
        /// </summary>
        private bool HasCompass()
        {
            var rightItem = Player.m_localPlayer.m_rightItem;
            if (rightItem != null && rightItem.m_dropPrefab == Compass_GO)
            {
                return true;
            }
            return false;
        }

        private void FixedUpdate()
        {
            // With no local player, the UI is hidden and the held-item check is skipped.
            if (!Player.m_localPlayer)
            {
                if (Compass_UI.IsVisible()) Compass_UI.Hide();
                return;
            }

            if (HasCompass())
            {
                if (!Compass_UI.IsVisible()) Compass_UI.Show();
            }
            else
            {
                if (Compass_UI.IsVisible()) Compass_UI.Hide();
            }
        }

        [HarmonyPatch(typeof(AudioMan), "Awake")]
        private static class AudioMan_Awake_Patch
        {
            private static void Postfix(AudioMan __instance)
            {
                // The AudioSource is added to BepInEx's manager object, not to AudioMan.
                AUsrc = Chainloader.ManagerObject.AddComponent<AudioSource>();
                Clip = asset.LoadAsset<AudioClip>("ArrowSoundViking");
                // Zero spatial blend and bypassed effects make the clip play as flat 2D sound,
                // unaffected by position or reverb.
                AUsrc.reverbZoneMix = 0f;
                AUsrc.spatialBlend = 0f;
                AUsrc.bypassListenerEffects = true;
                AUsrc.bypassEffects = true;
                AUsrc.volume = 0.8f;
                // Takes the first group matching "Master"; indexing throws if none match.
                AUsrc.outputAudioMixerGroup = __instance.m_masterMixer.FindMatchingGroups("Master")[0];
            }
        }

        private static class Compass_UI
        {
            private static GameObject UI;
            private static Transform Arrow;
            /// <summary>
            /// Degrees the arrow has turned since the last clip; reset on show and hide.
            /// </summary>
            private static float degreesTurned = 0f;

            public static void Init()
            {
                UI = GameObject.Instantiate(asset.LoadAsset<GameObject>("Compass_UI"));
                Arrow = UI.transform.Find("Canvas/BG/Arrow");
                UnityEngine.Object.DontDestroyOnLoad(UI);
                UI.SetActive(false);
                _instance.StartCoroutine(RotateCompass());
            }

            public static bool IsVisible()
            {
                return UI && UI.activeSelf;
            }

            private static IEnumerator RotateCompass()
            {
                degreesTurned = 0f;
                for (;;)
                {
                    if (Player.m_localPlayer &&  IsVisible())
                    {
                        // Facing yaw θ gives a quaternion (0, sin θ/2, 0, cos θ/2); moving the
                        // negated y into z yields a rotation of -θ about the screen axis, so
                        // facing 90° puts the arrow at 270°.
                        Quaternion rot = Quaternion.LookRotation(Player.m_localPlayer.transform.forward);
                        rot.x = 0f;
                        rot.z = -rot.y;
                        rot.y = 0f;
                        float zPrev = Arrow.rotation.eulerAngles.z;
                        // t = deltaTime*2 eases toward the target; at 60 fps about 3.3% of the
                        // remaining angle is covered each frame.
                        Arrow.rotation = Quaternion.Slerp(Arrow.rotation, rot, Time.deltaTime * 2f);
                        float zNext = Arrow.rotation.eulerAngles.z;
                        // DeltaAngle handles wrap-around (359° to 1° counts as 2°), and Abs makes
                        // turns in either direction add up.
                        degreesTurned += Mathf.Abs(Mathf.DeltaAngle(zNext, zPrev));
                        // Only one clip plays per crossing, so about 180° of turning gives two
                        // clips.
                        if (degreesTurned >= 90f)
                        {
                            degreesTurned = 0f;
                            if (EnableCompassSound.Value)
                            {
                                AUsrc.PlayOneShot(Clip);
                            }
                        }
                    }
                    // Yields each frame, so the loop runs for as long as the plugin's coroutine
                    // lives.
                    yield return null;
                }
            }

            public static void Show()
            {
                degreesTurned = 0f;
                UI.SetActive(true);
                // Resetting to identity makes the arrow swing from upright toward the heading, and
                // that swing counts toward degreesTurned.
                Arrow.rotation = Quaternion.identity;
            }

            public static void Hide()
            {
                degreesTurned = 0f;
                UI.SetActive(false);
                Arrow.rotation = Quaternion.identity;
            }
        }

        private const string GUID = "com.vikingcompassmod";
        private const string PluginName = "Viking Compass Mod";
        private const string PluginVersion = "1.0.0";
        private static AssetBundle asset;
        private static VikingCompassMod _instance;
        private static GameObject Compass_GO;
        private static AudioSource AUsrc;
        private static AudioClip Clip;
        private static ConfigEntry<bool> EnableCompassSound;
    }
}
