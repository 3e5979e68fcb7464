/*
 * Turns a hex-encoded key back into text and accepts it when its second '|'-separated field holds
 * one of two markers. DecodeKey checks a trailing checksum digit and reverses a position-dependent
 * shift on each byte; ValidateLicense then sets isTimeTrial and, for the dated marker,
 * trialDaysLeft, which KLicenseProvider reads after each call.
 */
using System;
using System.Security;
using System.Text;
using System.Security.Cryptography;
using System.IO.IsolatedStorage;
using System.Globalization;
using System.Windows.Forms;
using Zallavio.Thesaurus.Model; 

namespace Zallavio.Thesaurus.Windows { 
    /// <summary>
    /// Decodes and validates license keys.
    /// </summary>
    internal class LicenseKeyValidator
    {
        int keyShift = 7;
        
        #region REFLECTION KEY METHODS	
        int position = 0;
        private string DecodeKey(string k) {
            try{
                // The shift sequence restarts at the first byte of each key, since invtransform
                // advances this shared field.
                position = 0;
                // The last character is the checksum digit; the rest is hex pairs, so a key of
                // 2N+1 characters gives N bytes.
                int cc = short.Parse(k.Substring(k.Length - 1, 1));
                byte[] bt = new byte[(k.Length -1) / 2];
                char[] ch = new char[bt.Length];
                int cp = 0;
                int count = 0;
                while (count < bt.Length) {
                    bt[count] = (byte)int.Parse(k.Substring(count*2, 2), NumberStyles.HexNumber);
                    cp += bt[count];
                    bt[count] = invtransform(bt[count]);
                    count++;
                }
                // Compares the sum of the raw bytes, taken before the inverse shift, modulo 10
                // with that digit: bytes 0x41 and 0x42 sum to 131, so the digit must be 1.
                if (cp % 10 != cc) return null;
                Encoding.ASCII.GetDecoder().GetChars(bt, 0, bt.Length, ch, 0);
                return new string(ch);
            }
            catch (Exception){
                return null;
            }                                
        }

        internal bool ValidateLicense(string k){
            try {
                string decr = DecodeKey(k);
                // A null result from DecodeKey or a missing field throws here or below, and the
                // catch turns that into false.
                string[] parts = decr.Split(new char[]{'|'});

                if (parts[1] == "VX") 
                {
                    isTimeTrial= false;
                    return true;
                }
                else if (parts[1] == "VXT") 
                {
                    isTimeTrial= true;
                    string[] expdt = parts[0].Split(new char[]{'-'});
                    // The first field is split on '-' into year, month and day.
                    DateTime dt = new DateTime(int.Parse(expdt[0]), int.Parse(expdt[1]), int.Parse(expdt[2]));
                    TimeSpan span = dt - DateTime.Now;
                    if (span.TotalDays >= 0){
                        // Truncated toward zero, so 2.9 days left is reported as 2.
                        trialDaysLeft = (int) span.TotalDays;
                        return true;
                    }
                    return false;
                } 
                return false;
            }
            catch (Exception){
                return false;
            }
        }

        private byte invtransform(byte b) 
        {
            // Position runs 1 to 20 and then 0, so the shift applied to each byte repeats every 21
            // bytes.
            position ++;
            if (position > 20) position = 0;

            int ans = b;
            ans -= 32;	
            ans -= keyShift + position;
            // Keeps the result within the 95 codes from 32 to 126: with b = 35 at position 1, 3 -
            // 8 = -5 wraps to 90, giving 122.
            if (ans < 0) ans = 95 + ans;
            ans += 32;
            return (byte)ans;

        }
        #endregion
        internal int trialDaysLeft = -1;//the number of days remaining on the trial, only valid if decoded key was for a trial version
        internal bool isTimeTrial = true;
    }
}
