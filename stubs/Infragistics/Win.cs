/*
 * Stand-in for the Infragistics WinForms base namespace (Infragistics.Win), written from its callers
 * in FreeBusyLib (GisForm). It holds the appearance bag the controls read their colours and image
 * from, the UI element tree a creation filter sees (the day view builds one element per appointment
 * with a text element inside, so GisForm's filter can blank the text), and the enums the designer
 * code sets. Values of the designer-only enums are not interpreted.
 * Also the namespace Infragistics.Win.UltraWinEditors, which callers only import.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Infragistics.Win
{
    #region Appearance

    /// <summary>
    /// Colours, font name and image of an element. The controls read BackColor, ForeColor, Image and
    /// FontData.Name; the gradient and alpha settings are kept only.
    /// </summary>
    public class Appearance
    {
        private Color _backColor = Color.Empty;
        private Color _backColor2 = Color.Empty;
        private Color _foreColor = Color.Empty;
        private Image _image;
        private FontData _fontData = new FontData();
        private GradientStyle _backGradientStyle = GradientStyle.None;
        private short _alphaLevel;
        private Alpha _backColorAlpha;

        public Color BackColor {
            get { return _backColor; }
            set { _backColor = value; }
        }

        public Color BackColor2 {
            get { return _backColor2; }
            set { _backColor2 = value; }
        }

        public Color ForeColor {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        public Image Image {
            get { return _image; }
            set { _image = value; }
        }

        public FontData FontData {
            get { return _fontData; }
        }

        public GradientStyle BackGradientStyle {
            get { return _backGradientStyle; }
            set { _backGradientStyle = value; }
        }

        public short AlphaLevel {
            get { return _alphaLevel; }
            set { _alphaLevel = value; }
        }

        public Alpha BackColorAlpha {
            get { return _backColorAlpha; }
            set { _backColorAlpha = value; }
        }
    }

    /// <summary>
    /// The font part of an Appearance; only the face name is used.
    /// </summary>
    public class FontData
    {
        private string _name;

        public string Name {
            get { return _name; }
            set { _name = value; }
        }
    }

    #endregion

    #region UI elements

    /// <summary>
    /// Lets a host adjust the elements a control creates: Before is called for an element before its
    /// children are made (true skips the default children), After once they exist.
    /// </summary>
    public interface IUIElementCreationFilter
    {
        void AfterCreateChildElements(UIElement parent);
        bool BeforeCreateChildElements(UIElement parent);
    }

    /// <summary>
    /// One element of a control's drawn surface, with its parent, children and the object it shows.
    /// </summary>
    public class UIElement
    {
        private UIElement _parent;
        private List<UIElement> _childElements = new List<UIElement>();
        private object _context;
        private Rectangle _rect;

        public UIElement(UIElement parent, object context, Rectangle rect) {
            _parent = parent;
            _context = context;
            _rect = rect;
            if (parent != null) {
                parent._childElements.Add(this);
            }
        }

        public UIElement Parent {
            get { return _parent; }
        }

        public Rectangle Rect {
            get { return _rect; }
        }

        /// <summary>
        /// The nearest element above this one of the given type, or null.
        /// </summary>
        public UIElement GetAncestor(Type type) {
            for (UIElement e = _parent; e != null; e = e._parent) {
                if (type.IsInstanceOfType(e)) {
                    return e;
                }
            }
            return null;
        }

        /// <summary>
        /// The first element below this one (depth first) of the given type, or null.
        /// </summary>
        public UIElement GetDescendant(Type type) {
            foreach (UIElement child in _childElements) {
                if (type.IsInstanceOfType(child)) {
                    return child;
                }
                UIElement found = child.GetDescendant(type);
                if (found != null) {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The object of the given type this element or one above it stands for, or null.
        /// </summary>
        public object GetContext(Type type) {
            for (UIElement e = this; e != null; e = e._parent) {
                if (e._context != null && type.IsInstanceOfType(e._context)) {
                    return e._context;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// An element that draws a piece of text.
    /// </summary>
    public class TextUIElement : UIElement
    {
        private string _text;

        public TextUIElement(UIElement parent, string text) : base(parent, null, parent != null ? parent.Rect : Rectangle.Empty) {
            _text = text;
        }

        public string Text {
            get { return _text; }
            set { _text = value; }
        }
    }

    #endregion

    #region Enums (designer settings)

    public enum DefaultableBoolean
    {
        Default,
        False
    }

    public enum GradientStyle
    {
        None,
        Vertical
    }

    public enum UIElementBorderStyle
    {
        None,
        Rounded1,
        InsetSoft
    }

    public enum UIElementButtonStyle
    {
        Default,
        Office2007RibbonButton
    }

    public enum ToolTipDisplayStyle
    {
        Standard
    }

    public enum ToolTipImage
    {
        None
    }

    public enum ToolTipTextStyle
    {
        Raw
    }

    public enum Alpha
    {
        Default,
        UseAlphaLevel
    }

    #endregion
}

namespace Infragistics.Win.UltraWinEditors
{
    // Callers only import this namespace; a namespace exists for a using only if it holds a type.
    internal static class NamespaceHolder
    {
    }
}
