/*
 * Stores the given license key in ComClientInteropSupport's static _key field.
 */
namespace Zallavio.RapidSpell
{
    public static class CoreLicensing
    {
        public static void SetLicenseKey(string licenseKey)
        {
            Zallavio.RapidSpell.ComClientInteropSupport._key = licenseKey;
        }     
    }
}
