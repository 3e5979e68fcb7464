using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Com.Zallavio.RapidSpell
{
	/// <summary>
	/// Summary description for RSText.
	/// </summary>
	[ControlBuilder(typeof(RSGenericBuilder))]
	public class RSText:HtmlInputText
	{
		short tabIndex = 0;

		public RSText(string type):base(type)		//Constuctor
		{}

		public RSText():base(){}

		[
		PersistenceMode(PersistenceMode.Attribute),		
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description ("The text value. "),
		NotifyParentProperty(true)
		]
		public override string Value
		{
			get {return base.Value;}
			set{base.Value = value;}
		}

		/// <summary>
		/// The field starts at 0, and no attribute is rendered until the setter runs. The getter
		/// never reads Attributes.
		/// </summary>
		[
		Description ("The button tab index. "),
		NotifyParentProperty(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public short TabIndex
		{
			get{ return tabIndex; }
			set{ tabIndex = value;
				// Removing the attribute before adding it keeps exactly one TabIndex attribute,
				// holding the latest value.
				base.Attributes.Remove("TabIndex");			//remove tabIndex if it already exists in control
				base.Attributes.Add("TabIndex",System.Convert.ToString(tabIndex));	//add the tab index back on again
			}
		}
    }
}
