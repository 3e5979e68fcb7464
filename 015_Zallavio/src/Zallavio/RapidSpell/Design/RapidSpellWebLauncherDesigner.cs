using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;

namespace Zallavio.RapidSpell.Design {
   /// <summary>
   /// Designer for the RapidSpellWebLauncher control.
   /// </summary>
   internal class RapidSpellWebLauncherDesigner : System.Web.UI.Design.ControlDesigner
   {
      private RapidSpellWebLauncher _rapidSpellWebLauncher;
      
      public override void Initialize(IComponent component) 
      {
         _rapidSpellWebLauncher = (RapidSpellWebLauncher)component;
         base.Initialize(component);
		  // Adds help and about entries to the control's designer menu.
		  Verbs.AddRange(new DesignerVerb[] { new DesignerVerb("How to set-up spell checking", new EventHandler(OnHelp)), new DesignerVerb("About", new EventHandler(OnAbout)) }  );
      }
		private void OnAbout(object sender, EventArgs e) 
		{
			Design.RSWAboutForm frmAbout = new Design.RSWAboutForm();
			frmAbout.TopMost=true;
			frmAbout.Show();
		}
		
		/// <summary>
		/// Shadows the control property so PreFilterProperties can swap in its own descriptor and
		/// converter.
		/// </summary>
		public string TextComponentName {
			get {
				return _rapidSpellWebLauncher.TextComponentName;
			}
			set {
				_rapidSpellWebLauncher.TextComponentName = value;
			}
		}

		public string RapidSpellWebPage {
			get {
				return _rapidSpellWebLauncher.RapidSpellWebPage;
			}
			set {
				_rapidSpellWebLauncher.RapidSpellWebPage = value;
			}
		}

		private void OnHelp(object sender, EventArgs e) 
		{
			Design.RSWLHelpForm frmHelp = new Design.RSWLHelpForm();
			frmHelp.TopMost=true;
			frmHelp.Show();
		}

	  protected override void PreFilterProperties(IDictionary properties)
      {
         base.PreFilterProperties(properties);

         // The new converter offers sibling IDs as a drop-down for TextComponentName.
         PropertyDescriptor newText = (PropertyDescriptor)properties["TextComponentName"];
         if (newText!=null)
            properties["TextComponentName"] = TypeDescriptor.CreateProperty
               (this.GetType(), newText, new TypeConverterAttribute(typeof(TextComponentNameConverter)));
		}
	
      /// <summary>
      /// Renders the launcher itself between its begin and end tags so the designer shows the real
      /// markup.
      /// </summary>
      public override string GetDesignTimeHtml()
      {
         System.IO.StringWriter writer = new System.IO.StringWriter();
         HtmlTextWriter htmlWriter = new HtmlTextWriter(writer);

         //have to use these two methods to get the desiged control to display in the designer
         _rapidSpellWebLauncher.RenderBeginTag(htmlWriter);
         _rapidSpellWebLauncher.RenderForDesign(htmlWriter);
         _rapidSpellWebLauncher.RenderEndTag(htmlWriter);

         return writer.ToString();
      }
   }

	/// <summary>
	/// Offers the IDs of sibling controls as values for TextComponentName.
	/// </summary>
	[SecurityPermission(SecurityAction.Demand, Flags=SecurityPermissionFlag.UnmanagedCode)]
	internal class TextComponentNameConverter : TypeConverter
	{

		/// <summary>
		/// Can only convert strings
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string)) return true;
			return false;
		}


		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value == null) return string.Empty;
			if(value.GetType() == typeof(string))
				return (string)value;
			else
                throw GetConvertFromException(value);

		}



		/// <summary>
		/// Builds up a list of the IDs of the controls beside the launcher, and then
		/// returns the list as a set of standard values.
		/// </summary>
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			string[] textControlNames = null;
            if (context != null)
            {
				IComponent comp = context.Instance as IComponent;

				if (comp != null)
				{
					

					// Assumes the instance is a RapidSpellWebLauncher; any other component throws
					// on this cast.
					System.Web.UI.Control thisControlsParent=((RapidSpellWebLauncher)comp).Parent;
                    System.Collections.ArrayList controls = new System.Collections.ArrayList();
					//if there are any controls to iterate through
					if (thisControlsParent!=null && thisControlsParent.Controls.Count!=0)
					{
						IEnumerator controlEnumerator = thisControlsParent.Controls.GetEnumerator();
	
						while (controlEnumerator.MoveNext())
						{
							System.Web.UI.Control currentControl = (System.Web.UI.Control)controlEnumerator.Current;
							if (currentControl!=null) //dont want null elements
                                if (currentControl!=(RapidSpellWebLauncher)comp && currentControl.ID!=null && !currentControl.ID.Equals("")) //dont wnat any RapidSpellWebLaunchers without an ID
								    controls.Add(currentControl.ID);
						}
                        object[] returnObject = (object[])controls.ToArray(System.Type.GetType("System.String"));
					    textControlNames = (string[])returnObject; // the idea behind this long winded mess is to avoid an extra listmember for every null enumerator
					}
				}

					if (textControlNames==null)
					{
						textControlNames = new String[0];
					}
					// Sort puts IDs containing "text", ignoring case, first, then alphabetical,
					// e.g. "TextBox1" comes before "Button1".
					Array.Sort(textControlNames, new SComp()); //push text control name near the top
                		
			}
			return new TypeConverter.StandardValuesCollection(textControlNames);
		}



		/// <summary>
		/// Stops going deeper once 20 entries are collected, so large pages are not walked in full.
		/// </summary>
		private IList getSubControls(System.Web.UI.Control control)
		{
            System.Collections.ArrayList output = new System.Collections.ArrayList(control.Controls);
			foreach (System.Web.UI.Control ctrl in control.Controls)
			{
				if (output.Count<20)
				{
					output.AddRange(getSubControls(ctrl));
				}
				else
				{
					return output;
				}
			}
			return output;
		}

        private class SComp : IComparer
        {
            public int Compare(object a, object b)
            {
                string a2 = ((string)a).ToLower();
                string b2 = ((string)b).ToLower();
                // Only "text" in one of the two IDs decides; both or neither fall back to an
                // ordinal compare of the lower-cased text.
                if (a2.IndexOf("text") > -1 && b2.IndexOf("text") == -1) return -1;
                else if (b2.IndexOf("text") > -1 && a2.IndexOf("text") == -1) return 1;
                else return String.Compare(a2, b2);
            }
        }

		/// <summary>
		/// No
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Other values may be typed, not only the listed IDs.
			return false;
		}


        /// <summary>
        /// Only return true if can determine the type
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// Context is used without a null check, so a null context throws here.
			if ( context.Instance is IComponent ) 
			{
				return true;
			}
			return false;
		}
	}
}
