using System;
using System.Text;
using System.Collections;
using System.Resources;
namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Decodes encoded word list resources into lists of words.
	/// </summary>
	internal class ResourceDecoder
	{
		private UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
		private UTF8Encoding utf8Encoding = new UTF8Encoding();
        /// <summary>
        /// The decoder is created once and reused for as long as the requested encoding name stays
        /// the same.
        /// </summary>
        private Decoder uniDecoder = null;
        private string decoderType = "";

		/// <summary>
		/// Constructor
		/// </summary>
		public ResourceDecoder()
		{

		}
		
		/// <summary>
		/// Decode a word list from unicode into an ArrayList.
		/// </summary>
		/// <param name="bytes">The bytes to decode.</param>
		/// <param name="list">The ArrayList the words were put in.</param>
		/// <returns>The number of Words in <c>list</c>.</returns>
		public int DecodeWordList(ArrayList list,byte[] bytes) {
			return DecodeWordList(list,bytes,"Unicode");
		}
		/// <summary>
		/// Decode a word list in the given encoding into an ArrayList.
		/// </summary>
		/// <param name="bytes">The bytes to decode</param>
		/// <param name="encoding">The encoding of <c>bytes</c>.</param>
		/// <param name="list">The ArrayList the words are put in.</param>
		/// <returns>The number of Words in <c>list</c></returns>
		public int DecodeWordList(ArrayList list,byte[] bytes,String encoding){
			int size=0; 
            
            if(!decoderType.Equals(encoding))
            {
                if(encoding.Equals("UTF8"))
                    uniDecoder  = utf8Encoding.GetDecoder();
			    if(encoding.Equals("Unicode"))
                    uniDecoder = unicodeEncoding.GetDecoder();
                decoderType = encoding;
            }

            lock(list)
            {
                // The list is cleared first, so the returned count covers only this call's words.
                list.Clear();
                //Decode the bytes
                for(int n=0;n<bytes.Length;n++)
                {
				    // The caller's array is overwritten in place, so the same array must not be
				    // passed in twice.
				    bytes[n]=decodeByte(bytes[n]);
                }
                // UTF-16 uses two bytes per character, so 10 bytes give 5 chars.
                if(encoding.Equals("Unicode"))size=bytes.Length/2;
                if(encoding.Equals("UTF8"))size=utf8Encoding.GetCharCount(bytes); //Number of characters to decode
				char[] chars = new char[size];

                uniDecoder.GetChars(bytes,0,bytes.Length,chars,0);
                string str = new String(chars);
                // Each '\n' separates entries. A trailing '\n' adds a final empty string, and any
                // '\r' stays attached to its word.
                list.AddRange(str.Split('\n'));
                return list.Count;
            }
		}
		private byte decodeByte(int b)
		{
			// Subtracts 50 and wraps into 0..255. For example, 60 becomes 10, and 10 gives -40,
			// which the unchecked cast turns into 216.
			return (byte)(((b-50)%256));
		}
	}
}
