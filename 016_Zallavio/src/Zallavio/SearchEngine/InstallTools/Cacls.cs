using System;
using Microsoft.Win32.Security;


namespace Zallavio.SearchEngine.InstallTools
{
    public class Cacls
    {

        /// <summary>
        /// Appends an allow entry to the file's existing DACL and writes it back; any failure,
        /// including a missing file, returns false instead of throwing.
        /// </summary>
        public bool AddPermission(string filename, Sid sid, AccessType type)
        {
            try
            {
                SecurityDescriptor sd =
                    SecurityDescriptor.GetFileSecurity(filename,
                    SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);

                Dacl dacl = sd.Dacl;
                dacl.AddAce(new AceAccessAllowed(sid,
                    type));
                // The ACE is added to a local copy, so it only takes effect after being set back
                // on the descriptor and written to the file.
                sd.SetDacl(dacl);

                sd.SetFileSecurity(filename,
                     SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }

        }

    }
}
