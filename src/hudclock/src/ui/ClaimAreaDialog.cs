/*
 * Shows a small top-centre HUD line naming who has claimed the ground the player stands on, using
 * replies to requests sent over the shared messenger. The constructor composes the overlay once
 * with an empty dynamic text. Build then installs the reply handler, sends a first request and
 * starts two timers. Each reply either updates the text and opens the HUD, or closes it when
 * nobody holds the claim. Opening is also gated by ShowClaimArea, and while open the HUD is pushed
 * below any other centre-top dialog.
 */
using hudclock.src.busineslogic;
using SharedLibrary.vsnetwork;
using System.Collections.Generic;
using Vintagestory.API.Client;
using Vintagestory.API.Common;
using Vintagestory.API.Common.Entities;
using Vintagestory.API.Config;

namespace hudclock.src.ui {
    internal class ClaimAreaDialog : HudElement {
      
       
        private GuiComposer guiComposer = null;

        public override string ToggleKeyCombinationCode { get => "ClaimedAreaHud"; }
        public bool ShowClaimArea { get; set; }
        private ElementBounds DialogBounds { get; set; }
        private ElementBounds BgBounds { get; set; }
        
        
        public ClaimAreaDialog(ICoreClientAPI capi) : base(capi) {
            PrepareRenderBounds();
        }
        
        public ClaimAreaDialog WithShowClaimArea(bool value) {
            ShowClaimArea = value;
            return this;
        }

        public ClaimAreaDialog Build() {
            // Set before the first request so that the reply to it is handled.
            MessangerUnit.GetInstance().ResponseChannel.SetMessageHandler((ClaimInfoData networkMessage) => onServerMessageResponse(networkMessage));
            // Requests at once rather than waiting out the first 5000 ms interval. After that the
            // player's block position is re-sent every 5 seconds and the layout is checked every
            // 250 ms.
            RequestClaimInfoOfPlayerPosition(0);
            capi.Event.RegisterGameTickListener(RequestClaimInfoOfPlayerPosition, 5000);
            capi.Event.RegisterGameTickListener(CheckComposer, 250);
            return this;
        }

        private void RequestClaimInfoOfPlayerPosition(float gameTick) {
            // When the channel is missing or not connected, the tick only logs a warning, and the
            // next 5-second tick tries again.
            if (MessangerUnit.GetInstance().RequestChannel != null && MessangerUnit.GetInstance().RequestChannel.Connected) {
                capi.Logger.VerboseDebug("Request Claim info for block");
                var request = new ClaimInfoData();
                request.RequesteBlockPos = capi.World.Player.Entity.Pos.AsBlockPos;
                MessangerUnit.GetInstance().RequestChannel.SendPacket(request);
            } else {
                capi.Logger.Warning("Request channel not connected");
            }
        }

        private void onServerMessageResponse(ClaimInfoData networkMessage) {
            capi.Logger.VerboseDebug("Received response Claim info");
            // An empty ClaimedBy means the position is unclaimed, so the HUD is hidden.
            if (networkMessage.ClaimedBy.Length > 0) {
                UpdateText(networkMessage.ClaimedBy);
                // TryOpen still returns false while ShowClaimArea is off, so replies cannot force
                // the HUD open.
                if (!IsOpened()) TryOpen();
            } else {
                if (IsOpened()) TryClose();
            }
        }

        private void PrepareRenderBounds() {
            DialogBounds = ElementStdBounds.AutosizedMainDialog.WithAlignment(EnumDialogArea.CenterTop)
                .WithFixedAlignmentOffset(0, GuiStyle.DialogToScreenPadding);
            // padding of top and bottom = 5
            BgBounds = new ElementBounds();
            BgBounds.BothSizing = ElementSizing.FitToChildren;
            BgBounds.WithFixedPadding(5, 5);

            ElementBounds staticTextBounds = ElementBounds.Fixed(EnumDialogArea.None, 0, 0, 300, 24);
            // The dynamic text is registered under "playerClaimNfo", the key UpdateText looks up.
            // Its bounds are a fixed 300 by 24 box inside the fit-to-children background.
            guiComposer = capi.Gui
                .CreateCompo(ToggleKeyCombinationCode, DialogBounds)
                .AddGameOverlay(BgBounds)
                .BeginChildElements(BgBounds)
                .AddDynamicText("", CairoFont.WhiteSmallishText(), EnumTextOrientation.Center, staticTextBounds, "playerClaimNfo")
                .EndChildElements();
            SingleComposer = guiComposer.Compose();
        }

        internal void ToggleOpenClose() {
            if (ShowClaimArea) {
                TryOpen();
            } else {
                TryClose();
            }
        }

        /// <summary>
        /// Blocks every open while the setting is off, including opens from ToggleOpenClose and
        /// from the reply handler.
        /// </summary>
        public override bool TryOpen() {
            if (ShowClaimArea) {
                return base.TryOpen();
            } else {
                return false;
            }
        }

        private void UpdateText(string playerName) {
            GuiElementDynamicText guiDynTxt = SingleComposer.GetDynamicText("playerClaimNfo");
            guiDynTxt.SetNewText(Lang.Get(UiResources.CAPTION_CLAIMED_BY, playerName));
        }

        private void CheckComposer(float t1) {
            if (!IsOpened()) return;

            List<ElementBounds> boundslist = capi.Gui.GetDialogBoundsInArea(EnumDialogArea.CenterTop);
            // Reset first so the HUD goes back to the top when no other dialog shares the area.
            SingleComposer.Bounds.absOffsetY = 0;

            for (int i = 0; i < boundslist.Count; i++) {

                // Skips the HUD's own bounds, which the area query can return.
                if (boundslist[i] == SingleComposer.Bounds) continue;

                ElementBounds bounds = boundslist[i];
                // Places the HUD just under the first other dialog found, and only that one is
                // used. For example, a dialog at absY 20 with an outer height of 40 gives an
                // offset of 60 plus the screen padding.
                SingleComposer.Bounds.absOffsetY = bounds.absY + bounds.OuterHeight + GuiStyle.DialogToScreenPadding;
                return;
            }
        }
    }
}
