// Stand-in of the game's GUI API, written from what the mod calls: the game's renderer is not on these machines.
// Composers keep their texts and elements, so a host can read what a dialog shows and click it.
using System;
using System.Collections.Generic;
using System.Linq;
using Cairo;

namespace Vintagestory.API.Client {
    public enum EnumDialogArea { None, LeftTop, CenterTop, CenterFixed, CenterMiddle }
    public enum ElementSizing { Fixed, FitToChildren }
    public enum EnumTextOrientation { Left, Center }

    public static class GuiStyle {
        public static double DialogToScreenPadding = 10;
    }

    public class CairoFont {
        public static CairoFont WhiteDetailText() => new CairoFont();
        public static CairoFont WhiteSmallText() => new CairoFont();
        public static CairoFont WhiteSmallishText() => new CairoFont();
    }

    public delegate void DrawDelegateWithBounds(Context ctx, ImageSurface surface, ElementBounds currentBounds);

    public static class SurfaceDrawImage {
        /// <summary>
        /// Draws nothing in this stub and only throws on a null bitmap; the game paints the image
        /// onto the surface.
        /// </summary>
        public static void Image(ImageSurface surface, byte[] bmp, int x, int y, int width, int height) => ArgumentNullException.ThrowIfNull(bmp);
    }

    /// <summary>Positions come plainly from the fixed values, padding and offsets.</summary>
    public class ElementBounds {
        public EnumDialogArea Alignment;
        public ElementSizing BothSizing;
        public double fixedX, fixedY, fixedWidth, fixedHeight, fixedPaddingX, fixedPaddingY, fixedOffsetY, absOffsetY;

        public static ElementBounds Fill => new ElementBounds();
        public static ElementBounds Fixed(double x, double y, double width, double height) => Fixed(EnumDialogArea.None, x, y, width, height);
        public static ElementBounds Fixed(EnumDialogArea alignment, double x, double y, double width, double height) =>
            new ElementBounds { Alignment = alignment, fixedX = x, fixedY = y, fixedWidth = width, fixedHeight = height };

        public double absY => fixedY + fixedOffsetY + absOffsetY;
        public double OuterHeight => fixedHeight + 2 * fixedPaddingY;
        public double drawX => fixedX + fixedPaddingX;
        public double drawY => fixedY + fixedPaddingY;
        public double InnerWidth => fixedWidth;
        public double InnerHeight => fixedHeight;

        public ElementBounds WithAlignment(EnumDialogArea alignment) { Alignment = alignment; return this; }
        public ElementBounds WithFixedPadding(double padding) => WithFixedPadding(padding, padding);
        public ElementBounds WithFixedPadding(double x, double y) { fixedPaddingX = x; fixedPaddingY = y; return this; }
        public ElementBounds WithFixedMargin(double margin) => this;
        public ElementBounds WithFixedAlignmentOffset(double x, double y) { fixedOffsetY = y; return this; }
        public ElementBounds WithChildren(params ElementBounds[] children) => this;
        public ElementBounds FlatCopy() => (ElementBounds)MemberwiseClone();

        public ElementBounds BelowCopy(double fixedDeltaX = 0, double fixedDeltaY = 0) {
            ElementBounds copy = FlatCopy();
            copy.fixedX += fixedDeltaX;
            copy.fixedY += OuterHeight + fixedDeltaY;
            return copy;
        }
    }

    public static class ElementStdBounds {
        public static ElementBounds AutosizedMainDialog => new ElementBounds { Alignment = EnumDialogArea.CenterMiddle, BothSizing = ElementSizing.FitToChildren };
    }

    public class GuiElement {
        public string Key, Text;
        /// <summary>What a click on the element does, where it does anything.</summary>
        public Action Click;
    }

    public class GuiElementDynamicText : GuiElement {
        public void SetNewText(string text) => Text = text;
    }

    public class GuiElementSwitch : GuiElement {
        public bool On;
        public GuiElementSwitch(Action<bool> onToggle) { Click = () => onToggle(On = !On); }
    }

    public class GuiElementDropDown : GuiElement {
        public string[] Values, Names;
        private readonly Action<string, bool> onSelectionChanged;

        public GuiElementDropDown(string[] values, string[] names, Action<string, bool> onSelectionChanged) {
            Values = values; Names = names; this.onSelectionChanged = onSelectionChanged;
        }

        public void SetSelectedIndex(int index) => Text = Names[index];

