using System.Runtime.InteropServices;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
	//Size 0x40
	internal struct PAINTSTRUCT
    {
        public System.IntPtr hdc;
        public bool fErase;
        public RECT rcPaint;
        public bool fRestore;
        public bool fIncUpdate;
        /// <summary>
        /// rgbReserved must be exactly 32 bytes: on 32-bit, 4 + 4 + 16 + 4 + 4 + 32 = 64 bytes, the
        /// 0x40 noted above, since each bool marshals as a 4-byte BOOL.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] rgbReserved;
    }	
}
