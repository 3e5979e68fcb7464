using System;
using System.Collections;
using System.ComponentModel;
using Microsoft.Win32;
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.Design;
using Zallavio.RapidSpell.FrameWorkSpecific;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// This is a collection that contains the IDs specified by the Site in the designer
	/// </summary>
	[Editor(typeof (IAYTTextBoxCollectionEditor),typeof(System.Drawing.Design.UITypeEditor))]
	class IAYTTextBoxCollection
	{
		private ArrayList list = new ArrayList();
        
        
		/// <summary>
		/// Default Constructor
		/// </summary>
		public IAYTTextBoxCollection(){}


		/// <summary>
		/// comma separated list
		/// </summary>
		/// <param name="members"></param>
		public IAYTTextBoxCollection(string members)
		{
			if(!string.IsNullOrEmpty(members))
			{
				// Entries are neither trimmed nor dropped when empty: "a, b" gives "a" and " b".
				// Null or an empty string gives an empty collection.
				string[] MyArray=members.Split(new char[] {','});
				for(int i=0;i<MyArray.Length;i++)
				{
					list.Add(MyArray[i]);
				}
			}
		}
        
        
		public IEnumerator GetEnumerator()
		{
            
			return list.GetEnumerator();
		}

		/// <summary>
		/// Add an ID
		/// </summary>
		/// <param name="ID">The ID of the AYTTextBox to Add</param>
		public void Add(object ID)
		{
			list.Add(ID);
		}

		/// <summary>
		/// Gets the number of members
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Count
		{
			get
			{
				return list.Count;
			}
		}

		/// <summary>
		/// Gets or sets members via the index
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object this[int index]
		{
			get
			{
				return(list[index]);
			}
			set
			{
				list[index]=value;
			}
		}

		/// <summary>
		/// Get a comma seperated list of the values
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			string ret="";
			for(int i=0;i<Count;i++)
			{
				// Entries are joined with commas and no spaces, so ["a","b"] becomes "a,b", and a
				// null entry adds nothing. An entry containing a comma splits into several entries
				// when the string is passed back to the constructor.
				ret+=this[i];
				if(i<Count-1)
					ret+=",";
			}
			return ret;
		}

	}
}
