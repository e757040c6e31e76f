/*
 * Plain fields of one key binding, as written into a mod config file.
 */
namespace SharedLibrary {
    public class KeyBindSave {
        public int KeyCode;
        public bool UseAlt;
        public bool UseCtrl;
        public bool UseShift;
    }
}
