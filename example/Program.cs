// The start: the host's part (the game and BepInEx), printing what came back.
using System;
using System.Linq;
using BepInEx.Bootstrap;
using UnityEngine;

// The plugin is added to an active object, so its Awake runs inside AddComponent, before any line
// below.
Chainloader.ManagerObject = new GameObject("BepInEx_Manager");
// Bind returns the entry already bound under this section and key, so the false default here is
// ignored; the first printed line reads sound True because that entry already held true.
var sound = Chainloader.ManagerObject.AddComponent<VikingCompassMod.VikingCompassMod>().Config.Bind("General", "Enable Compass Sound", false, "");
Add<AudioMan>("_GameMain");
// ZNetScene must wake before ObjectDB, since the recipe registration run when ObjectDB wakes looks
// up its station prefab through ZNetScene.instance.
Add<ZNetScene>("_ZNetScene", scene => scene.m_prefabs.Add(Add<CraftingStation>("piece_workbench").gameObject));
// Wood and Bronze go into m_items before the object wakes, so recipe resources named after them
// resolve.
ObjectDB objectDB = Add<ObjectDB>("_ObjectDB", db => db.m_items.AddRange(new[] { Add<ItemDrop>("Wood").gameObject, Add<ItemDrop>("Bronze").gameObject }));
Player player = Add<Player>("Player");
// With no item held and zero frames run, this prints UI hidden, clicks 0.
Step($"Viking Compass Mod loaded, sound {sound.Value}", null, 0);
foreach (Recipe r in objectDB.m_recipes)
    Console.WriteLine($"Recipe: {r.m_amount} {r.m_item.m_itemData.m_shared.m_name} at {r.m_craftingStation.gameObject.name} level {r.m_minStationLevel} ({(r.m_enabled ? "on" : "off")}) from "
        + string.Join(", ", r.m_resources.Select(q => $"{q.m_resItem.gameObject.name} {q.m_amount}+{q.m_amountPerLevel}")));
Step("Holding the compass, facing east", "VikingCompass");
Step("Turned round", "VikingCompass", 300, -1f);
sound.Value = false;
Step("Sound off, turned again", "VikingCompass");
Step("Holding Wood", "Wood");
Step("The compass again, a frame on", "VikingCompass", 1);
Step("No local player", null);

// As in Unity, an inactive object's components wake when it is set active.
static T Add<T>(string name, Action<T> fill = null) where T : Component
{
    var obj = new GameObject(name);
    obj.SetActive(false);
    T component = obj.AddComponent<T>();
    // fill runs while the object is inactive, so the component's Awake, and any patch on it, sees
    // the filled lists.
    fill?.Invoke(component);
    obj.SetActive(true);
    return component;
}

void Step(string what, string held, int frames = 300, float east = 1f)
{
    // A null held item also clears the local player, which is what the last step relies on.
    Player.m_localPlayer = held == null ? null : player;
    player.m_rightItem = new() { m_dropPrefab = objectDB.GetItemPrefab(held) };
    player.transform.forward = new() { x = east };
    // At 1/60 s per frame, the default 300 frames span five seconds.
    for (int frame = 0; frame < frames; frame++) MonoBehaviour.RunFrame(1f / 60f);
    // Instantiate names its copy with a (Clone) suffix, and Find sees only active objects.
    GameObject ui = GameObject.Find("Compass_UI(Clone)");
    Console.WriteLine($"{what}: UI {(ui ? $"shown, arrow z {ui.transform.Find("Canvas/BG/Arrow").rotation.eulerAngles.z:0.0}" : "hidden")}, clicks {Chainloader.ManagerObject.GetComponent<AudioSource>().played.Count}");
}
