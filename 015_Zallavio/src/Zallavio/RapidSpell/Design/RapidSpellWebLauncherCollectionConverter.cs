namespace Zallavio.RapidSpell.Design
{
    using System;
    using System.Globalization;
    using System.ComponentModel;
    using System.Reflection;
    using System.Security.Permissions;
    using System.ComponentModel.Design.Serialization;

    /// <summary>
    /// Provides methods to convert RapidSpellWebLauncherCollection types.
    /// </summary>
    internal class RapidSpellWebLauncherCollectionConverter : TypeConverter
    {
        /// <summary>
        /// This overload can convert from string.
        /// </summary> 
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string)) return true;
			return false;
        }

        /// <summary>
        /// Converts given value object to RapidSpellWebLauncherCollection.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A null value turns into an empty string, not an empty collection.
            if (value == null) return string.Empty;

			try
			{
				if (value.GetType() == typeof(string)) //converting from a string
				{  
					//build a RapidSpellWebLauncherCollection from a string
						string s = (string) value;
						// No trimming and no dropping of empty parts: "a, b" gives "a" and " b",
						// and "" gives one empty entry.
						string[] split = s.Split(",".ToCharArray());
						RapidSpellWebLauncherCollection returnCollection = new RapidSpellWebLauncherCollection();
						for (int i=0; i<split.Length; i++)
							returnCollection.Add(split[i]);
						return returnCollection;
				} 
				// Non-string input returns null instead of throwing.
				return null;
			}
			catch (Exception ex)
			{
				// The source text and the error message are joined with no separator.
				throw GetConvertFromException(value.ToString() + ex.Message);
			}

        }

        /// <summary>
        /// Determines if a conversion can be done from a RapidSpellWebLauncherCollection to given destination type.
        /// </summary>
        /// <returns>True or false.</returns> 
        public override bool CanConvertTo(ITypeDescriptorContext context, Type targetType)
        {
            if (targetType == typeof(string) || targetType == typeof(InstanceDescriptor)) return true;
            return base.CanConvertTo(context, targetType);
        }

        /// <summary>
        /// Converts RapidSpellWebLauncherCollection to given destination type
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type targetType)

        {
            // Joins the IDs with commas and no spaces, e.g. "a","b" gives "a,b", the form
            // ConvertFrom splits.
            if (targetType == typeof(string))
             {
                string returnString ="";
                RapidSpellWebLauncherCollection rswlc=null;
				RapidSpellWebMultiple rswm=null;
				
				try
                {
                    if (value!=null) 
						{
							rswlc=(RapidSpellWebLauncherCollection)value;

							// This cast throws when the instance is not a RapidSpellWebMultiple,
							// and the catch then rethrows.
							if (context != null && context.Instance!=null)
								rswm =(RapidSpellWebMultiple) context.Instance;

							for (int i=0;i<rswlc.Count;i++)
							{
								returnString=returnString + rswlc[i];
								if (i<rswlc.Count-1) returnString=returnString + ",";
							}
						}
                }
                catch (Exception ex)
				{
					returnString="Internal error occured " + ex.Message;
					throw( new Exception("Error occured;" + ex.Message));
				}
                return returnString;
            }
            
            else if (targetType == typeof(InstanceDescriptor)) 
            {
                InstanceDescriptor id = null;
                System.Type[] types = new System.Type[1];
                types[0] = typeof(string);
                // Code is written as a call to a constructor taking one string; with no such
                // constructor, null is returned.
                ConstructorInfo ci = typeof(RapidSpellWebLauncherCollection).GetConstructor(types);
                RapidSpellWebLauncherCollection collValue = (RapidSpellWebLauncherCollection)value;
                if (ci != null) id = this.CreateInstanceDescriptor(ci, collValue);     
                return id;
            }
            return base.ConvertTo(context, culture, value, targetType);
        }

        /// <summary>
        /// Creates an InstanceDescriptor of a given constructor and its value.
        /// </summary>
        private InstanceDescriptor CreateInstanceDescriptor(ConstructorInfo ci, RapidSpellWebLauncherCollection t)        {
              // The constructor receives the collection's ToString output.
              return new InstanceDescriptor( ci, new object[]{t.ToString()});    
        }
        
        /// <summary>
        /// The standard values returned do not represent a complete list.
        /// </summary>
        /// <returns>False.</returns> 
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        /// <summary>
        /// Determines if standard values should be returned.
        /// </summary>
        /// <returns>False.</returns> 
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

    }
}
