/*
 * Finds which character of a text control lies under a point, using the managed lookup for
 * TextBoxBase and otherwise sending EM_CHARFROMPOS through SendMessage. The SendMessage wrappers
 * pick the wide entry point on NT platforms and the ANSI one elsewhere.
 */
using System;



using System.Runtime.InteropServices; 
using System.Drawing; 
using System.Windows.Forms;

namespace Zallavio.Thesaurus.Windows
{ 
	internal class Win32API
	{
		private const Int32 EM_CHARFROMPOS = 0x00D7;
 
		/// <summary>
		/// The overloads differ only in lParam: a raw value, or a POINTL passed by reference so the
		/// control receives a pointer to it.
		/// </summary>
		[DllImport("USER32.DLL", EntryPoint="SendMessageW", ExactSpelling=true, CharSet=CharSet.Auto)] 
		internal static extern IntPtr interop_SendMessageWU( 
			IntPtr hWndControl, 
			Int32 mesg, 
			IntPtr wP, 
			IntPtr lP 
		); 
 

		[DllImport("USER32.DLL", EntryPoint="SendMessageW", ExactSpelling=true, CharSet=CharSet.Auto)] 
		internal static extern IntPtr interop_SendMessageWU( 
			IntPtr hWndControl, 
			Int32 mesg, 
			IntPtr wP, 
			ref POINTL lP); 
 
		[DllImport("USER32.DLL", EntryPoint="SendMessageA", ExactSpelling=true, CharSet=CharSet.Auto)] 
		internal static extern IntPtr interop_SendMessageA( 
			IntPtr hWndControl, 
			Int32 mesg, 
			IntPtr wP, 
			IntPtr lP 
			); 
 

		[DllImport("USER32.DLL", EntryPoint="SendMessageA", ExactSpelling=true, CharSet=CharSet.Auto)] 
		internal static extern IntPtr interop_SendMessageA( 
			IntPtr hWndControl, 
			Int32 mesg, 
			IntPtr wP, 
			ref POINTL lP); 
 
		///<summary> 
		///Gets the character hit upon in another control. 
		///eg. TextBox, RichTextBox... 
		///</summary> 
		///<param name="position">The position given in control-relative coordinates.</param> 
		///<param name="txtbox">The Control in which to look for the char.</param> 
		///<returns>The 0-based index of the character; 0 if the lookup fails.</returns> 
 
		#region getCharIndexFromPos() 
		internal static int getCharIndexFromPos(Point position, Control txtBox) 
		{ 

			try 
			{ 
				// A TextBoxBase answers managed, where SendMessage may not reach a native edit
				// control (under Mono it answers 0).
				if (txtBox is TextBoxBase)
					return ((TextBoxBase)txtBox).GetCharIndexFromPosition(position);

				if (txtBox is RichTextBox) 
				{ 
					// Rich edit controls read the point from a POINTL whose address is lParam and
					// return the character index directly.
					POINTL ptl = new POINTL(position.X , position.Y); 
 
					return (int)interop_SendMessageW(txtBox.Handle, EM_CHARFROMPOS, (IntPtr)0, ref ptl);
				} 
 
			
				// Plain edit controls want x in the low word and y in the high word: the point
				// (10,3) packs to 3*65536+10 = 196618.
				IntPtr lparam = (IntPtr)((position.Y << 16) + position.X); 
 
				// The reply carries the character index in its low word and the line in the high
				// word, so the mask keeps the index only.
				return (int)interop_SendMessageW(txtBox.Handle, EM_CHARFROMPOS, (IntPtr)0, lparam) & 0xFFFF;
			} 
			catch (Exception e) 
			{ 
				Console.WriteLine("TextBoxUtilityAdapter.getCharIndexFromPos failed: " + e.Message); 
				// Zero also means the first character, so callers cannot tell a failure from a hit
				// at index 0.
				return 0; 
			} 
		} 
		#endregion Helpers
		internal static IntPtr interop_SendMessageW( 
			IntPtr hWndControl, 
			Int32 mesg, 
			IntPtr wP, 
			IntPtr lP) 
		{ 
			// Win32NT selects SendMessageW; any other platform value falls back to SendMessageA.
			if(System.Environment.OSVersion.Platform == PlatformID.Win32NT) 
			{ 
				return interop_SendMessageWU(  
					hWndControl, 
					mesg, 
					wP, 
					lP); 
			} 
			else 
			{ 
				return interop_SendMessageA(  
					hWndControl, 
					mesg, 
					wP, 
					lP); 
			} 
		} 
 
		internal static IntPtr interop_SendMessageW( 
			IntPtr hWndControl, 
			Int32 mesg, 
			IntPtr wP, 
			ref POINTL lP) 
		{ 
			if(System.Environment.OSVersion.Platform == PlatformID.Win32NT) 
			{ 
				return interop_SendMessageWU(  
					hWndControl, 
					mesg, 
					wP, 
					ref lP); 
			} 
			else 
			{ 
				return interop_SendMessageA(  
					hWndControl, 
					mesg, 
					wP, 
					ref lP); 
			} 
		}
	}
}
