/*
 * Holds the player's HUD choices. A new instance supplies the defaults that the settings
 * controller uses when no settings file is stored.
 */
namespace hudclock.src.model {
    public class ModSettings {
        public bool ShowTemperatureAsFahrenheit { get; set; } = false;
        public bool IsOnlinePlayersDisplayEnabled { get; set; } = true;
        public bool IsClaimDisplayEnabled { get; set; } = true;
        public StormDialogDisplayState ShowStormDialogState { get; set; } = StormDialogDisplayState.Always;
    }
}
