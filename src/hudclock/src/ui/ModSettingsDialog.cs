/*
 * Settings window for the mod, with three switches (Fahrenheit, online player count, claimed area)
 * and a drop-down for the storm dialog display state. Each open rebuilds the whole composer and
 * then copies the controller's current ModSettings into the controls. The controls write every
 * change straight back into ModSettings. Every close calls the controller's OnSettingsUpdated so
 * the HUD controllers can react, whether or not anything changed.
 */
using System;
using hudclock.src.busineslogic;
using hudclock.src.model;
using Vintagestory.API.Client;
using Vintagestory.API.Common;
using Vintagestory.API.Config;

namespace hudclock.src.ui {
    internal class ModSettingsDialog : GuiDialog {
        private ElementBounds dialogBounds;
        private readonly ClockModSettingsController controller;
        private GuiComposer guiComposer;
        /// <summary>
        /// One instance is reused by every rebuild, and it sizes itself to the child bounds passed
        /// in RenderDialog.
        /// </summary>
        private ElementBounds bgBounds = ElementBounds.Fill.WithFixedPadding(10, 0);

        public ModSettingsDialog(ICoreClientAPI capi, ClockModSettingsController controller) : base(capi) {
            this.controller = controller;
            dialogBounds = ElementStdBounds.AutosizedMainDialog.WithAlignment(EnumDialogArea.CenterFixed);
        }

        public override string ToggleKeyCombinationCode { get => "modSettingsDialog"; }

        private void RenderDialog() {
            // Two columns, each made of a label followed by a 150-wide control. Left labels are
            // 240 wide at x 10 with switches at x 250, and right labels are 175 wide at x 450 with
            // the drop-down at x 625, all starting at y 50.
            var leftTextBounds = ElementBounds.Fixed(10, 50, 240, 42);
            var leftElementBounds = ElementBounds.Fixed(250, 50, 150, 32);
            var rightTextBounds = ElementBounds.Fixed(450, 50, 175, 42);
            var rightElementBounds = ElementBounds.Fixed(625, 50, 150, 32);

            // Each element reassigns its bounds variable, using FlatCopy for the first row and
            // BelowCopy for later ones, so each variable ends up holding the lowest bounds of its
            // column. Switches use BelowCopy(0, 10) to add 10 units between rows. The hover text
            // reuses a copy of the claimed-area label bounds, so the tooltip covers that label.
            guiComposer = capi.Gui.CreateCompo(ToggleKeyCombinationCode, dialogBounds).AddShadedDialogBG(bgBounds)
                .AddDialogTitleBar(Lang.Get(UiResources.CAPTION_OPEN_MOD_SETTINGS), OnTitleBarClose)
                .AddStaticText(Lang.Get(UiResources.CAPTION_SETTINGS_DIALOG_TEMP_FAHRENHEIT), CairoFont.WhiteSmallText(), leftTextBounds = leftTextBounds.FlatCopy())
                .AddStaticText(Lang.Get(UiResources.CAPTION_SETTINGS_DIALOG_MP_PLAYER_COUNT), CairoFont.WhiteSmallText(), leftTextBounds = leftTextBounds.BelowCopy())
                .AddStaticText(Lang.Get(UiResources.CAPTION_SETTINGS_DIALOG_CLAIMED_AREA), CairoFont.WhiteSmallText(), leftTextBounds = leftTextBounds.BelowCopy())
                .AddHoverText(Lang.Get(UiResources.CAPTION_SETTINGS_DIALOG_CLAIMED_AREA_SERVER_ADDON), CairoFont.WhiteSmallText(), 350, leftTextBounds.FlatCopy(), "tooltip-" + UiResources.CAPTION_SETTINGS_DIALOG_CLAIMED_AREA_SERVER_ADDON)
                .AddSwitch(ToggleFahrenheit, leftElementBounds = leftElementBounds.FlatCopy(), "ToggleFahrenheit")
                .AddSwitch(ToggleShowOnlinePlayer, leftElementBounds = leftElementBounds.BelowCopy(0, 10), "ToggleShowOnlinePlayer")
                .AddSwitch(ToggleShowClaimedArea, leftElementBounds = leftElementBounds.BelowCopy(0, 10), "ToggleShowClaimedArea")
                .AddStaticText(Lang.Get(UiResources.CAPTION_SETTINGS_DIALOG_TEMP_STORM), CairoFont.WhiteSmallText(), rightTextBounds = rightTextBounds.FlatCopy())
                .AddDropDown(GetStormDialogStates(), GetStormDialogStatesLocales(), 0, OnStormDialogStateChanged, rightElementBounds = rightElementBounds.FlatCopy(), "ToggleStormDialogState");
            bgBounds.BothSizing = ElementSizing.FitToChildren;
            // Only the last bounds of each column are passed as children, which is enough for
            // fit-to-children sizing to reach the lowest row.
            bgBounds.WithChildren(leftTextBounds, leftElementBounds, rightTextBounds, rightElementBounds);
            SingleComposer = guiComposer.Compose();
        }

