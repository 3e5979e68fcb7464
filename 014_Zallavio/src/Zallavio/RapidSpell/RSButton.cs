/*
 * An HTML input button for spell-check dialogs that keeps its colours, borders, size, font and CSS
 * class in a private Style object and applies them only when Render runs. Render merges that Style
 * into the control's own style, sets or removes the class attribute, writes an ID attribute if
 * none exists, and turns Enabled into a disabled attribute. When a mouse-out image is set, Render
 * writes its own markup instead of the input element: a script that preloads three images and an
 * anchor whose image swaps on mouse events. TabIndex differs from the style properties because its
 * setter writes the attribute at once. A Com.Zallavio.RapidSpell subclass repeats both
 * constructors under the second namespace and is hidden from the toolbox.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.HtmlControls;
using Com.Zallavio.RapidSpell;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Drawing.Design;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Used on spell checking dialogs for buttons, dynamically inserted by RapidSpell.
    /// </summary>
    [System.Web.UI.ControlBuilderAttribute(typeof(RSGenericBuilder))]
    [ParseChildren(true), TypeConverter(typeof(ExpandableObjectConverter))]
    public class RSButton : System.Web.UI.HtmlControls.HtmlInputButton
    {
        internal bool IsDesignTime = false;
        /// <summary>
        /// Holds every value set through the Color, Unit, Font and CssClass properties; these reach
        /// the markup only when Render passes this object with this.Style to
        /// StyleCSSStyleCollectionMerger.SetCollection.
        /// </summary>
        Style _style = new Style();
        /// <summary>
        /// Backing value for TabIndex, starting at 0; no TabIndex attribute exists until the setter
        /// runs.
        /// </summary>
        short tabIndex = 0;
        /// <summary>
        /// Defaults to true and is read only in Render, where false adds disabled="true" and makes
        /// the image link's href void(0).
        /// </summary>
        bool _Enabled = true;
        /// <summary>
        /// Three image URLs by slot: 0 mouse out, 1 mouse over, 2 mouse down; slot 0 decides
        /// whether Render writes the image link, and an empty slot 1 or 2 falls back to slot 0.
        /// </summary>
        string[] _buttonImages = new string[3];

        public RSButton() : base() { }
        public RSButton(string type) : base(type) { }

        /// <summary>
        /// Delegates to the base ID; the attribute keeps the value out of designer code
        /// serialization.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string ID
        {
            get
            {
                return base.ID;
            }
            set
            {
                base.ID = value;
            }
        }

        /// <summary> 
        ///Whether the button is currently enabled.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Behavior"), NotifyParentProperty(true), Description("Enabled state of the control.")]
        public bool Enabled
        {
            get {
                return _Enabled;
            }
            set {
                _Enabled = value;
            }
        }

        /// <summary>
        /// A non-empty value switches Render from the standard input element to the script plus
        /// image link output.
        /// </summary>
        [Description("The button image URL. This is for mouse out (ie. not mouse over) and is optional.")]
        [Category("Appearance")]
        [PersistenceMode(PersistenceMode.Attribute)]
        [NotifyParentProperty(true)]
        public string ImageMouseOut
        {
            get
            {
                return _buttonImages[0];
            }
            set
            {
                _buttonImages[0] = value;
            }
        }

        /// <summary>
        ///The button's image URL.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute), Description("The button image URL. This is for mouse over and is optional."), Category("Appearance"), NotifyParentProperty(true)]
        public string ImageMouseOver
        {
            get
            {
                return _buttonImages[1];
            }
            set
            {
                _buttonImages[1] = value;
            }
        }

        /// <summary>
        ///The button's image URL.
        /// </summary>
        [NotifyParentProperty(true), Category("Appearance"), PersistenceMode(PersistenceMode.Attribute), Description("The button image URL. This is for mouse down (click) and is optional.")]
        public string ImageMouseDown
        {
            get
            {
                return _buttonImages[2];
            }
            set
            {
                _buttonImages[2] = value;
            }
        }

        /// <summary>
        ///The button's text.
        /// </summary>
        [Description("The button text. "), NotifyParentProperty(true), PersistenceMode(PersistenceMode.Attribute), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                base.Value = value;
            }
        }

        /// <summary>
        ///The background colour.
        /// </summary>
        [NotifyParentProperty(true), Description("Gets or sets the background color of the Web server control."), PersistenceMode(PersistenceMode.Attribute)]
        public Color BackColor
        {
            // Like every appearance property below, this reads and writes _style only, so a change
            // shows in the markup only after Render merges _style.
            get {return _style.BackColor;}
            set { _style.BackColor = value; }
        }

        /// <summary>
        ///The foreground colour.
        /// </summary>
        [NotifyParentProperty(true), PersistenceMode(PersistenceMode.Attribute), Description("Gets or sets the foreground color of the Web server control.")]
        public Color ForeColor
        {
            get { return _style.ForeColor; }
            set { _style.ForeColor = value; }
        }

        /// <summary>
        ///The border colour.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute), NotifyParentProperty(true), Description("Gets or sets the border color of the Web server control.")]
        public Color BorderColor
        {
            get { return _style.BorderColor; }
            set { _style.BorderColor = value; }
        }

        /// <summary>
        ///The border style.
        /// </summary>
        [Description("Gets or sets the border style of the Web server control."), PersistenceMode(PersistenceMode.Attribute), NotifyParentProperty(true)]
        public BorderStyle BorderStyle
        {
            get { return _style.BorderStyle; }
            set { _style.BorderStyle = value; }
        }

        /// <summary>
        ///The border width.
        /// </summary>
        [NotifyParentProperty(true), PersistenceMode(PersistenceMode.Attribute), Description("Gets or sets the border width of the Web server control.")]
        public Unit BorderWidth
        {
            get { return _style.BorderWidth; }
            set { _style.BorderWidth = value; }
        }

        /// <summary>
        ///The width.
        /// </summary>
        [NotifyParentProperty(true), PersistenceMode(PersistenceMode.Attribute), Description("Gets or sets the width of the Web server control.")]
        public Unit Width
        {
            get { return _style.Width; }
            set { _style.Width = value; }
        }

        /// <summary>
        ///The height.
        /// </summary>
        [NotifyParentProperty(true), PersistenceMode(PersistenceMode.Attribute), Description("Gets or sets the height of the Web server control.")]
        public Unit Height
        {
            get { return _style.Height; }
            set { _style.Height = value; }
        }

        /// <summary>
        ///The font properties.
        /// </summary>
        [NotifyParentProperty(true), Description("Gets the font properties associated with the Web server control."), PersistenceMode(PersistenceMode.Attribute), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FontInfo Font
        {
            // No setter: callers change fields on the returned FontInfo, which belongs to _style.
            get { return _style.Font; }
        }

        /// <summary>
        ///The CssClass.
        /// </summary>
        [NotifyParentProperty(true),PersistenceMode(PersistenceMode.Attribute), Description("The CssClass of this control. ")]
        public string CssClass
        {
            // Stored in _style; Render copies it to the class attribute, or removes class when it
            // is null or empty.
            get
            {
                return _style.CssClass;
            }
            set
            {
                _style.CssClass = value;
            }
        }
        /// <summary>
        ///Whether to render this control.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [NotifyParentProperty(true)]
        [Description("Whether to render this control.")]
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        /// <summary>
        /// Override render so that the ID is always written and the style and Class are applied.
        /// </summary>
        /// <param name="output">Writer.</param>
        protected override void Render(System.Web.UI.HtmlTextWriter output)
        {

            //don't use object assigned to Style="", instead write to existing Attributes:
            StyleCSSStyleCollectionMerger.SetCollection(_style, this.Style);

            // Removing class on an empty value means clearing CssClass also clears a class written
            // by an earlier render.
            if (this.CssClass != null && this.CssClass != "")
                Attributes["class"] = this.CssClass;
            else
                Attributes.Remove("class");

            // An ID attribute already in Attributes is kept; otherwise ClientID is written, the
            // same value the image path uses for its script variable names.
            if (this.Attributes["ID"] == null)
                this.Attributes.Add("ID", this.ClientID);
            // Both branches run on every render, so toggling Enabled between requests adds or
            // removes the disabled attribute accordingly.
            if (!Enabled)
            {
                Attributes.Add("disabled", "true");
            }
            else
            {
                Attributes.Remove("disabled");
            }
            // Trace with ClientID "btnAdd", out "a.gif", over empty, down "c.gif": the script
            // creates btnAddOut, btnAddOver and btnAddDown with src "a.gif", "a.gif" and "c.gif".
            if (this.ImageMouseOut != null && this.ImageMouseOut != "")
            {
                output.Write("<script>" + this.ClientID + "Out=new Image();" + this.ClientID + "Out.src=\"" + _buttonImages[0] + "\";" +
                    this.ClientID + "Over=new Image();" + this.ClientID + "Over.src=\"" + ((_buttonImages[1] != null && _buttonImages[1] != "") ? _buttonImages[1] : _buttonImages[0]) + "\";" +
                     this.ClientID + "Down=new Image();" + this.ClientID + "Down.src=\"" + ((_buttonImages[2] != null && _buttonImages[2] != "") ? _buttonImages[2] : _buttonImages[0]) + "\";</script>");
                // The href runs the onClick attribute text as a javascript: URL when enabled, else
                // void(0); this path writes raw HTML, so the disabled attribute set above is never
                // output. The img id is ClientID plus "_img", mouse events swap src among the
                // preloaded images, mouse-up returns to the over image, and class comes from the
                // attribute set earlier in this method.
                output.Write(@"<a href=""javascript:" + (Enabled ? this.Attributes["onClick"] : "void(0)") + @""" id=""" + this.ClientID + @"""><img id=""" + this.ClientID + @"_img"" border='0' src=""" + _buttonImages[0] + @""" onMouseOver=""this.src=" + this.ClientID + @"Over.src"" onMouseOut=""this.src=" + this.ClientID + @"Out.src"" onMouseDown=""this.src=" + this.ClientID + @"Down.src"" onMouseUp=""this.src=" + this.ClientID + @"Over.src"" " + (this.Attributes["class"] != null ? "class=\"" + this.Attributes["class"] + "\"" : "") + "></a>");
            }
            else
                base.Render(output);
        }

        /// <summary>
        ///The tab index.
        /// </summary>
        [NotifyParentProperty(true), Description("The button tab index. "), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public short TabIndex
        {
            get { return tabIndex; }
            // Remove then Add replaces any earlier TabIndex attribute; setting 3 yields
            // TabIndex="3" straight away, without waiting for Render.
            set
            {
                tabIndex = value;
                Attributes.Remove("TabIndex");
                Attributes.Add("TabIndex", Convert.ToString(tabIndex));
            }
        }
    }
}
namespace Com.Zallavio.RapidSpell {
    /// <summary>
    /// Same button under the Com.Zallavio.RapidSpell namespace with identical constructors, hidden
    /// from the toolbox.
    /// </summary>
    [ToolboxItem(false)]
    public class RSButton : global::Zallavio.RapidSpell.RSButton 
    {
        public RSButton() : base( ) { }
        public RSButton(string type) : base(type) { }
    }
}
