namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Holds the licence key set through CoreLicensing.SetLicenseKey for clients (such as COM
    /// clients) that cannot use the component licence provider.
    /// </summary>
    public static class ComClientInteropSupport
    {
        internal static string _key;
    }
}
