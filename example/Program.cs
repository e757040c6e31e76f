// Plays the game's part: loads the mod into the stand-in game, plays a few steps and prints the
// texts of the opened dialogs after each.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Vintagestory.API.Client;
using Vintagestory.API.Common;
using Vintagestory.API.MathTools;
using Vintagestory.GameContent;

string modFolder = AppContext.BaseDirectory;
string configFolder = Path.Combine(Path.GetTempPath(), "hudclock-example-config");
// Removes configs left by an earlier run, so every LoadModConfig returns null and the mod starts
// from its default settings and key bindings.
if (Directory.Exists(configFolder)) Directory.Delete(configFolder, true);

var game = new ClientApi(modFolder, configFolder) { IsSinglePlayer = false };
// Three players online: the local one plus two others.
game.World.AllOnlinePlayers = new IClientPlayer[] { game.World.Player, new ClientPlayer(), new ClientPlayer() };
game.World.BlockAccessor.Temperature = 20;
// With the stub calendar's 30-day months this is month index 3, day index 4, and hour 0.5 × 24 =
// 12.
game.World.Calendar.TotalDays = 94.5; // 5 April, noon: spring
// 98 − 94.5 leaves 3.5 days until the storm. Under the default Always setting the storm HUD
// therefore shows 3.5, while Approaching would hide it.
game.ModLoader.GetModSystem<SystemTemporalStability>().StormData.nextStormTotalDays = 98;
// This position lies outside Alice's claim, which spans X and Z from 0 to 50 only.
game.World.Player.Entity.Pos.X = 100;
game.World.Player.Entity.Pos.Y = 110;
game.World.Player.Entity.Pos.Z = 100;
// The addon registers on the server side, which the ClientApi constructor already linked to
// game.Network as its peer.
var addon = new ClaimServerAddon(game.Server);
// Both corners are inclusive, since OwnerAt compares with <= on every axis.
addon.Claims.Add(("Alice", new BlockPos(0, 0, 0), new BlockPos(50, 255, 50)));

// Prints each opened dialog's toggle code and the texts of its composer; a dialog without a
// composer prints no texts.
void Step(string what) {
    Console.WriteLine("== " + what);
    foreach (var dialog in game.Gui.OpenedGuis)
        Console.WriteLine("   [" + dialog.ToggleKeyCombinationCode + "] " + string.Join(" | ", dialog.SingleComposer?.Texts ?? Enumerable.Empty<string>()));
}

// As the game does: every ModSystem of the mod's assembly is created and started client side.
Assembly mod = Assembly.LoadFrom(Path.Combine(modFolder, "hudclock.dll"));
// IsSubclassOf excludes ModSystem itself, so only the mod's own systems are created.
foreach (Type type in mod.GetTypes().Where(type => type.IsSubclassOf(typeof(ModSystem)))) {
    var system = (ModSystem)Activator.CreateInstance(type);
    // Added to the loader before its start, so GetModSystem can find a system that has already
    // been added.
    game.ModLoader.Systems.Add(system);
    system.StartClientSide(game);
}
// Runs the IsPlayerReady handlers the mod subscribed while it was starting.
game.Event.FirePlayerReady();
Step("player ready");
// 5000 ms runs 100 steps of 50 ms, each adding 3 game seconds, so about 5 game minutes pass. Every
// 5000 ms tick listener fires exactly once, on the last step.
game.AdvanceTime(5000);
Step("5 s later");

// X 10 and Z 10 lie inside Alice's 0-to-50 box, and Y 110 stays within 0 to 255.
game.World.Player.Entity.Pos.X = 10;
game.World.Player.Entity.Pos.Z = 10;
game.AdvanceTime(5000);
Step("walked onto Alice's claim");

// Ctrl+Shift+U is the mapping ClockModSettingsController registers for the settings dialog.
// KeyCombination is a record, so Press matches this fresh instance to that mapping by value.
var settingsKey = new KeyCombination { KeyCode = (int)GlKeys.U, Ctrl = true, Shift = true };
game.Input.Press(settingsKey);
Step("Ctrl+Shift+U");
// Relies on the settings dialog being the most recently opened one, at the end of OpenedGuis. The
// click flips the switch and passes its new value to the switch's handler.
game.Gui.OpenedGuis.Last().SingleComposer.GetSwitch("ToggleFahrenheit").Click();
// The same combination toggles the settings dialog closed again.
game.Input.Press(settingsKey);
Step("Fahrenheit switched on, settings closed");

// Without Shift this combination differs from the settings mapping, so only a hotkey mapped to
// plain Ctrl+U reacts.
game.Input.Press(new KeyCombination { KeyCode = (int)GlKeys.U, Ctrl = true });
Step("Ctrl+U");
// Runs the LeaveWorld handlers first, then the LeftWorld handlers.
game.Event.FireLeaveWorld();
// ReadAllText throws if the mod never wrote the file. The indented JSON is flattened onto one line
// for printing.
Console.WriteLine("== left the world; key binding stored: " + File.ReadAllText(Path.Combine(configFolder, "hudclock.timedialog.json")).Replace("\n", ""));
