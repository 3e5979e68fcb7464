/*
 * A text input for spell-check dialogs that holds its visual settings in a private Style object
 * and applies them only at render time. Render passes that Style and the control's own Style
 * collection to StyleCSSStyleCollectionMerger.SetCollection, sets or removes the class attribute
 * from CssClass, and then lets HtmlInputText write the element with those attributes. TabIndex is
 * the exception: its setter writes the attribute directly. A Com.Zallavio.RapidSpell subclass
 * exposes the same constructors under the second namespace and is hidden from the toolbox.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.HtmlControls;
using Com.Zallavio.RapidSpell;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel.Design;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Used on spell checking dialogs for text boxes, dynamically inserted by RapidSpell.
    /// </summary>
    [System.Web.UI.ControlBuilderAttribute(typeof(RSGenericBuilder))]
    public class RSText : System.Web.UI.HtmlControls.HtmlInputText
    {
        /// <summary>
        /// Receives every value set through the Color, Unit, Font and CssClass properties; nothing
        /// here is output until Render merges it into this.Style.
        /// </summary>
        Style _style = new Style();
        /// <summary>
        /// Backing value for TabIndex, 0 by default; no TabIndex attribute exists until the setter
        /// is called.
        /// </summary>
        short tabIndex = 0;

        public RSText() : base() { }
        /// <summary>
        /// The string is passed to HtmlInputText as the input type.
        /// </summary>
        public RSText(string type) : base(type) { }

        /// <summary>
        /// The text value for this item.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("The text value. "), PersistenceMode(PersistenceMode.Attribute), NotifyParentProperty(true)]
        public override string Value
        {
            // Delegates to the base Value, so the typed text and its postback handling stay those
            // of HtmlInputText; the attribute hides it from designer code serialization.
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
        [PersistenceMode(PersistenceMode.Attribute), Description("Gets or sets the background color of the Web server control."), NotifyParentProperty(true)]
        public Color BackColor
        {
            // This and the appearance properties below touch only _style, so setting one after
            // Render has run has no effect on markup already written.
            get { return _style.BackColor; }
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
        [NotifyParentProperty(true), Description("Gets or sets the border color of the Web server control."), PersistenceMode(PersistenceMode.Attribute)]
        public Color BorderColor
        {
            get { return _style.BorderColor; }
            set { _style.BorderColor = value; }
        }

        /// <summary>
        ///The border style.
        /// </summary>
        [NotifyParentProperty(true), PersistenceMode(PersistenceMode.Attribute), Description("Gets or sets the border style of the Web server control.")]
        public BorderStyle BorderStyle
        {
            get { return _style.BorderStyle; }
            set { _style.BorderStyle = value; }
        }

        /// <summary>
        ///The border width.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute), NotifyParentProperty(true), Description("Gets or sets the border width of the Web server control.")]
        public Unit BorderWidth
        {
            get { return _style.BorderWidth; }
            set { _style.BorderWidth = value; }
        }

        /// <summary>
        ///The width.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute), NotifyParentProperty(true), Description("Gets or sets the width of the Web server control.")]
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
        ///The CssClass.
        /// </summary>
        [NotifyParentProperty(true), Description("The CssClass of this control. "), PersistenceMode(PersistenceMode.Attribute)]
        public string CssClass
        {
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
        ///The font properties.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true), Description("Gets the font properties associated with the Web server control."), PersistenceMode(PersistenceMode.Attribute)]
        public FontInfo Font
        {
            // No setter: callers change fields on the returned FontInfo, which belongs to _style.
            get { return _style.Font; }
        }

        /// <summary>
        ///The tab index.
        /// </summary>
        [NotifyParentProperty(true), Description("The button tab index. "), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public short TabIndex
        {
            get { return tabIndex; }
            set
            {
                // Remove then Add replaces an earlier TabIndex attribute, so setting 2 and then 5
                // leaves only TabIndex="5".
                tabIndex = value;
                Attributes.Remove("TabIndex");
                Attributes.Add("TabIndex", Convert.ToString(tabIndex));
            }
        }

        /// <summary>
        /// Override render so that the style and Class are applied.
        /// </summary>
        /// <param name="output">Writer.</param>
        protected override void Render(System.Web.UI.HtmlTextWriter output)
        {
            //don't use object assigned to Style="", instead write to existing Attributes:
            StyleCSSStyleCollectionMerger.SetCollection(_style, this.Style);

            // Removing class on null or empty lets a cleared CssClass drop a class attribute left
            // from earlier.
            if (this.CssClass != null && this.CssClass != "")
                Attributes["class"] = this.CssClass;
            else
                Attributes.Remove("class");

            // HtmlInputText writes the element with the Attributes built above, including the
            // merged style, class and any TabIndex.
            base.Render(output);
        }
    }
}
namespace Com.Zallavio.RapidSpell {
    /// <summary>
    /// Same text input under the Com.Zallavio.RapidSpell namespace with identical constructors,
    /// hidden from the toolbox.
    /// </summary>
    [ToolboxItem(false)]
    public class RSText : global::Zallavio.RapidSpell.RSText 
    {
        public RSText() : base( ) { }
        public RSText(string type) : base(type) { }
    }

}
