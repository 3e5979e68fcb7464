using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.ComponentModel.Design.Serialization;

namespace Zallavio.RapidSpell.Design
{
	[TypeConverter(typeof(IAYTTextBoxCollectionConverter))]
	class IAYTTextBoxCollectionConverter : TypeConverter
	{
		
		/* 
		 * Implementation of CanConvertFrom()
		 */
		public override bool CanConvertFrom (ITypeDescriptorContext context , Type sourceType)
		{
			if (sourceType == typeof(string)) 
				return true;

			return false;
		}

		/*
		 * Implementation of ConvertFrom()
		 */
		public override object ConvertFrom (ITypeDescriptorContext context , CultureInfo culture , object value)
		{
			// are we receiving a null value?
			if (value == null)
			{
                // A null input gives an empty string, not a collection.
                return string.Empty;
			}
				
			//we are receiving a string and wish to convert it into a collection
			try
			{
				//is the value being sent to us a string
				if (value.GetType() == typeof(string))
				{
					// Each comma-separated part is added as it stands, with no trimming, so "a, b"
					// yields "a" and " b".
					string[] stringValue = ((string)value).Split(',');
					IAYTTextBoxCollection returnVal = new IAYTTextBoxCollection();
					for(int i = 0; i<stringValue.Length; i++)
					{
						returnVal.Add(stringValue[i]);
					}
					return returnVal;
				}
				return null;				
			}
			catch(Exception e)
			{
				throw GetConvertFromException((value != null ? value.ToString() : "")+e.Message);
			}							
		}

		/*
		 * Implementation of CanConvertTo()
		 */
		public override bool CanConvertTo(ITypeDescriptorContext context , Type targetType)
		{
			// the object shall only be converted into an 
			// InstanceDescriptor or string object
			if (targetType == typeof(string) || targetType == typeof(InstanceDescriptor))
				return true;				
			else
				return base.CanConvertTo(context, targetType);
		}

		/*
		 * Implementation of ConvertTo()
		 */
		public override object ConvertTo(ITypeDescriptorContext context , CultureInfo culture , object value , Type targetType)
		{
			if (targetType == typeof(string))
			{
				// Converting to a string always gives an empty string, so the property grid shows
				// no text whatever the contents.
				return "";
			}
			
			if (targetType == typeof(InstanceDescriptor))
			{
				// This is where the code generation is actually accomplished. This code
				// affects the value shown in the lower pane.
				InstanceDescriptor descriptor = null;				
				// Generated designer code rebuilds the collection through its string constructor
				// using the collection's ToString(). Without that constructor the descriptor is
				// null.
				ConstructorInfo info = typeof(IAYTTextBoxCollection).GetConstructor(new Type[] { typeof(string) });				
				IAYTTextBoxCollection iawTBC = (IAYTTextBoxCollection)value;				
				
				if (info != null)
				{
					descriptor = new InstanceDescriptor(info, new object[] { iawTBC.ToString()});
				}				
				return descriptor;
			}			
			return base.ConvertTo(context, culture, value, targetType);
		}

		/*
		 * Implementation of GetStandardValuesExclusive()
		 */
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{return false;
		}

		/*
		 * Implementation of GetStandardValuesSupported()
		 */
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{IComponent parent = context.Instance as IComponent;
				return false;
		}
	}
}
