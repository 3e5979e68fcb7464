/*
 * Reads a named object from the RapidSpellMDict resources in the running assembly and returns it
 * as bytes.
 */
using System;
using System.Reflection;
using System.Resources;
using Zallavio.RapidSpell;

namespace Zallavio.RapidSpell
{
	public class WordList
	{
		
		public static byte[] ReadAll(string resourceObjectName)
		{
			
			/* read entire word list into a byte array */
			try
			{	
				
				ResourceManager rm = new ResourceManager("RapidSpellMDict",Assembly.GetExecutingAssembly());
				// A name not in the set returns null; a non-byte-array object makes the cast
				// throw.
				byte[] resAfter= (byte[])rm.GetObject(resourceObjectName);
			
				return resAfter;
			}	
		catch (MissingManifestResourceException e)
			{
				throw new ApplicationException("Couldn't find any resources.: " + e);
			}
	}

	}
}
