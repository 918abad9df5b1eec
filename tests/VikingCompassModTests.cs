using System;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using ItemManager;
using UnityEngine;
using Xunit;

public class VikingCompassModTests
{
    /// <summary>
    /// A static initializer, so the example runs once and every fact reads the same output.
    /// </summary>
    private static readonly string[] lines = RunExample();

    private static string[] RunExample()
    {
        var axe = new GameObject("Axe");
        axe.AddComponent<ItemDrop>();
        var item = new Item(axe, false);
        // A config entry rather than a fixed amount, so Amount takes its value of 7.
        item.RequiredItems.Add("Wood", new ConfigEntry<int> { Value = 7 });
        item.Recipe.RequiredUpgradeItems.Add("Wood", 1);
        item.Recipe.RequiredUpgradeItems.Add("Bronze", 4);
        item.Crafting.Add("piece_workbench", 2);
        item.CraftAmount = 2;
        // A new ConfigEntry<bool> holds false, so this recipe prints as off.
        item.Recipe.RecipeIsActive = new ConfigEntry<bool>();
        var output = new System.IO.StringWriter();
        Console.SetOut(output);
        // Runs the example's top-level statements with an empty argument array, while console
        // output is captured.
        System.Reflection.Assembly.Load("example").EntryPoint.Invoke(null, new object[] { new string[0] });
        return output.ToString().Split(Environment.NewLine);
    }

    [Fact]
    public void Start_BindsTheSettingAndHidesTheUI() => Assert.Equal("Viking Compass Mod loaded, sound True: UI hidden, clicks 0", lines[0]);

    [Fact]
    public void Library_AppliesItsRecipeRules() => Assert.Equal("Recipe: 2  at piece_workbench level 2 (off) from Wood 7+1, Bronze 0+4", lines[1]);

    [Fact]
    public void Compass_IsCraftable() => Assert.Equal("Recipe: 1 Compass at piece_workbench level 1 (on) from Wood 5+0, Bronze 2+0", lines[2]);

    [Fact]
    public void UI_IsShownWhileTheCompassIsHeld()
    {
        Assert.Contains("UI hidden", lines[6]);
        Assert.Contains("UI shown", lines[7]);
        Assert.Contains("UI hidden", lines[8]);
    }

    [Fact]
    public void Arrow_EasesToTheHeading()
    {
        Assert.Contains("z 270.0", lines[3]);
        Assert.Contains("z 357.0", lines[7]);
    }

    [Fact]
    public void Sound_ClicksPer90DegreesWhileOn()
    {
        AudioSource source = Chainloader.ManagerObject.GetComponent<AudioSource>();
        Assert.Equal(0f, source.spatialBlend);
        Assert.Equal("Master", source.outputAudioMixerGroup.name);
        Assert.EndsWith("z 90.0, clicks 2", lines[4]);
        // Turning back with the sound off adds no clicks, so the count stays at 2.
        Assert.EndsWith("z 270.0, clicks 2", lines[5]);
    }
}
