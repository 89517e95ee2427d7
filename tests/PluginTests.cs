/*
 * Each test writes a config, runs the plugin's Awake by reflection, adds characters with ShowHud
 * and calls UpdateHuds once. The stub lifts each bar 100 above its character, so a bar left alone
 * reads y + 100.
 */
using System.IO;
using System.Reflection;
using EnemyBarOnScreen;
using UnityEngine;
using Xunit;

public class PluginTests
{
    private readonly EnemyHud hud = new EnemyHud();

    // Writes the config file, then loads the plugin as the loader does.
    private static void Load(string config)
    {
        Directory.CreateDirectory("BepInEx/config");
        File.WriteAllText("BepInEx/config/EnemyBarOnScreen.cfg", "[General]\n" + config);
        // The config file must already be written here, because the stub ConfigFile reads it when
        // Plugin is constructed.
        typeof(Plugin).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new Plugin(), null);
        Utils.MainCamera = new Camera();
    }

    private GameObject Bar(float y, float z = 10f, bool boss = false, bool player = false, bool mount = false)
    {
        var character = new Character { m_boss = boss, m_player = player };
        character.transform.position = new Vector3(100f, y, z);
        return hud.ShowHud(character, mount);
    }

    [Fact]
    public void BarAboveTheLimitIsMovedDownToIt()
    {
        Load("");
        var bar = Bar(900f);
        hud.UpdateHuds();
        // 900 + 100 = 1000 is above 972, which is 1080 × 0.90, the height 10% below the top of the
        // screen.
        Assert.Equal(new Vector3(100f, 972f, 10f), bar.transform.position);
    }

    [Fact]
    public void DisabledLeavesBarsInPlace()
    {
        Load("Enabled = false");
        var bar = Bar(900f);
        hud.UpdateHuds();
        Assert.Equal(1000f, bar.transform.position.y);
    }

    /// <summary>
    /// Each limit is 1080 × (1 − margin/100) with the margin kept in range: 20 gives 864, 80 gives
    /// 540 as 50 would, and 1 gives 1047.6 as 3 would.
    /// </summary>
    [Theory]
    [InlineData("20", 800f, 864f)]
    [InlineData("80", 500f, 540f)]
    [InlineData("1", 1000f, 1047.6f)]
    public void TopMarginMovesTheLimitWithinItsRange(string margin, float y, float limit)
    {
        Load("TopMarginPercent = " + margin);
        var bar = Bar(y);
        hud.UpdateHuds();
        Assert.Equal(limit, bar.transform.position.y, 3);
    }

    [Fact]
    public void SkippedBarsStay()
    {
        Load("");
        var bars = new[] { Bar(900f), Bar(900f, mount: true), Bar(900f, boss: true), Bar(900f, player: true), Bar(900f, -5f), Bar(500f), Bar(990f) };
        bars[0].activeSelf = false;
        hud.UpdateHuds();
        // Hidden, mount, boss, player and negative-depth bars stay at 1000, 600 is already under
        // 972, and the bar at 990 is expected to stay at 1090.
        Assert.Equal(new[] { 1000f, 1000f, 1000f, 1000f, 1000f, 600f, 1090f }, System.Array.ConvertAll(bars, b => b.transform.position.y));

        // With no main camera the bar is also expected to stay at 1000.
        Utils.MainCamera = null;
        var bar = Bar(900f);
        hud.UpdateHuds();
        Assert.Equal(1000f, bar.transform.position.y);
    }
}
