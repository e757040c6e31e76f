/*
 * Keys for the mod's language entries plus one asset path, all in the hudclock domain. The part
 * before the colon names the asset domain, and the part after it names the entry in that domain's
 * lang file. Lang.Get turns a key into its text and fills any placeholders from its arguments.
 */
namespace hudclock.src.ui {
    public static class UiResources {
        public const string CAPTION_CLAIMED_BY = "hudclock:claimed-by";
        public const string CAPTION_ONLINE_PLAYERS = "hudclock:online-players";
        public const string CAPTION_OPEN_MOD_SETTINGS = "hudclock:open-mod-settings";
        public const string CAPTION_SEASON_SPRING = "hudclock:season-spring";
        public const string CAPTION_SEASON_SUMMER = "hudclock:season-summer";
        public const string CAPTION_SEASON_FALL = "hudclock:season-fall";
        public const string CAPTION_SEASON_WINTER = "hudclock:season-winter";
        public const string CAPTION_SETTINGS_DIALOG_TEMP_FAHRENHEIT = "hudclock:settings-fahrenheit";
        public const string CAPTION_SETTINGS_DIALOG_MP_PLAYER_COUNT = "hudclock:settings-player-count";
        public const string CAPTION_SETTINGS_DIALOG_CLAIMED_AREA = "hudclock:settings-claimed-area";
        public const string CAPTION_SETTINGS_DIALOG_CLAIMED_AREA_SERVER_ADDON = "hudclock:settings-claimed-area-server-addon";
        public const string CAPTION_SETTINGS_DIALOG_TEMP_STORM = "hudclock:settings-storm";
        public const string CAPTION_STORM_ACTIVE = "hudclock:storm-active";
        /// <summary>
        /// Takes one argument, the days left until the storm, already formatted with one decimal.
        /// </summary>
        public const string CAPTION_STORM_APPROACHING = "hudclock:storm-approaching";
        public const string CAPTION_TEMPERATURE_DEGREES = "hudclock:temperature-degrees";
        public const string CAPTION_TEMPERATURE_FAHRENHEIT = "hudclock:temperature-fahrenheit";
        public const string KEYBIND_TIME_DIALOG_TITLE = "hudclock:keybind-time-dialog";
        // Filled with the season's enum name; the game lowercases asset paths.
        public const string IMAGE_HUD_SEASON_ICON = "hudclock:textures/hud/{0}.png";
    }
}
