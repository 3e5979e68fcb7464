using System;
using System.Collections;
using System.Web.UI;
using System.ComponentModel;

namespace Com.Zallavio.RapidSpell.Design {
        
	
	/// <summary>
	/// Suggests the IDs of the launcher's sibling controls for TextComponentName, while any typed
	/// string is still accepted.
	/// </summary>
	internal class TextComponentNameConverter : TypeConverter
	{
		
		public TextComponentNameConverter(){
		}
		#region TypeConverter Members
		public override bool CanConvertFrom(ITypeDescriptorContext context,
			Type sourceType) {
	
			// Test for string
			if (sourceType == typeof(string))
				return true;
	
			return false;
		}


		//Does not return a designer dialog of any kind, just returns the string
		public override object ConvertFrom(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture, object value) {
			// If value is null, return String.Empty.
			if (value == null)
				return String.Empty;

			// Evaluates to true if value is a String.
			if (value.GetType() == typeof(string))
				return (string)value;

			throw GetConvertFromException(value);
		}


		/// <summary>
		/// Lists only direct children of the launcher's parent, skipping the launcher itself and
		/// controls with no ID. For example, siblings Button1 and TextBox1 plus an unnamed label
		/// give TextBox1, then Button1.
		/// </summary>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context){
			string[] sTemp=null;
		if(context!=null){   
				
			   // Get an IComponent reference from the context Instance.
			   System.ComponentModel.IComponent comp = context.Instance 
				  as System.ComponentModel.IComponent;
			if(comp!=null){
					// Assumes the component being edited is a RapidSpellWebLauncher, so any other
					// component throws here.
					Control parent = ((RapidSpellWebLauncher)comp).Parent;
						ArrayList names=new ArrayList();
						if(parent!=null && parent.Controls.Count>0){
							foreach(Control c in parent.Controls){
								if(c!=null)if(c!=comp)if(c.ID!=null)if(!c.ID.Equals(""))names.Add(c.ID);
							}
							sTemp = (string[])names.ToArray(Type.GetType("System.String"));
						}
					}
			if(sTemp==null)sTemp=new String[0];
			// Names containing "text" sort first, so likely text boxes head the list.
			Array.Sort(sTemp,new SComp());
			}
			return new TypeConverter.StandardValuesCollection(sTemp);
		}

		//recursive method, stops recursing once 20 items are collected, to prevent recursing the entire tree which could be millions of nodes.
		private System.Collections.IList getSubControls(Control control){
			ArrayList out1 = new ArrayList(control.Controls);
			foreach(Control child in control.Controls)
				if(out1.Count<20)
					out1.AddRange(getSubControls(child));
				else
					return out1;
			return out1;
		}

		//values not in the list are allowed
		public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context){
			return false;
		}

		//Supports box which lists all options
		public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context){
			// Only components get the drop-down. Other instances show a plain text field.
			if (context.Instance is IComponent)
				return true;

			return false;
		}
		#endregion

			private class SComp : IComparer {
				/// <summary>
				/// The comparison ignores case. Any name containing "text" precedes any name
				/// without it, and ties fall to String.Compare on the lowercased names.
				/// </summary>
				public int Compare(object a, object b) {
					string aS=((string)a).ToLower();
					string bS=((string)b).ToLower();
					if(aS.IndexOf("text")>-1 && bS.IndexOf("text")==-1){return -1;} 
					else if(bS.IndexOf("text")>-1 && aS.IndexOf("text")==-1){return 1;} 
					else return String.Compare(aS, bS);
				}
			}


	}
}
