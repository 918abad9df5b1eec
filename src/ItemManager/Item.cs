/*
 * Turns item definitions into game data when the game's ObjectDB wakes. Each Item adds itself to a
 * static list when constructed. A Harmony postfix on ObjectDB.Awake then calls Register for every
 * listed item against that ObjectDB. Register copies the English texts onto the prefab's ItemDrop,
 * merges craft and upgrade requirements into one resource array, and adds one Recipe per
 * configured station. Items must therefore exist before ObjectDB wakes, and ZNetScene.instance
 * must already hold the station prefabs by then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;

namespace ItemManager;

internal enum CraftingTable
{
    [InternalName("piece_workbench")] Workbench,
    Custom
}

internal class Requirement
{
    public string itemName;
    public int amount;
    public ConfigEntry<int> amountConfig;
}

internal class CraftingStationConfig
{
    public CraftingTable Table;
    public int level;
    public string custom;
}

internal class LocalizeKey
{
    public string english;
    public void English(string text) => english = text;
}

internal class Item
{
    /// <summary>
    /// Never emptied, so each ObjectDB that wakes receives every Item built so far, including those
    /// built with skipRegistering.
    /// </summary>
    private static readonly List<Item> registeredItems = new();
    public readonly GameObject Prefab;
    public readonly ItemRecipe Recipe = new();
    public readonly LocalizeKey Name = new(), Description = new();
    public RequiredResourceList RequiredItems => Recipe.RequiredItems;
    public CraftingStationList Crafting => Recipe.Crafting;
    public int CraftAmount { get => Recipe.CraftAmount; set => Recipe.CraftAmount = value; }
    private readonly bool skipRegistering;

    public Item(GameObject prefab, bool skipRegistering)
    {
        Prefab = prefab;
        this.skipRegistering = skipRegistering;
        registeredItems.Add(this);
    }

    [HarmonyPatch(typeof(ObjectDB), "Awake")]
    private static class ObjectDB_Awake_Patch
    {
        private static void Postfix(ObjectDB __instance) => registeredItems.ForEach(item => item.Register(__instance));
    }

    private void Register(ObjectDB objectDB)
    {
        // skipRegistering only keeps the prefab out of m_items; the texts and recipes are still
        // set.
        if (!skipRegistering) objectDB.m_items.Add(Prefab);
        ItemDrop itemDrop = Prefab.GetComponent<ItemDrop>();
        // Stays null when English was never called, which is why the test's axe recipe prints an
        // empty name.
        itemDrop.m_itemData.m_shared.m_name = Name.english;
        itemDrop.m_itemData.m_shared.m_description = Description.english;
        List<Requirement> items = RequiredItems.Requirements, upgrades = Recipe.RequiredUpgradeItems.Requirements;
        // Worked case from the test: craft Wood 7 with upgrades Wood 1 and Bronze 4 gives Wood 7+1
        // and Bronze 0+4, with names in first-seen order. Every station's recipe shares this one
        // array.
        Piece.Requirement[] resources = items.Concat(upgrades).Select(r => r.itemName).Distinct().Select(name => new Piece.Requirement
        {
            m_resItem = objectDB.GetItemPrefab(name).GetComponent<ItemDrop>(),
            m_amount = Amount(items, name),
            m_amountPerLevel = Amount(upgrades, name)
        }).ToArray();
        foreach (CraftingStationConfig station in Crafting.Stations)
        {
            Recipe recipe = ScriptableObject.CreateInstance<Recipe>();
            recipe.m_item = itemDrop;
            recipe.m_amount = CraftAmount;
            // A ConfigEntry<bool> left at false turns the recipe off; with no entry the recipe
            // stays on.
            recipe.m_enabled = Recipe.RecipeIsActive == null || Convert.ToBoolean(Recipe.RecipeIsActive.BoxedValue);
            // For a named table, the prefab name comes from the InternalName on the enum field, so
            // Workbench looks up piece_workbench.
            recipe.m_craftingStation = ZNetScene.instance.GetPrefab(station.Table == CraftingTable.Custom ? station.custom
                : typeof(CraftingTable).GetField(station.Table.ToString()).GetCustomAttribute<InternalName>().internalName).GetComponent<CraftingStation>();
            recipe.m_minStationLevel = station.level;
            recipe.m_resources = resources;
            objectDB.m_recipes.Add(recipe);
        }
    }

    /// <summary>
    /// Sums every entry for the name, using a config's value over the fixed amount; a name absent
    /// from the list gives 0.
    /// </summary>
    private static int Amount(List<Requirement> list, string name) => list.Where(r => r.itemName == name).Sum(r => r.amountConfig?.Value ?? r.amount);
}
