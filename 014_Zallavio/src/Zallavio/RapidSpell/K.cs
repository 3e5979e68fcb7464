using System;
using System.Security;
using System.Configuration;
using System.Text;
using System.Web;
using System.Xml.XPath;

namespace Zallavio.RapidSpell
{
    #region Private Classes

    /// <summary>
	/// This class is used by the RS class to keep track of whether or not the 
	/// Rapid-Spell component is licensed to run on certain websites, and it 
	/// is the only part of the source code that provides the C# code used to
	/// encode and decode the license key. 
	///	
	/// </summary>
	internal class K
	{
		#region Instance Methods
		/// <summary>
		/// Empty, with licensedIPs null, until cLic decodes a key. After cLic, LSN and LIPS may
		/// hold replacement display text instead of the key's values.
		/// </summary>
		private string licensedServerName = "";

		private string[] licensedIPs;

		/// <summary>
		/// The server that this DLL is licensed to run on
		/// </summary>
		internal string LSN
		{
			get { return licensedServerName; }
		}

		/// <summary>
		/// The server IP addresses that this DLL is licensed to run on		
		/// </summary>
		internal string[] LIPS
		{
			get { return licensedIPs; }
		}
		
		/// <summary>
		/// Reformats a hex string that has been modified and converts it back to ASCII
		/// Producing a string that was separated by |'s and decimals
		/// </summary>
		/// <param name="k">A 'reformatted' license key</param>
		/// <returns>An unformatted version of this license key</returns>
		private string rk(string k) 
		{
			// Any failure, including a null, empty or short key or non-hex digits, returns null
			// instead of throwing.
			try 
			{				
				// invtransform advances c once per byte, so c must be reset before every decode or
				// the same key decodes differently on a second call. Concurrent calls on one
				// instance share c.
				c = 4;//starting value of the licensing function counter
				//the last character is a number - indicates the result of the algorithm (which
				//itself depends on generating a number from the string).
				int dataResult = Int16.Parse(k.Substring( k.Length-1,1));

				// The key is hex digit pairs followed by one decimal check digit. For example, 11
				// characters give 5 bytes; with 12 characters the character before the check digit
				// is ignored.
				byte [] asciiBytes = new byte[(k.Length-1)/2];
				char[] asciiChars = new char[asciiBytes.Length];

				int numBytes = 0;
				for(int i = 0; i < asciiBytes.Length; i++) {
					asciiBytes[i] = 	(byte) int.Parse(k.Substring(i*2,2),
						System.Globalization.NumberStyles.HexNumber);
					// The checksum sums the raw bytes before invtransform. Only its last decimal
					// digit is compared with the check digit.
					numBytes+=asciiBytes[i];
					asciiBytes[i]= invtransform(asciiBytes[i]);
				}

				//check that check-sum is ok (allows for length not be be necessarily 5 
				//digits by taking the 1's digit of result
				if(numBytes%10!=dataResult) return null;

				Decoder dec = Encoding.ASCII.GetDecoder();

				dec.GetChars(asciiBytes, 0, asciiBytes.Length, asciiChars, 0);

				return new string(asciiChars);
			}
			catch(Exception) 
			{
			}
			return null;
		}