        private string[] GetStormDialogStatesLocales() {
            var states = GetStormDialogStates();
            var locales = new string[states.Length];

            for (int i = 0; i < states.Length; i++) {
                // Each locale key is the storm caption key plus a hyphen and the lowercased state
                // name, in the same order as the drop-down values.
                locales[i] = Lang.Get(UiResources.CAPTION_SETTINGS_DIALOG_TEMP_STORM + "-" + states[i].ToLower());
            }

            return locales;
        }

        private void OnStormDialogStateChanged(string code, bool selected) {
            // The code is always one of the names from GetStormDialogStates, so Parse finds it.
            var state = (StormDialogDisplayState)Enum.Parse(typeof(StormDialogDisplayState), code);
            controller.ModSettings.ShowStormDialogState = state;
        }

        private string[] GetStormDialogStates() {
            return Enum.GetNames(typeof(StormDialogDisplayState));
        }

        private void ToggleShowClaimedArea(bool value) {
            controller.ModSettings.IsClaimDisplayEnabled = value;
        }

        private void ToggleShowOnlinePlayer(bool value) {
            controller.ModSettings.IsOnlinePlayersDisplayEnabled = value;
        }

        private void ToggleFahrenheit(bool value) {
            controller.ModSettings.ShowTemperatureAsFahrenheit = value;
        }

        private void OnTitleBarClose() {
            TryClose();
        }

        internal bool ToggleVisible(KeyCombination keyCombination) {
            if (IsOpened()) {
                TryClose();
            } else {
                TryOpen();
            }
            // Returning true marks the hotkey as handled.
            return true;
        }

        public override bool TryOpen() {
            // The composer must exist before LoadControllerSettings looks up the controls by name.
            RenderDialog();
            LoadControllerSettings();
            return base.TryOpen();
        }

        public override bool TryClose() {
            // Runs on every close, including the title-bar close button.
            controller.OnSettingsUpdated();
            return base.TryClose();
        }

        private void LoadControllerSettings() {
            guiComposer.GetSwitch("ToggleFahrenheit").On = controller.ModSettings.ShowTemperatureAsFahrenheit;
            guiComposer.GetSwitch("ToggleShowOnlinePlayer").On = controller.ModSettings.IsOnlinePlayersDisplayEnabled;
            guiComposer.GetSwitch("ToggleShowClaimedArea").On = controller.ModSettings.IsClaimDisplayEnabled;
            // The enum value is used as a position in the name list, which Enum.GetNames orders by
            // value. The two match while the values run 0, 1, 2 and so on.
            guiComposer.GetDropDown("ToggleStormDialogState").SetSelectedIndex((int)controller.ModSettings.ShowStormDialogState);
        }
    }
}
