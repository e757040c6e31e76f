/*
 * Client-side entry point that registers the shared network channels on client start and hooks the
 * player-ready and world-left events. When the player is first ready, it creates the settings
 * controller and the time, storm and claim dialog controllers that share it. Leaving the world
 * disposes the messenger singleton.
 */
using hudclock.src.busineslogic;
using hudlock.src.busineslogic;
using Vintagestory.API.Client;
using Vintagestory.API.Common;
using Vintagestory.API.Server;
using Vintagestory.GameContent;

namespace hudlock.src {
    class HUDClockMod : ModSystem {
        public static readonly string MOD_ID = "hudclock";
        private ClockModSettingsController settingsController;

        private ICoreClientAPI clientApi;
        private ICoreServerAPI serverApi;

        public SystemTemporalStability temporalSystem { get; private set; }

        public override void StartClientSide(ICoreClientAPI api) {
            base.StartClientSide(api);
            this.clientApi = api;
            clientApi.Event.IsPlayerReady += this.PlayerReady;
            MessangerUnit.GetInstance().RegisterChannels(clientApi);
            api.Event.LeftWorld += OnWorldLeft;
        }

        private void OnWorldLeft() {
            MessangerUnit.Dispose();
        }

        private bool PlayerReady(ref EnumHandling handling) {
            // The null check stops later ready events from creating a second set of controllers.
            if (settingsController == null) {
                settingsController = new ClockModSettingsController(clientApi);
                new TimeDialogController(clientApi, clientApi.IsSinglePlayer, settingsController);
                new StormDialogController(clientApi, settingsController);
                new ClaimDialogController(clientApi, settingsController);
            }

            return true;
        }
    }
}
