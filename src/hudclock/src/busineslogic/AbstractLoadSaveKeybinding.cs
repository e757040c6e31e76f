/*
 * Loads a hotkey's binding from a mod config file and writes a changed KeyCombination back to it.
 * When no file exists, it falls back to the subclass's DefaultKeyBinding and stores that default.
 * Subclasses build their default with AssignBinding, which copies the key code and the three
 * modifier flags one to one.
 */
using Vintagestory.API.Client;

namespace hudclock.src.busineslogic {
    /// <summary>
    /// Keeps a hotkey's binding in a mod config file, so a key rebound by the player survives a
    /// restart.
    /// </summary>
    public abstract class AbstractLoadSaveKeybinding {
        protected SharedLibrary.KeyBindSave LoadOrCreateKeyBinding(ICoreClientAPI capi, string fileName, string modId) {
            // Gives null when the file does not exist yet, which is what selects the default
            // below.
            SharedLibrary.KeyBindSave keyBindSave = capi.LoadModConfig<SharedLibrary.KeyBindSave>(fileName);
            if (keyBindSave == null) {
                keyBindSave = DefaultKeyBinding();
                // Storing the default right away means the file exists after the first load, so
                // later loads read it back instead of rebuilding the default.
                capi.StoreModConfig(keyBindSave, fileName);
            }
            return keyBindSave;
        }

        protected void SaveKeyBindingToFile(ICoreClientAPI capi, KeyCombination keyCombination, string fileName, string modId) {
            // A fresh object is filled and written each time, so the file is replaced as a whole
            // by the new combination.
            SharedLibrary.KeyBindSave keyBindSave = new SharedLibrary.KeyBindSave();
            AssignBinding(keyBindSave, keyCombination.KeyCode, keyCombination.Alt, keyCombination.Ctrl, keyCombination.Shift);
            capi.StoreModConfig(keyBindSave, fileName);
        }

        protected abstract SharedLibrary.KeyBindSave DefaultKeyBinding();

        protected void AssignBinding(SharedLibrary.KeyBindSave keyBindSave, int keyCode, bool alt, bool ctrl, bool shift) {
            keyBindSave.KeyCode = keyCode;
            keyBindSave.UseAlt = alt;
            keyBindSave.UseCtrl = ctrl;
            keyBindSave.UseShift = shift;
        }
    }
}
