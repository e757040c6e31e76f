using System;
using hudclock.src.model;
using hudclock.src.ui;
using Vintagestory.API.Client;
using Vintagestory.API.Config;

namespace hudclock.src.busineslogic {
    public class ClockModSettingsController {
        private readonly ICoreClientAPI capi;
        private readonly ModSettingsDialog dialog;
        private readonly string fileName = "hudclock.settings.json";

        public ModSettings ModSettings { get; private set; }

        public event EventHandler SettingsUpdated;

        /// <summary>
        /// Loads the stored settings, or the defaults when none are stored, and registers the
        /// settings dialog's hotkey, Ctrl+Shift+U.
        /// </summary>
        public ClockModSettingsController(ICoreClientAPI capi) {
            this.capi = capi;
            ModSettings = capi.LoadModConfig<ModSettings>(fileName) ?? new ModSettings();
            dialog = new ModSettingsDialog(capi, this);
            capi.Input.RegisterHotKey(dialog.ToggleKeyCombinationCode, Lang.Get(UiResources.CAPTION_OPEN_MOD_SETTINGS), GlKeys.U, HotkeyType.GUIOrOtherControls, false, true, true);
            capi.Input.SetHotKeyHandler(dialog.ToggleKeyCombinationCode, dialog.ToggleVisible);
        }

        /// <summary>
        /// Stores the settings and tells the HUD controllers to apply them.
        /// </summary>
        public void OnSettingsUpdated() {
            capi.StoreModConfig(ModSettings, fileName);
            SettingsUpdated?.Invoke(this, EventArgs.Empty);
        }
    }
}
