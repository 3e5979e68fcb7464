using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.HtmlControls;
using Com.Zallavio.RapidSpell;
using System.ComponentModel;
using System.Web.UI;

using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Web.UI.WebControls;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Used on spell checking dialogs for dropdown menus, dynamically inserted by RapidSpell.
    /// </summary>
    [System.Web.UI.ControlBuilderAttribute(typeof(RSGenericBuilder))]
    public class RSSelect : System.Web.UI.HtmlControls.HtmlSelect
    {
        /// <summary>
        ///The initial background colour.
        /// </summary>
        [Description("Gets or sets the background color of the Web server control."), PersistenceMode(PersistenceMode.Attribute), NotifyParentProperty(true)]
        public Color BackColor
        {
            get { return _style.BackColor; }
            set { _style.BackColor = value; }
        }

        /// <summary>
        ///The initial foreground colour.
        /// </summary>
        [NotifyParentProperty(true), Description("Gets or sets the foreground color of the Web server control."), PersistenceMode(PersistenceMode.Attribute)]
        public Color ForeColor
        {
            get { return _style.ForeColor; }
            set { _style.ForeColor = value; }
        }

        /// <summary>
        ///The initial border colour.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute), Description("Gets or sets the border color of the Web server control."), NotifyParentProperty(true)]
        public Color BorderColor
        {
            get { return _style.BorderColor; }
            set { _style.BorderColor = value; }
        }

        /// <summary>
        ///The initial border style.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute), Description("Gets or sets the border style of the Web server control."), NotifyParentProperty(true)]
        public BorderStyle BorderStyle
        {
            get { return _style.BorderStyle; }
            set { _style.BorderStyle = value; }
        }

        /// <summary>
        ///TThe initial border width.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute), NotifyParentProperty(true), Description("Gets or sets the border width of the Web server control.")]
        public Unit BorderWidth
        {
            get { return _style.BorderWidth; }
            set { _style.BorderWidth = value; }
        }

        /// <summary>
        ///The initial width.
        /// </summary>
        [NotifyParentProperty(true), PersistenceMode(PersistenceMode.Attribute), Description("Gets or sets the width of the Web server control.")]
        public Unit Width
        {
            get { return _style.Width; }
            set { _style.Width = value; }
        }

        /// <summary>
        ///The initial height.
        /// </summary>
        [Description("Gets or sets the height of the Web server control."), PersistenceMode(PersistenceMode.Attribute), NotifyParentProperty(true)]
        public Unit Height
        {
            get { return _style.Height; }
            set { _style.Height = value; }
        }

        /// <summary>
        ///The element's font properties.
        /// </summary>
        [Description("Gets the font properties associated with the Web server control."), PersistenceMode(PersistenceMode.Attribute), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true)]
        public FontInfo Font
        {
            get { return _style.Font; }
        }

        /// <summary>
        ///The element's CSS Style Class.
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
        ///The element's tab index.
        /// </summary>
        [NotifyParentProperty(true), Description("The button tab index. "), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public short TabIndex
        {
            get { return tabIndex; }
            // Removed before adding so the attribute holds only the latest value.
            set
            {
                tabIndex = value;
                Attributes.Remove("TabIndex");
                Attributes.Add("TabIndex", Convert.ToString(tabIndex));
            }
        }

        /// <summary>
        /// Style values are kept here and merged into the Style attribute only at render time, so
        /// changes made before Render take effect.
        /// </summary>
        short tabIndex = 0;
        Style _style = new Style();

        public RSSelect() : base() { }

        /// <summary>
        /// Override render so that the style and Class are applied.
        /// </summary>
        /// <param name="output">Writer.</param>
        protected override void Render(System.Web.UI.HtmlTextWriter output)
        {

            //don't use object assigned to Style="", instead write to existing Attributes:
            StyleCSSStyleCollectionMerger.SetCollection(_style, this.Style);

            // Empty or null CssClass removes any class attribute left from an earlier render.
            if (this.CssClass != null && this.CssClass != "")
                Attributes["class"] = this.CssClass;
            else
                Attributes.Remove("class");

            base.Render(output);
        }

    }
}
namespace Com.Zallavio.RapidSpell {
    /// <summary>
    /// Alias under the older namespace so older pages keep resolving; hidden from the toolbox.
    /// </summary>
    [ToolboxItem(false)]
    public class RSSelect : global::Zallavio.RapidSpell.RSSelect 
    {
        public RSSelect() : base( ) { }
    }
}

///<summary>This namespace contains obsolete classes, kept for backwards compatibility </summary>
namespace Com.Zallavio.RapidSpell
{
    /// <summary>
    /// Purely purely for backwards compatibility reasons.
    /// </summary>
    public class This_Namespace_Exists_For_Backwards_v2_Compatibility_ONLY
    {
        /// <summary>
        /// Purely for backwards compatibility reasons.
        /// </summary>
        public This_Namespace_Exists_For_Backwards_v2_Compatibility_ONLY()
        {

        }
    }
}
