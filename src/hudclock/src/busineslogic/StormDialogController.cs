/*
 * Keeps the storm HUD's text and visibility current. It reads the temporal stability system's
 * storm data once on construction, then every 5 seconds, and again whenever the settings
 * controller reports a change. Each pass rewrites the single line of text first, then opens or
 * closes the dialog according to the chosen display state.
 */
using System;
using System.Globalization;
using hudclock.src.model;
using hudclock.src.ui;
using Vintagestory.API.Client;
using Vintagestory.API.Config;
using Vintagestory.GameContent;

namespace hudclock.src.busineslogic {
    internal class StormDialogController {
        private readonly ICoreClientAPI capi;
        private readonly StormDialog dialog;
        private readonly ClockModSettingsController settingsController;

        public StormDialogController(ICoreClientAPI capi, ClockModSettingsController settings) {
            this.capi = capi;
            this.settingsController = settings;
            this.dialog = new StormDialog(capi);
            settingsController.SettingsUpdated += SettingsUpdate;
            // The first pass runs at once, so the HUD has its text and state without waiting for
            // the first 5-second tick.
            TickClient(0);
            capi.Event.RegisterGameTickListener(TickClient, 5000);
        }

        private void SettingsUpdate(object sender, EventArgs e) {
            TickClient(0);
        }

        /// <summary>
        /// Shows the storm state per the setting: Always, Approaching only while a storm is active
        /// or due within 1 day, Never not at all. Until the calendar is loaded the HUD stays as it is.
        /// </summary>
        private void TickClient(float gameTick) {
            if (capi.World.Calendar == null) return;
            var stormData = capi.ModLoader.GetModSystem<SystemTemporalStability>().StormData;
            // With nextStormTotalDays 98 and TotalDays 94.5 this gives 3.5, shown as "3.5": the
            // invariant culture always gives a dot as the decimal point. It turns negative once
            // the storm's start has passed.
            double daysLeft = stormData.nextStormTotalDays - capi.World.Calendar.TotalDays;
            dialog.UpdateText(stormData.nowStormActive
                ? Lang.Get(UiResources.CAPTION_STORM_ACTIVE)
                : Lang.Get(UiResources.CAPTION_STORM_APPROACHING, daysLeft.ToString("0.0", CultureInfo.InvariantCulture)));

            var state = settingsController.ModSettings.ShowStormDialogState;
            // Never matches neither branch, so it always closes. Approaching with 3.5 days left
            // and no active storm hides the HUD; at 0.8 days it shows it.
            bool show = state == StormDialogDisplayState.Always
                || (state == StormDialogDisplayState.Approaching && (stormData.nowStormActive || daysLeft <= 1));
            if (show) {
                // The IsOpened checks open or close the dialog only when its state actually has to
                // change on this pass.
                if (!dialog.IsOpened()) dialog.TryOpen();
            } else {
                if (dialog.IsOpened()) dialog.TryClose();
            }
        }
    }
}
