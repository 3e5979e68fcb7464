/*
 * A Label whose Text is persisted as a tag attribute and marked to notify its parent when it
 * changes. It is hidden from the toolbox, and its inner markup is parsed by RSGenericBuilder.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Com.Zallavio.RapidSpell
{
	/// <summary>
	/// Summary description for RSLabel.
	/// </summary>
	/// 
	[
	ToolboxItem(false),
	ControlBuilder(typeof(RSGenericBuilder))
	]
	public class RSLabel : System.Web.UI.WebControls.Label
	{
		public RSLabel():base()
		{}

		[
		PersistenceMode(PersistenceMode.Attribute),		
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Description ("The label text. "),
		NotifyParentProperty(true)
		]
		public override string Text
		{
			get {return base.Text;}
			set{ base.Text = value;}
		}
	}
}
