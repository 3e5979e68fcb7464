using System.Text;
using System.Windows;
using System.Windows.Controls;
using IxviRel.RemoteDev;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;

namespace Zallavio.Conveyor.RequestInspector
{
    /// <summary>
    /// The Resend tab: edits a copy of a captured request (its DataContext) and asks for it to be sent again.
    /// </summary>
    public partial class NewRequestUserControl : UserControl
    {
        public event StatusWindowControl.ResendRequestEventHandler ResendRequested;

        public NewRequestUserControl()
        {
            InitializeComponent();
            DataContextChanged += (o, e) =>
            {
                var request = (DataContext as RequestResponsePair)?.Request;
                bodyTB.Text = request?.RequestBody == null ? "" : (request.Encoding ?? Encoding.UTF8).GetString(request.RequestBody);
            };
        }

        private void Send_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is RequestResponsePair pair)
            {
                pair.Request.RequestBody = (pair.Request.Encoding ?? Encoding.UTF8).GetBytes(bodyTB.Text);
                ResendRequested?.Invoke(this, new ResendRequestEventArgs(pair));
            }
        }
    }
}
