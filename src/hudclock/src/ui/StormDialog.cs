/*
 * Builds a HUD overlay once, in the constructor: a top-centred dialog shifted down by the standard
 * screen padding, whose background fits around one 300 by 24 dynamic text keyed "stormInfo".
 * UpdateText later swaps only that text, so callers can change the line without recomposing the
 * dialog.
 */
using Vintagestory.API.Client;

namespace hudclock.src.ui {
    /// <summary>
    /// A small overlay at the top centre with one line about the next temporal storm.
    /// </summary>
    internal class StormDialog : HudElement {
        public override string ToggleKeyCombinationCode { get => "StormHud"; }

        public StormDialog(ICoreClientAPI capi) : base(capi) {
            ElementBounds dialogBounds = ElementStdBounds.AutosizedMainDialog.WithAlignment(EnumDialogArea.CenterTop)
                .WithFixedAlignmentOffset(0, GuiStyle.DialogToScreenPadding);
            ElementBounds bgBounds = new ElementBounds();
            bgBounds.BothSizing = ElementSizing.FitToChildren;
            // A 5-unit padding on each side keeps the text off the background's edge, since the
            // background sizes itself to fit its child.
            bgBounds.WithFixedPadding(5, 5);

            SingleComposer = capi.Gui
                .CreateCompo(ToggleKeyCombinationCode, dialogBounds)
                .AddGameOverlay(bgBounds)
                .BeginChildElements(bgBounds)
                .AddDynamicText("", CairoFont.WhiteSmallishText(), EnumTextOrientation.Center, ElementBounds.Fixed(EnumDialogArea.None, 0, 0, 300, 24), "stormInfo")
                .EndChildElements()
                .Compose();
        }

        public void UpdateText(string text) {
            // The "stormInfo" key must match the key given to AddDynamicText above, or no element
            // is found.
            SingleComposer.GetDynamicText("stormInfo").SetNewText(text);
        }
    }
}
