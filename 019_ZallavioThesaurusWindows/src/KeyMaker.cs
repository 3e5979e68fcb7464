/*
 * Builds a key from a future date, a tag and a random number, shifting each byte, writing it as
 * two hex digits and appending a checksum digit.
 */
using System;
using System.Text;

namespace Zallavio.Thesaurus.Windows
{
	internal class KeyMaker
	{
		public KeyMaker()
		{
		}

		static Random r = new Random();

		static byte transform(byte b) 
		{
			c++;
			if (c>20) c = 0;
			// Keeps bytes 32–126 in range; the static x is 7 here, so '0' (48) with c=1 gives
			// (16+7+1)%95+32 = 56.
			return (byte)((((b-32) + x + c) % 95)+32);
		}
		
		static int x = 7;

		internal static String MakeTempKey(int x)
		{
			c = 0;
			
			DateTime now = DateTime.Now;
			DateTime then = now.AddDays(x);

			String s = then.Year + "-" + then.Month + "-" + then.Day + "|VXT|" + r.Next(900000);

			String retval = "";
			byte[] bytes = System.Text.Encoding.ASCII.GetBytes(s.ToString());
        
			int checksum = 0;
			for (int i=0; i<bytes.Length; i++) 
			{
				bytes[i] = transform(bytes[i]);
				retval += string.Format("{0:X2}", bytes[i]);
				checksum += bytes[i];
			}
			retval += checksum % 10;

			return retval;
		}

		static int c = 0;


	}
}
