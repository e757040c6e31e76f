namespace hudclock.src.model {
    /// <summary>
    /// The settings dialog's dropdown index is the enum value, so the order starts at 0.
    /// </summary>
    public enum StormDialogDisplayState {
        Always = 0,
        Approaching = 1,
        Never = 2
    }
}
