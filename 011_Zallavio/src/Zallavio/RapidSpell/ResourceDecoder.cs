using System;
using System.Collections;
using System.Text;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Used for encoding/decoding of data, at the moment simple obfuscation.
	/// </summary>
	internal class ResourceDecoder
	{
		
		/// <summary>
		/// Both encodings are created once per instance and reused by every call.
		/// </summary>
		UnicodeEncoding unicodeEncoding = new UnicodeEncoding(); //Only need to instantiate these 2 encodings and the decoders once for the lifespan 
		UTF8Encoding utf8Encoding = new UTF8Encoding();          //of the application, as there is no need to change them. 

		System.Text.Decoder uniDecoder = null;
		string decoderType = "";

		/// <summary>
		/// default constructor
		/// </summary>
		public ResourceDecoder()
		{
		}

		/// <summary>
		/// Decodes a list of words and adds them to the array of words provided in the first paramter, using Unicode as the encoding.
		/// </summary>
		/// <param name="list">Where to put the decoded words.</param>
		/// <param name="bytes">the bytes to decode.</param>
		/// <returns></returns>
		public int DecodeWordList(ArrayList list, Byte[] bytes)
		{
			return DecodeWordList(list, bytes, "Unicode");
		}

		/// <summary>
		/// Decodes a list of words and adds them to the array of words provided in the first paramter
		/// </summary>
		/// <param name="list">Where to put the decoded words.</param>
		/// <param name="bytes">the bytes to decode.</param>
		/// <param name="encoding">The encoding to use.  Can be Unicode or UTF8.</param>
		/// <returns></returns>
		public int DecodeWordList(ArrayList list, Byte[] bytes, string encoding)
		{
			int numChars = 0;
			// The decoder is rebuilt only when the requested encoding differs from the previous
			// call's, so repeated calls with one encoding share a decoder.
			if (!(decoderType.Equals(encoding)))
			{
				if (encoding.Equals("UTF8"))
					uniDecoder = utf8Encoding.GetDecoder();
				if (encoding.Equals("Unicode"))
					uniDecoder = unicodeEncoding.GetDecoder();
				decoderType = encoding;
			}
				int i;
			  lock(list){
				// The list is cleared first, so afterwards it holds only this call's words, and
				// the return value is their count.
				list.Clear();
				// Bytes are restored in place, so the caller's array is changed by this call.
				for(i = 0; i < bytes.Length; i++)
					bytes[i] = decodeByte(bytes[i]);
				if(encoding.Equals("Unicode"))
					numChars = (bytes.Length/2);
				if(encoding.Equals("UTF8"))
					numChars = utf8Encoding.GetCharCount(bytes);
				char[] chars = new char[numChars];
				uniDecoder.GetChars(bytes, 0, bytes.Length, chars, 0);
				string toDecode = new String(chars);
					// Split only on '\n'; a trailing newline adds an empty last entry.
					list.AddRange(toDecode.Split('\n'));
					return(list.Count);
			  }
		}

		private byte decodeByte(int b)
		{
			// The byte cast wraps negative results, e.g. 10 gives -40, which becomes 216; 60 gives
			// 10.
			return ((byte)((b - 50) % 256));
		}

	}
}
