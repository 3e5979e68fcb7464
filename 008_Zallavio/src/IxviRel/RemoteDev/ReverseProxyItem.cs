/*
 * Wraps a reverse proxy server as a switchable item. The constructor snapshots the server's
 * backend URL, proxy URL and running state. Setting Enabled starts or stops the server, records
 * the user's preference and raises OptionChanged.
 */
namespace IxviRel.RemoteDev
{
    public class ReverseProxyItem
    {
        private bool enabled;
        private ReverseProxyServer server;
        internal event OptionsChangedEventHandler OptionChanged;
        internal ReverseProxyItem(ReverseProxyServer server)
        {
            this.server = server;
            LocalURL = server.BackendURL;
            RemoteURL = server.GetProxyURL();
            // Read once here; later changes to the server's running state are not reflected.
            enabled = server.ProxyRunning;
        }
        public string LocalURL { get; set; }
        public string RemoteURL { get; set; }

        public bool Enabled
        {
            get
            {
                return enabled;
            }

            set
            {
                // Only an off-to-on or on-to-off change acts; setting the current value again
                // skips both branches.
                if (!enabled & value)
                {
                    server.UserPreferEnabled = true;
                    server.Start(false);
                    if (OptionChanged != null)
                        OptionChanged(this, new OptionsChangedEventArgs(server, value));
                }
                else if (enabled && !value)
                {
                    server.UserPreferEnabled = false;
                    server.Stop();
                    if (OptionChanged != null)
                        OptionChanged(this, new OptionsChangedEventArgs(server, value));
                }
                enabled = value;
            }
        }
    }
}
