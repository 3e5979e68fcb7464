namespace IxviRel.RemoteDev
{
    /// <summary>
    /// The command set of the package's menu toggle; must match RemoteDev.vsct.
    /// </summary>
    static class RemoteDevConstants
    {
        public const string guidRemoteDevCmdSet = "5f3b2a7e-8c1d-4e6f-9a0b-7d2c4e1f8a36";
    }

    /// <summary>
    /// Command IDs of RemoteDev.vsct.
    /// </summary>
    static class PkgCmdIDList
    {
        public const uint cmdidSimpleCommand = 0x100;
    }
}
