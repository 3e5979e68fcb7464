/*
 * A Label subclass for spell-check dialog labels whose appearance properties and Text all override
 * the base members and pass straight through to them, so values are stored and rendered exactly as
 * Label does. Unlike RSButton, RSSelect and RSText it keeps no private Style and has no Render
 * override; the overrides differ from Label only in the designer and persistence attributes on
 * them. The class is built by RSGenericBuilder and hidden from the toolbox, and a
 * Com.Zallavio.RapidSpell subclass re-exposes its constructor under the second namespace, also
 * hidden.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.HtmlControls;
using Com.Zallavio.RapidSpell;
using System.ComponentModel.Design;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Design;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Used on spell checking dialogs for labels, dynamically inserted by RapidSpell.
    /// </summary>
    [ParseChildren(true), ControlBuilder(typeof(RSGenericBuilder)), TypeConverter(typeof(ExpandableObjectConverter)), ToolboxItem(false)]
    public class RSLabel : System.Web.UI.WebControls.Label
    {
        public RSLabel() : base() { }

        /// <summary>
        ///The background colour.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute), NotifyParentProperty(true), Description("Gets or sets the background color of the Web server control.")]
        public override Color BackColor
        {
            // Getter and setter delegate to Label, so the value lives in the base control style
            // and is rendered by Label itself; the same holds for each override that follows.
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        /// <summary>
        ///The foreground colour.
        /// </summary>
        [NotifyParentProperty(true), PersistenceMode(PersistenceMode.Attribute), Description("Gets or sets the foreground color of the Web server control.")]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = value; }
        }

        /// <summary>
        ///The border colour.
        /// </summary>
        [Description("Gets or sets the border color of the Web server control."), NotifyParentProperty(true), PersistenceMode(PersistenceMode.Attribute)]
        public override Color BorderColor
        {
            get { return base.BorderColor; }
            set { base.BorderColor = value; }
        }

        /// <summary>
        ///The border style.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute), Description("Gets or sets the border style of the Web server control."), NotifyParentProperty(true)]
        public override BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            set { base.BorderStyle = value; }
        }

        /// <summary>
        ///The border width.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute), Description("Gets or sets the border width of the Web server control."), NotifyParentProperty(true)]
        public override Unit BorderWidth
        {
            get { return base.BorderWidth; }
            set { base.BorderWidth = value; }
        }

        /// <summary>
        ///The width.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute), Description("Gets or sets the width of the Web server control."), NotifyParentProperty(true)]
        public override Unit Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }

        /// <summary>
        ///The height.
        /// </summary>
        [Description("Gets or sets the height of the Web server control."), NotifyParentProperty(true), PersistenceMode(PersistenceMode.Attribute)]
        public override Unit Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }

        /// <summary>
        ///The font properties.
        /// </summary>
        [Description("Gets the font properties associated with the Web server control."), NotifyParentProperty(true), PersistenceMode(PersistenceMode.Attribute), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public override FontInfo Font
        {
            // Read-only; font changes are made on the returned FontInfo, which belongs to the base
            // control style.
            get { return base.Font; }
        }

        /// <summary>
        ///The CssClass.
        /// </summary>
        [Description("The CssClass of this control. "), NotifyParentProperty(true), PersistenceMode(PersistenceMode.Attribute)]
        public override string CssClass
        {
            // Passed through to Label, which writes the class attribute itself, so no merge step
            // like the one in RSButton.Render is needed here.
            get { return base.CssClass; }
            set { base.CssClass = value; }
        }

        /// <summary>
        ///The label text.
        /// </summary>
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Description("The label text. "), PersistenceMode(PersistenceMode.Attribute)]
        public override string Text
        {
            // Delegates to Label.Text, the content Label renders inside its element; the
            // attributes let the designer persist it as markup.
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

    }
}
namespace Com.Zallavio.RapidSpell {
    [ToolboxItem(false)]
    public class RSLabel : global::Zallavio.RapidSpell.RSLabel 
    {
        /// <summary>
        /// Same label under the Com.Zallavio.RapidSpell namespace, hidden from the toolbox.
        /// </summary>
        public RSLabel() : base( ) { }
    }

}
