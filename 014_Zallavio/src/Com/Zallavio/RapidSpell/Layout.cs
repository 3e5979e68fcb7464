/*
 * Holds an HTML layout string declared as a tag attribute, parsed with LayoutBuilder and also
 * readable line by line.
 */
#region Using directives

using System;
using System.Web.UI;
using System.ComponentModel;

#endregion //Using directives

namespace Com.Zallavio.RapidSpell
{
	[ControlBuilder(typeof(LayoutBuilder))]
	public class Layout
	{
		#region Public properties

        /// <summary>
        /// The HTML layout.
        /// </summary>
        [
        BrowsableAttribute(true),
        PersistenceMode(PersistenceMode.Attribute),   
        NotifyParentProperty(true),      
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Description("The Html layout.")
        ] 
        public string Html
        {
            get  
            {
                return _html;
            }
            set
            {
                _html = value;
            }

        }

        private string _html = "";

        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        BrowsableAttribute(false)
        ]
        public string[] HtmlArray
        {
            get
            {
                // Splitting on CR and LF separately leaves an empty element for each CRLF, so
                // "a\r\nb" gives "a", "" and "b".
                return _html.Split('\r','\n');
            }
        }

		#endregion //Public properties
	}
}