		/// <summary>
		/// Checks whether this instance of RS has a valid license for this
		/// specific webserver.
		/// </summary>
		/// <param name="request">The current HttpRequest</param>
		/// <param name="k">A 'reformatted' license key</param>
		/// <returns>true if this license key is valid for this webserver</returns>
		internal bool cLic(System.Web.HttpRequest request, string k) 
		{
			// Defaults to on when the setting is absent. Once the setting exists, only "true" in
			// any case keeps it on.
			bool allowDevModeFreePass = true;
			if(System.Configuration.ConfigurationSettings.AppSettings["AllowDevModeFreePass"]!=null)
				allowDevModeFreePass= System.Configuration.ConfigurationSettings.
					AppSettings["AllowDevModeFreePass"].ToLower().Equals("true");

			//get IP of server that this request was made to
			string serverIP=request.ServerVariables["LOCAL_ADDR"];
			//get the server name which this request was made to
			string serverName=request.ServerVariables["SERVER_NAME"];
			//get the client's IP address
			string remoteIP=request.ServerVariables["REMOTE_ADDR"];
			
			return cLic(serverName, serverIP, allowDevModeFreePass, k, remoteIP);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="serverName">The server requested to</param>
		/// <param name="serverIP"></param>
		/// <param name="allowDevModeFreePass"></param>
		/// <param name="k"></param>
		/// <param name="remoteAddr">The client's IP address</param>
		/// <returns></returns>
		private bool cLic(string serverName, string serverIP, 
			bool allowDevModeFreePass, string k, string remoteAddr)
		{
			bool res=false;

			string[] keyContents = GetV(k);
			//get licensed info out of key
			if(keyContents!=null) 
			{
				licensedServerName = keyContents[0];
				licensedIPs = keyContents[1].Split(',');
			}

			//if this is a time-limited evaluation version, determine whether license is valid
			if(licensedServerName=="KEYOTITLTDTRIAL")
			{	
				try
				{
					//the first IP entry holds the expiry date
					string[] evalDate = licensedIPs[0].Split('-');
						
					// Fields 3, 2 and 1 are read as year, month and day. Any parse or range error
					// falls to the catch and rejects the key.
					System.DateTime expiryDate = new System.DateTime(int.Parse(evalDate[3]), int.Parse(evalDate[2]), int.Parse(evalDate[1]));
					
					//change licensing message to a simple statement of validity
					licensedServerName = "Evaluation (time limit)";
					// The fields are overwritten with display text, which LSN and LIPS then
					// return.
					licensedIPs = new string[]{"expires " + expiryDate.ToShortDateString()};

					//valid until the expiry date has passed
					if(expiryDate<System.DateTime.Today)
						res=false;
					else
						res=true;
				}
				catch(Exception) 
				{
					res=false;
				}
			}
			else
			{
				//Check for the developer workstation
				if(allowDevModeFreePass)
					if(serverIP.Equals(remoteAddr) || serverIP.Equals("127.0.0.1"))
				{
					licensedServerName="DEVELOPER(localhost)";
					licensedIPs=new string[]{"DEVELOPER(127.0.0.1)"};
					res=true;
					return res;
				}

				if(keyContents!=null)
				{
					//For UnlimitedServerSuite, ignore server/IP checking					
					if(licensedServerName.Equals("zhiunlimited9834") && licensedIPs[0].Equals("321.123.321.123"))
					{
						res = true;
						licensedServerName="Unlimited";
						licensedIPs[0]="Unlimited For";
					}
					
					// A leading or trailing "*" turns the licensed name into a suffix or prefix
					// pattern; a lone "*" matches nothing this way. Only serverName is lowercased
					// here, so the pattern must already be lower case to match.
					bool startsWith = licensedServerName.StartsWith("*") && licensedServerName.Length>1;
					bool endsWith = licensedServerName.EndsWith("*") && licensedServerName.Length>1;
					
					if(licensedServerName.ToLower().Equals(serverName.ToLower())
						|| licensedServerName.ToLower().Equals("www."+serverName.ToLower())
						|| serverName.ToLower().Equals("www."+licensedServerName.ToLower())
						|| (startsWith && serverName.ToLower().EndsWith(licensedServerName.Substring(1))) 
						|| (endsWith && serverName.ToLower().StartsWith(licensedServerName.Substring(0, licensedServerName.Length-1))))
					{
						// A name match alone is not enough: one listed IP must equal the server IP
						// or be the entry that accepts any IP.
						for ( int i = 0; i < licensedIPs.Length; i++ ) 
						{
							if ( licensedIPs[i].Equals(serverIP) || licensedIPs[i].Equals("999.999.999.999")) res = true;
						}
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Gets an array of the values contained in post-decoded version of k
		/// Contains {serverName, licensedIPs}
		/// </summary>
		/// <param name="k"></param>
		/// <returns></returns>
		internal string[] GetV(string k) 
		{
			k = rk(k);
			if(k==null)
			{
				return null;
			}
			else
			{
				return k.Split('|');				
			}
		}
			
		/// <summary>
		/// Encrypts each ascii value, used to make the interpretation of key difficult
		/// to people who try to examine the memory space used by this dll (also used
		/// on the server-side
		/// </summary>
		/// <param name="b">Ascii byte</param>
		/// <returns></returns>
		private byte transform(byte b) 
		{ 
			// c advances before use and wraps from 20 to 0. Bytes in 32..126 map to bytes in
			// 32..126.
			c = ++c > 20 ? 0 : c; return (byte)((b-32+x+c)%95+32); 
		}
		
		/// <summary>
		/// Decrypts each ascii value of the license key
		/// </summary>
		/// <param name="b">Ascii character byte</param>
		/// <returns>Encrypted version of this byte</returns>
		private byte invtransform(byte b) 
		{ 
			// c must advance exactly as in transform so each byte is undone with the same offset.
			// For example, with x=7 and c=5, 40 becomes 40-32-12 = -4, then +95 = 91, then +32 =
			// 123; transform(123) with c=5 gives (91+12)%95+32 = 40.
			c = ++c > 20 ? 0: c;
			int val = b;
			val -= 32;
			val -= x+c;
			if(val<0) val=95+val;
			val += 32;
			return (byte) val; 
		}
		private int x = 7;//Custom security factor
		private int c = 0;//The licensing function counter - used to decrypt license key

		#endregion
	}
    #endregion

}
