namespace Zallavio.SearchEngine.InstallTools
{
    /// <summary>
    /// The .NET Framework version keys under Software\Microsoft\.NETFramework, named as the keys
    /// are with '.' as '_', oldest first: AssemblyFoldersRegister compares their positions.
    /// </summary>
    public enum NETVersions
    {
        v1_0_3705,
        v1_1_4322,
        v2_0_50727,
        v3_0,
        v3_5,
        v4_0,
        v4_0_30319
    }

    /// <summary>
    /// The Silverlight SDK version keys, named and ordered as NETVersions.
    /// </summary>
    public enum SilverlightVersions
    {
        v2_0,
        v3_0,
        v4_0,
        v5_0
    }

    /// <summary>
    /// The Silverlight for Phone SDK version keys, named and ordered as NETVersions.
    /// </summary>
    public enum PhoneVersions
    {
        v7_0,
        v7_1,
        v8_0
    }
}
