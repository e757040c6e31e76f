/*
 * Drives the HUD clock mod through a fake game client and checks what it shows, logs and stores.
 * Start builds a fresh client with a fixed world state, optionally registers two land claims, then
 * creates the mod by reflection, starts it and fires player-ready. The tests then move time, the
 * player, the calendar or storm data, press hotkeys and click settings controls, and read back the
 * open dialogs' texts. Calling Start twice in one test reuses the same config directory, which is
 * how persistence across sessions is checked.
 */
using System;
using System.IO;
using System.Linq;
using hudclock.src.busineslogic;
using Vintagestory.API.Client;
using Vintagestory.API.Common;
using Vintagestory.API.MathTools;
using Vintagestory.GameContent;
using Xunit;

// One class: the mod's MessangerUnit and the game's Lang are static, so these tests must not run in parallel.
public class ModTests : IDisposable {
    /// <summary>
    /// A new unique temp path for each test instance, shared by every Start in that test and
    /// removed in Dispose.
    /// </summary>
    private readonly string config = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
    /// <summary>
    /// Toggles the clock: pressing it while the clock is open closes it.
    /// </summary>
    private static readonly KeyCombination CtrlU = new KeyCombination { KeyCode = (int)GlKeys.U, Ctrl = true };
    /// <summary>
    /// Copy of Ctrl+U with Shift added; opens the settings dialog, and pressing it again closes it.
    /// </summary>
    private static readonly KeyCombination CtrlShiftU = CtrlU with { Shift = true };

    /// <summary>
    /// Recursive delete, so settings and key bindings stored by one test never reach another.
    /// </summary>
    public void Dispose() => Directory.Delete(config, true);

    // A spring world at 20 °C, the player at 0,0,0, a storm due on day 98; Alice's and Bob's claims on the addon.
    private ClientApi Start(bool multiplayer = false, bool addon = true, double playerX = 0) {
        var game = new ClientApi(AppContext.BaseDirectory, config) { IsSinglePlayer = !multiplayer };
        // Three slots give the expected "Online players: 3".
        game.World.AllOnlinePlayers = new IClientPlayer[3];
        game.World.BlockAccessor.Temperature = 20;
        // With the storm on day 98 this leaves 98 - 94.5 = 3.5 days, the figure the storm HUD
        // shows.
        game.World.Calendar.TotalDays = 94.5;
        game.World.Player.Entity.Pos.X = playerX;
        game.ModLoader.GetModSystem<SystemTemporalStability>().StormData.nextStormTotalDays = 98;
        // Alice's claim spans x 10 to 20 and Bob's x 30 to 40, so a player at 15 is in Alice's, at
        // 25 in neither and at 35 in Bob's.
        if (addon) new ClaimServerAddon(game.Server).Claims.AddRange(new[] {
            ("Alice", new BlockPos(10, 0, 0), new BlockPos(20, 0, 0)), ("Bob", new BlockPos(30, 0, 0), new BlockPos(40, 0, 0)) });
        var mod = (ModSystem)Activator.CreateInstance(typeof(MessangerUnit).Assembly.GetType("hudlock.src.HUDClockMod"));
        // Player-ready is fired only after StartClientSide, so handlers the mod registers there
        // receive it.
        mod.StartClientSide(game);
        game.Event.FirePlayerReady();
        return game;
    }

    /// <summary>
    /// Null when no open dialog has this toggle code, which the tests use to mean "closed".
    /// </summary>
    private static GuiDialog Dialog(ClientApi game, string code) => game.Gui.OpenedGuis.FirstOrDefault(dialog => dialog.ToggleKeyCombinationCode == code);
    /// <summary>
    /// The null-conditional passes null through for a closed dialog.
    /// </summary>
    private static string[] Texts(ClientApi game, string code) => Dialog(game, code)?.SingleComposer.Texts.ToArray();

    private static GuiComposer OpenSettings(ClientApi game) {
        game.Input.Press(CtrlShiftU);
        return Dialog(game, "modSettingsDialog").SingleComposer;
    }

    [Fact]
    public void PlayerReadyTwiceStartsOnceAndLeavingGivesFreshChannels() {
        var game = Start();
        // A second player-ready must not add a second clock or more hotkeys.
        game.Event.FirePlayerReady();
        game.AdvanceTime(5000);
        Assert.Single(game.Gui.OpenedGuis, dialog => dialog.ToggleKeyCombinationCode == "TimeDialog");
        Assert.Equal(2, game.Input.HotKeys.Count);
        Assert.Equal(2, Texts(game, "TimeDialog").Length); // single player: no online-players row
        var messanger = MessangerUnit.GetInstance();
        game.Event.FireLeaveWorld();
        Start(addon: false);
        Assert.NotSame(messanger, MessangerUnit.GetInstance());
        // After leaving the world, a new start gets a new messenger whose channel is not
        // connected, because no server addon is registered.
        Assert.False(MessangerUnit.GetInstance().RequestChannel.Connected);
    }

