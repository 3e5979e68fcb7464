/*
 * Turns an encoded byte buffer into a list of words. Each byte is shifted back in place, and the
 * bytes are decoded as UTF-16 or UTF-8. The text is then split on newlines into the caller's list.
 */
using System;
using System.Collections;
using System.Text;

namespace Com.Zallavio.RapidSpell {
	internal class ResourceDecoder {
                
		public ResourceDecoder() {}

	    
		private UnicodeEncoding unicodeEncoding = new UnicodeEncoding();		
		private UTF8Encoding utf8Encoding       = new UTF8Encoding();  	
		private System.Text.Decoder uniDecoder  = null;
		private string decoderType              = "";

		/// <summary>
		/// Uses the two-byte Unicode decoding when no encoding name is given.
		/// </summary>
		public int DecodeWordList(System.Collections.ArrayList list,byte[] bytes){
			return DecodeWordList(list, bytes, "Unicode");			
		}


		public int DecodeWordList(System.Collections.ArrayList list,byte[] bytes,System.String encoding){
			int bytecount = 0;

			//recreate decoder if new type is specified
			if (!decoderType.Equals(encoding)) {
			// The decoder is built again only when the encoding name changes from the previous
			// call.
			if (encoding.Equals("UTF8"))    uniDecoder = utf8Encoding.GetDecoder();
			if (encoding.Equals("Unicode")) uniDecoder = unicodeEncoding.GetDecoder();
				decoderType =  encoding;
			}

			lock(list)  {
				list.Clear();

				// This overwrites the caller's array, so the same buffer must not be passed twice.
				// For example, a byte of 10 gives -40 % 256 = -40, which becomes 216 when cast to
				// a byte.
				for(int i=0;i<bytes.Length;i++) {
					bytes[i] = decodeByte(bytes[i]);
				}
										
				// Unicode uses two bytes per character, so a buffer of 8 bytes yields 4
				// characters.
				if (encoding.Equals("Unicode")) bytecount =  bytes.Length / 2;
				if (encoding.Equals("UTF8"))    bytecount = utf8Encoding.GetCharCount(bytes);
									
				char[] chars = new char[bytecount];
                                
				uniDecoder.GetChars(bytes,0,bytes.Length,chars,0);

				System.String str = new String(chars);
				
				// One list entry per line; a trailing newline adds an empty last entry.
				list.AddRange(str.Split('\n'));

				return list.Count;
			}
		}

		private byte decodeByte(int b){			
			return ((byte) ((b -50) % 256));
		}

		
	}
}