        /// <summary>The player picks an entry.</summary>
        public void Pick(int index) {
            SetSelectedIndex(index);
            onSelectionChanged(Values[index], true);
        }
    }

    public class GuiComposer {
        public ElementBounds Bounds;
        public List<GuiElement> Elements = new List<GuiElement>();
        private readonly List<(ElementBounds bounds, DrawDelegateWithBounds draw)> customDraws = new List<(ElementBounds, DrawDelegateWithBounds)>();

        public IEnumerable<string> Texts => Elements.Select(element => element.Text).Where(text => text != null);

        private GuiComposer Add(GuiElement element) { Elements.Add(element); return this; }

        /// <summary>
        /// Backgrounds, overlays and child-element groups add no elements in this stub, while the
        /// game adds drawn elements for them to the composer.
        /// </summary>
        public GuiComposer AddShadedDialogBG(ElementBounds bounds, bool withTitleBar = true) => this;
        public GuiComposer AddGameOverlay(ElementBounds bounds) => this;
        public GuiComposer BeginChildElements(ElementBounds bounds) => this;
        public GuiComposer EndChildElements() => this;
        public GuiComposer AddDialogTitleBar(string text, Action onClose) => Add(new GuiElement { Key = "titlebar", Text = text, Click = onClose });
        public GuiComposer AddStaticText(string text, CairoFont font, ElementBounds bounds) => Add(new GuiElement { Text = text });
        public GuiComposer AddHoverText(string text, CairoFont font, int width, ElementBounds bounds, string key) => Add(new GuiElement { Key = key, Text = text });
        public GuiComposer AddDynamicText(string text, CairoFont font, EnumTextOrientation orientation, ElementBounds bounds, string key) => Add(new GuiElementDynamicText { Key = key, Text = text });
        public GuiComposer AddSwitch(Action<bool> onToggle, ElementBounds bounds, string key) => Add(new GuiElementSwitch(onToggle) { Key = key });
        public GuiComposer AddDropDown(string[] values, string[] names, int selectedIndex, Action<string, bool> onSelectionChanged, ElementBounds bounds, string key) =>
            Add(new GuiElementDropDown(values, names, onSelectionChanged) { Key = key, Text = names[selectedIndex] });

        public GuiComposer AddStaticCustomDraw(ElementBounds bounds, DrawDelegateWithBounds onDraw) {
            customDraws.Add((bounds, onDraw));
            return this;
        }

        /// <summary>Draws the static custom drawings, as composing does.</summary>
        public GuiComposer Compose() {
            // Composing here runs only the static custom drawings, on empty contexts; nothing is
            // rendered, unlike the game, which draws every element.
            foreach (var (bounds, draw) in customDraws) draw(new Context(), new ImageSurface(), bounds);
            return this;
        }

        public GuiElement Get(string key) => Elements.Find(element => element.Key == key);
        public GuiElementSwitch GetSwitch(string key) => (GuiElementSwitch)Get(key);
        public GuiElementDropDown GetDropDown(string key) => (GuiElementDropDown)Get(key);
        public GuiElementDynamicText GetDynamicText(string key) => (GuiElementDynamicText)Get(key);
    }

    public class GuiAPI {
        public List<GuiDialog> OpenedGuis = new List<GuiDialog>();
        public GuiComposer CreateCompo(string dialogName, ElementBounds bounds) => new GuiComposer { Bounds = bounds };

        public List<ElementBounds> GetDialogBoundsInArea(EnumDialogArea area) =>
            OpenedGuis.Where(dialog => dialog.SingleComposer?.Bounds.Alignment == area).Select(dialog => dialog.SingleComposer.Bounds).ToList();
    }

    public abstract class GuiDialog {
        protected ICoreClientAPI capi;
        protected GuiDialog(ICoreClientAPI capi) { this.capi = capi; }

        public GuiComposer SingleComposer { get; set; }
        public abstract string ToggleKeyCombinationCode { get; }
        public bool IsOpened() => capi.Gui.OpenedGuis.Contains(this);

        public virtual bool TryOpen() {
            if (!IsOpened()) capi.Gui.OpenedGuis.Add(this);
            OnGuiOpened();
            return true;
        }

        public virtual bool TryClose() {
            capi.Gui.OpenedGuis.Remove(this);
            OnGuiClosed();
            return true;
        }

        public virtual void OnGuiOpened() { }
        public virtual void OnGuiClosed() { }
    }

    public abstract class HudElement : GuiDialog {
        protected HudElement(ICoreClientAPI capi) : base(capi) { }
    }
}
