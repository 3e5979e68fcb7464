namespace Zallavio.RapidSpell.ThirdParty.DevExpress6
{
    /// <summary>
    /// Interface for third party text boxes
    /// </summary>
    public interface IThirdPartyTextBoxConnector
    {
        /// <summary>
        /// Used to capture control messages
        /// </summary>
        bool WndProc(ref System.Windows.Forms.Message m);
    }
}
