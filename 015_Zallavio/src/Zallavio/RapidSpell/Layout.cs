using System;
using System.Web.UI;
using System.ComponentModel;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// (Optional) RapidSpell layout.
    /// </summary>
    [ControlBuilderAttribute(typeof(LayoutBuilder))]
    public class Layout
    {
        string _html = "";

        /// <summary>
        /// The Html layout.
        /// </summary>
        [Description("The Html layout."),
        NotifyParentProperty(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        PersistenceMode(PersistenceMode.Attribute),
        Browsable(true)]
        public String Html
        {
            get { return _html; }
            set { _html = value; }
        }

        /// <summary>
        /// Returns the html as an array of strings (each element split by new line characters).
        /// </summary>

        [
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            Browsable(false)
        ]
        public String[] HtmlArray
        {
            // Recomputed on every read. Splitting on both characters leaves an empty element
            // between CR and LF, e.g. "a\r\nb" gives "a", "", "b".
            get
            {
                return _html.Split(new char[] { '\r', '\n' });
            }
        }
    }
}
