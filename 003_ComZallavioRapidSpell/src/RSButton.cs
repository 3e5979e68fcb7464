using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

namespace Com.Zallavio.RapidSpell
{
	/// <summary>
	/// Summary description for RSButton.
	/// </summary>
	[
	ControlBuilder(typeof(RSGenericBuilder))
	]
	public class RSButton:HtmlInputButton
	{
		short tabIndex = 0;

		public RSButton(string type):base(type)		//Constuctor
		{}

		public RSButton():base(){}
		
		/// <summary>
		/// Overridden only to attach designer metadata; get and set pass straight to the base
		/// value.
		/// </summary>
		[
		PersistenceMode(PersistenceMode.Attribute),		
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description ("The button text. "),
		NotifyParentProperty(true)
		]
		public override string Value
		{
			get {return base.Value;}
			set{base.Value = value;}
		}

		/// <summary>
		/// The getter returns the field, not the attribute, so a TabIndex put straight into
		/// Attributes is not seen here.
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
				// Removing the attribute before adding it leaves a single TabIndex attribute that
				// holds the new value.
				base.Attributes.Remove("TabIndex");			//remove tabIndex if it already exists in control
				base.Attributes.Add("TabIndex",System.Convert.ToString(tabIndex));	//add the tab index back on again
			}
		}
    }
}
