/*
 * Owns the clock HUD. It builds a TimeDialog from the current settings, opens it, and wires a
 * toggle hotkey whose binding is loaded from a per-mod JSON file or from a default. The dialog
 * calls back into GetCurrentOnlinePlayers on each tick. Settings changes are pushed into the
 * dialog and force an immediate redraw, and the hotkey mapping in use is written back to the file
 * when the player leaves the world.
 */
using hudclock.src.busineslogic;
using hudclock.src.ui;
using hudlock.src.ui;
using ProtoBuf;
using System;
using Vintagestory.API.Client;
using Vintagestory.API.Common;
using Vintagestory.API.Config;

namespace hudlock.src.busineslogic {
	public class TimeDialogController : AbstractLoadSaveKeybinding{
		private readonly ICoreClientAPI clientAPI;
		private readonly TimeDialog dialog;
		private readonly ClockModSettingsController settingsController;
		private readonly string fileName = "hudclock.timedialog.json";

		public TimeDialogController(ICoreClientAPI clientAPI, bool isSingleplayer, ClockModSettingsController settings) {
			this.clientAPI = clientAPI;
			this.settingsController = settings;
			// Multiplayer is the inverse of the single-player flag. The online-player row appears
			// only when this flag and the setting are both true.
			this.dialog = new TimeDialog(clientAPI, this)
				.WithIsMultiplayer(!isSingleplayer)
				.WithShowPlayers(settings.ModSettings.IsOnlinePlayersDisplayEnabled)
				.WithFahrenheit(settings.ModSettings.ShowTemperatureAsFahrenheit)
				.Build();
			dialog.TryOpen();
			InitKeyBinding();
			settingsController.SettingsUpdated += SettingsUpdate;
		}
		
		private void SettingsUpdate(object sender, EventArgs e) {
			dialog.ShowOnlinePlayers = settingsController.ModSettings.IsOnlinePlayersDisplayEnabled;
			dialog.ShowFahrenheit = settingsController.ModSettings.ShowTemperatureAsFahrenheit;
			// Redraws at once instead of waiting for the next 5-second tick.
			dialog.TickClient(0);
		}

		public int GetCurrentOnlinePlayers() {
			return clientAPI.World.AllOnlinePlayers.Length;
		}

		private void InitKeyBinding() {
			SharedLibrary.KeyBindSave keyBindSave = LoadOrCreateKeyBinding(clientAPI, fileName, HUDClockMod.MOD_ID);
			// The loaded key code and the Alt, Ctrl and Shift flags become the hotkey
			// registration, so a rebinding saved on leave returns on the next join.
			clientAPI.Input.RegisterHotKey(dialog.ToggleKeyCombinationCode, Lang.Get(UiResources.KEYBIND_TIME_DIALOG_TITLE), (GlKeys)keyBindSave.KeyCode, HotkeyType.GUIOrOtherControls, keyBindSave.UseAlt, keyBindSave.UseCtrl, keyBindSave.UseShift);
			clientAPI.Input.SetHotKeyHandler(dialog.ToggleKeyCombinationCode, dialog.ToggleVisible);
			clientAPI.Event.LeaveWorld += OnLeaveWorld;
		}

		private void OnLeaveWorld() {
			clientAPI.World.Logger.Event("TimeDialogController::onLeaveWorld");
			// Saves the mapping currently set in the game's controls rather than the one loaded,
			// which keeps any in-game rebinding.
			SaveKeyBindingToFile(clientAPI, clientAPI.Input.GetHotKeyByCode(dialog.ToggleKeyCombinationCode).CurrentMapping, fileName, HUDClockMod.MOD_ID);
		}

		protected override SharedLibrary.KeyBindSave DefaultKeyBinding() {
			SharedLibrary.KeyBindSave keyBindSave = new SharedLibrary.KeyBindSave();
			// Default binding on the U key.
			AssignBinding(keyBindSave, (int)GlKeys.U, false, true, false);
			return keyBindSave;
		}
	}
}
