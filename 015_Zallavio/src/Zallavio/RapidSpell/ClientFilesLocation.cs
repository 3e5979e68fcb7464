namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Where the client files (scripts, style sheets and blank.html) are served from.
    /// </summary>
    public enum ClientFilesLocation
    {
        /// <summary>
        /// Served with the control.
        /// </summary>
        Internal,

        /// <summary>
        /// Served from the folder set in ClientFilesFolder.
        /// </summary>
        External
    }
}
