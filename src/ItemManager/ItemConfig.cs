/*
 * Plain data containers for describing an item's recipe: lists of required resources, lists of
 * crafting stations with levels, and a recipe record combining both with an active flag and output
 * amount. The list classes only append entries to public readonly lists; nothing here reads,
 * validates or removes them, so duplicates are kept as given.
 */
using System.Collections.Generic;
using BepInEx.Configuration;
using JetBrains.Annotations;
using UnityEngine;

namespace ItemManager
{
    /// <summary>
    /// Attribute that carries a single string, set once through the constructor and readable from
    /// the readonly field.
    /// </summary>
    internal class InternalName : System.Attribute
    {
        public readonly string internalName;
        public InternalName(string internalName) => this.internalName = internalName;
    }

    [PublicAPI]
    internal class RequiredResourceList
    {
        public readonly List<Requirement> Requirements = new List<Requirement>();
        
        /// <summary>
        /// Each Requirement sets only one of a fixed amount or a config entry; the other field
        /// stays at its default.
        /// </summary>
        public void Add(string itemName, int amount) => Requirements.Add(new Requirement {itemName = itemName, amount = amount});
        public void Add(string itemName, ConfigEntry<int> amountConfig) => Requirements.Add(new Requirement {itemName = itemName, amountConfig = amountConfig});
    }

    [PublicAPI]
    internal class CraftingStationList
    {
        public readonly List<CraftingStationConfig> Stations = new List<CraftingStationConfig>();
        
        public void Add(CraftingTable table, int level) => Stations.Add(new CraftingStationConfig { Table = table, level = level });
        /// <summary>
        /// A custom table is recorded as CraftingTable.Custom, with its name kept separately in the
        /// custom field.
        /// </summary>
        public void Add(string customTable, int level) => Stations.Add(new CraftingStationConfig { Table = CraftingTable.Custom, level = level, custom = customTable });
    }

    [PublicAPI]
    internal class ItemRecipe
    {
        /// <summary>
        /// Initialised with null!, so it holds null until a caller assigns it.
        /// </summary>
        public ConfigEntryBase RecipeIsActive = null!;
        public readonly RequiredResourceList RequiredItems = new RequiredResourceList();
        public readonly RequiredResourceList RequiredUpgradeItems = new RequiredResourceList();
        public readonly CraftingStationList Crafting = new CraftingStationList();
        /// <summary>
        /// Defaults to one item produced per craft.
        /// </summary>
        public int CraftAmount = 1;
    }
}
