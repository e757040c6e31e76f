/*
 * Builds the claim-area HUD with the stored claim-display setting. On every settings change it
 * hands the new setting to the dialog and calls the dialog's ToggleOpenClose.
 */
using System;
using hudclock.src.ui;
using Vintagestory.API.Client;

namespace hudclock.src.busineslogic {
    internal class ClaimDialogController {
        private readonly ClaimAreaDialog dialog;
        private readonly ClockModSettingsController settingsController;

        public ClaimDialogController(ICoreClientAPI capi, ClockModSettingsController settings) {
            this.settingsController = settings;
            this.dialog = new ClaimAreaDialog(capi)
                .WithShowClaimArea(settings.ModSettings.IsClaimDisplayEnabled)
                .Build();
            // The settings controller's event now holds this controller, which keeps it alive even
            // though the constructor's caller may keep no reference.
            settingsController.SettingsUpdated += SettingsUpdate;
        }

        private void SettingsUpdate(object sender, EventArgs e) {
            dialog.ShowClaimArea = settingsController.ModSettings.IsClaimDisplayEnabled;
            dialog.ToggleOpenClose();
        }
    }
}
