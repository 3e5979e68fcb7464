/*
 * Converts launcher lists between a comma-separated string of IDs and
 * RapidSpellWebLauncherCollection, for property editing and designer code generation. ConvertFrom
 * splits a string into entries. ConvertTo with a string target joins the entries back with commas.
 * ConvertTo with an InstanceDescriptor target describes the collection as a call to its one-string
 * constructor, so a designer can recreate it.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Web.UI;

using System.Web.UI.WebControls;
using System.Drawing.Design ;
using System.Web.UI.Design.WebControls;

#endregion
namespace Com.Zallavio.RapidSpell.Design
{
    /// <summary>
    /// This class is used to convert between string and RapidSpellWebLauncherCollection
    /// </summary>
    internal class RapidSpellWebLauncherCollectionConverter : TypeConverter
    {
        #region Public methods

		/// <summary>
		/// Only string input is accepted; every other source type reports false without asking the
		/// base converter.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string)) return true;
			else return false;
		}

		/// <summary>
		/// A null value yields an empty string rather than a collection, and a non-string value
		/// yields null. Any exception during the split or the adds is rethrown through
		/// GetConvertFromException, with the value's text put before the message.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value == null)
				return String.Empty;
			else
			{
				try
				{
					if (value.GetType() == typeof(string))
					{
						string vals = (string) value;
						string[] pairs;
						// Pieces go to Add as they are, so "a, b" gives "a" and " b", and an empty
						// string gives one empty entry.
						pairs = vals.Split(',');

							RapidSpellWebLauncherCollection objDataList = new RapidSpellWebLauncherCollection();

							for(int currPos = 0; currPos < pairs.Length; currPos++)
							{
						
									objDataList.Add(pairs[currPos]);

							}

					
							return objDataList;
					}

					return null;
				}
				catch (Exception e)
				{
                    throw base.GetConvertFromException(value + e.Message);
				}
			}
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type targetType)
		{
			// String and InstanceDescriptor are handled here; other targets get the base
			// converter's answer.
			if (
                (targetType == typeof(string))
                || (targetType == typeof(InstanceDescriptor))
				) return true;

			return base.CanConvertTo(context, targetType);
		}

		public override object ConvertTo(ITypeDescriptorContext context,
			 CultureInfo culture,
			 object value,
			 Type targetType)
		{
			// Entries are joined with commas and no trailing comma, so entries a, b and c give
			// "a,b,c"; a null value gives an empty string. Any failure is rethrown as a plain
			// Exception, including a context instance that is not a RapidSpellWebMultiple.
			if (targetType == typeof(string))
			{

				string fontValue = "";
                RapidSpellWebLauncherCollection currLaunchers = null;
                RapidSpellWebMultiple rswm = null;
					
				
				try
				{
                    if (value!=null)
                    {
				        
                        currLaunchers = (RapidSpellWebLauncherCollection) value;
					    if (context!=null && context.Instance!=null) rswm = (RapidSpellWebMultiple)context.Instance;

                        for(int i=0; i<currLaunchers.Count; i++)
                        {
                            fontValue += currLaunchers[i];

                            if( i<currLaunchers.Count-1 )
                                fontValue += ",";
                        }
    				
                    }

				}
				catch(Exception e)
				{
					fontValue  = "Internal error occured " + e.Message;
					throw new Exception("Error occured;" + e.Message);
				}
				

				
				return fontValue;
			}
			else if (targetType == typeof(InstanceDescriptor))
			{
				InstanceDescriptor id = null;
				// If the collection type has no public constructor taking one string, the
				// descriptor stays null and null is returned.
				ConstructorInfo ci = typeof(RapidSpellWebLauncherCollection).GetConstructor(new Type[]{typeof(string)});
				
				// Get strings to use

				RapidSpellWebLauncherCollection currRapidSpellWebLauncher = (RapidSpellWebLauncherCollection) value;
				
				if (ci != null)
				{
					id = new InstanceDescriptor(ci, new object[] {
																	currRapidSpellWebLauncher.ToString()
																});
				}
				return id;
			}
			
			return base.ConvertTo(context, culture, value, targetType);
		}
        
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// No, standard list isn't exclusive...can still enter values manually
			return false;
		}

		/// <summary>
		/// Answers false whatever the instance is, so the grid offers no drop-down list; context
		/// must not be null because its Instance is read.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// No standard values are offered
			if(context.Instance is IComponent)
			{
				return false;
			}
			return false;
		}

        #endregion
    }

}