    [Fact]
    public void ClockShowsSeasonTemperatureDateAndOnlinePlayers() {
        var game = Start(multiplayer: true);
        game.AdvanceTime(5000);
        Assert.Equal(new[] { "Spring, 20.0 °C", game.World.Calendar.PrettyDate(), "Online players: 3" }, Texts(game, "TimeDialog"));
        game.World.Calendar = null; // not loaded yet: the tick warns instead of throwing
        game.AdvanceTime(5000);
        Assert.Contains("Warning: TickTack calendar is not loaded yet", game.Logger.Lines);
        // The clock is open at this point, so Ctrl+U closes it.
        game.Input.Press(CtrlU);
        Assert.Null(Dialog(game, "TimeDialog"));
    }

    [Fact]
    public void ReboundClockKeySurvivesNewStart() {
        var game = Start();
        var altK = new KeyCombination { KeyCode = (int)GlKeys.K, Alt = true };
        game.Input.GetHotKeyByCode("TimeDialog").CurrentMapping = altK;
        game.Event.FireLeaveWorld();
        game = Start();
        // The clock opens at start; it stays open here, showing that Ctrl+U is no longer bound
        // after the rebinding was reloaded.
        game.Input.Press(CtrlU);
        Assert.NotNull(Dialog(game, "TimeDialog"));
        game.Input.Press(altK);
        Assert.Null(Dialog(game, "TimeDialog"));
    }

    [Fact]
    public void SettingsReachTheClockAtOnceAndAreStored() {
        var game = Start();
        var settings = OpenSettings(game);
        // Defaults: Celsius, online players shown, claimed area shown.
        Assert.Equal(new[] { false, true, true }, new[] { "ToggleFahrenheit", "ToggleShowOnlinePlayer", "ToggleShowClaimedArea" }.Select(key => settings.GetSwitch(key).On));
        settings.GetSwitch("ToggleFahrenheit").Click();
        settings.Get("titlebar").Click();
        Assert.Null(Dialog(game, "modSettingsDialog"));
        // 20 °C × 9/5 + 32 = 68 °F, read without advancing time, so the change applies at once.
        Assert.Equal("Spring, 68.0 °F", Texts(game, "TimeDialog")[0]);
        // A second start reads the same config directory and finds Fahrenheit still on.
        Assert.True(OpenSettings(Start()).GetSwitch("ToggleFahrenheit").On);
    }

    [Fact]
    public void ClaimOverlayFollowsThePlayerAndTheSetting() {
        var game = Start(playerX: 15);
        Assert.Equal(new[] { "Claimed by Alice" }, Texts(game, "ClaimedAreaHud"));
        game.AdvanceTime(250); // moved below the storm HUD
        Assert.Equal(2 * GuiStyle.DialogToScreenPadding, Dialog(game, "ClaimedAreaHud").SingleComposer.Bounds.absOffsetY);
        // x = 25 lies between the two claims, so the overlay closes.
        game.World.Player.Entity.Pos.X = 25;
        game.AdvanceTime(5000);
        Assert.Null(Dialog(game, "ClaimedAreaHud"));
        game.World.Player.Entity.Pos.X = 35;
        game.AdvanceTime(5000);
        Assert.Equal(new[] { "Claimed by Bob" }, Texts(game, "ClaimedAreaHud"));
        OpenSettings(game).GetSwitch("ToggleShowClaimedArea").Click();
        // Closes the settings dialog after the switch change.
        game.Input.Press(CtrlShiftU);
        game.AdvanceTime(5000);
        Assert.Null(Dialog(game, "ClaimedAreaHud"));
    }

    [Fact]
    public void ClaimRequestWithoutServerAddonWarns() {
        var game = Start(addon: false, playerX: 15);
        game.AdvanceTime(5000);
        // Without the addon, the warning appears exactly twice.
        Assert.Equal(2, game.Logger.Lines.Count(line => line == "Warning: Request channel not connected"));
        Assert.Null(Dialog(game, "ClaimedAreaHud"));
    }

    [Fact]
    public void StormHudFollowsTheDisplaySetting() {
        var game = Start();
        Assert.Equal(new[] { "Temporal storm in 3.5 days" }, Texts(game, "StormHud"));
        OpenSettings(game).GetDropDown("ToggleStormDialogState").Pick(1); // Approaching
        game.Input.Press(CtrlShiftU);
        // A storm 3.5 days away does not count as approaching, so the HUD is hidden.
        Assert.Null(Dialog(game, "StormHud"));
        // Now 98 - 97.5 = 0.5 days remain.
        game.World.Calendar.TotalDays = 97.5;
        game.AdvanceTime(5000);
        Assert.Equal(new[] { "Temporal storm in 0.5 days" }, Texts(game, "StormHud"));
        game.ModLoader.GetModSystem<SystemTemporalStability>().StormData.nowStormActive = true;
        game.AdvanceTime(5000);
        Assert.Equal(new[] { "Temporal storm active" }, Texts(game, "StormHud"));
        // Never hides the HUD even while a storm is active.
        OpenSettings(game).GetDropDown("ToggleStormDialogState").Pick(2); // Never
        game.Input.Press(CtrlShiftU);
        Assert.Null(Dialog(game, "StormHud"));
    }
}
