// Stand-in for the game's own classes: the members that the plugin and its library use.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class Player : MonoBehaviour
{
    public static Player m_localPlayer;
    public ItemDrop.ItemData m_rightItem;
}

public class ItemDrop : MonoBehaviour
{
    public ItemData m_itemData = new();

    public class ItemData
    {
        public GameObject m_dropPrefab;
        public SharedData m_shared = new();

        public class SharedData
        {
            public string m_name, m_description;
        }
    }
}

public class AudioMan : MonoBehaviour
{
    public AudioMixer m_masterMixer = new();
    private void Awake() { }
}

public class ObjectDB : MonoBehaviour
{
    public List<GameObject> m_items = new();
    public List<Recipe> m_recipes = new();
    private void Awake() { }
    public GameObject GetItemPrefab(string name) => m_items.Find(item => item.name == name);
}

public class ZNetScene : MonoBehaviour
{
    public static ZNetScene instance;
    public List<GameObject> m_prefabs = new();
    private void Awake() => instance = this;
    public GameObject GetPrefab(string name) => m_prefabs.Find(prefab => prefab.name == name);
}

public class Recipe : ScriptableObject
{
    public ItemDrop m_item;
    public int m_amount, m_minStationLevel;
    public bool m_enabled;
    public CraftingStation m_craftingStation;
    public Piece.Requirement[] m_resources;
}

public class Piece
{
    public class Requirement
    {
        public ItemDrop m_resItem;
        public int m_amount, m_amountPerLevel;
    }
}

public class CraftingStation : MonoBehaviour
{
}
