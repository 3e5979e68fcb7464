using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Microsoft.VisualStudio.Threading;
using Zallavio.Conveyor;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using Zallavio.Conveyor.RequestInspector;
using Zallavio.Conveyor.ViewModels;
using Zallavio.ConveyorControls;

namespace IxviRel.RemoteDev
{
    public class ResendRequestEventArgs : EventArgs
    {
        public ResendRequestEventArgs(RequestResponsePair requestResponsePair)
        {
            RequestResponsePair = requestResponsePair;
        }

        public RequestResponsePair RequestResponsePair { get; }
    }

    /// <summary>
    /// The Conveyor panel, shown in the Visual Studio tool window and in the tray app's window: the proxied sites
    /// with their URLs, the request inspector, the options, subdomains and upgrade panels, and messages.
    /// </summary>
    public partial class StatusWindowControl : UserControl
    {
        public delegate void ResendRequestEventHandler(object sender, ResendRequestEventArgs e);

        private readonly HttpRequestInspectorModel httpRequestInspectorModel = new HttpRequestInspectorModel();
        /// <summary>
        /// Both flags feed ShowStatus, and each update through them redraws the status text.
        /// </summary>
        private bool proxiesRunning;
        private bool enabled;

        public event EventHandler AccessOverInternetRequested;
        public event ResendRequestEventHandler ResendRequestRequested;
        public event EventHandler ShowOptionsRequested;
        public event EventHandler UpgradeWindowRequested;
        public event EventHandler RefreshSitesRequested;

        public StatusWindowControl()
        {
            InitializeComponent();
            // These events are raised with this control as sender rather than the button.
            accessOverInternetBT.Click += (o, e) => AccessOverInternetRequested?.Invoke(this, EventArgs.Empty);
            refreshSitesBT.Click += (o, e) => RefreshSitesRequested?.Invoke(this, EventArgs.Empty);
            upgradeBT.Click += (o, e) => UpgradeWindowRequested?.Invoke(this, EventArgs.Empty);
            httpRequestInspector.SetDataContext(httpRequestInspectorModel);
            // The inspector's event arguments are passed on unchanged; only the sender becomes
            // this control.
            httpRequestInspector.ResendRequested += (o, e) => ResendRequestRequested?.Invoke(this, e);
            // Closing hides the inspector and marks the model closed; Inspect_Click reverses both.
            httpRequestInspector.CloseRequested += (o, e) =>
            {
                httpRequestInspectorModel.IsOpen = false;
                httpRequestInspector.Visibility = Visibility.Collapsed;
            };
        }

        /// <summary>True when hosted by the Visual Studio tool window rather than the tray app.</summary>
        public bool IsInVS { get; set; }

        public JoinableTaskFactory JoinableTaskFactory { get; set; }

        public string Status
        {
            get { return statusTB.Text; }
            set { statusTB.Text = value; }
        }

        public OptionsUserControl OptionsUserControl
        {
            get { return optionsUserControl; }
        }

        public SubdomainsUserControl SubdomainsUserControl
        {
            get { return subdomainsUserControl; }
        }

        public void NotifyProxiesRunning()
        {
            proxiesRunning = true;
            ShowStatus();
        }

        public void NotifyProxiesStopped()
        {
            proxiesRunning = false;
            ShowStatus();
        }

        /// <summary>Shows whether Conveyor is switched on.</summary>
        public void UpdateStatus(bool enabled)
        {
            this.enabled = enabled;
            ShowStatus();
        }

        private void ShowStatus()
        {
            if (!enabled)
            {
                Status = "Conveyor is disabled";
            }
            else
            {
                // Disabled takes priority over everything; otherwise running proxies win, and the
                // waiting text depends on the host.
                Status = proxiesRunning ? "Proxies running" : (IsInVS ? "Waiting for debugging to start" : "Waiting for sites");
            }
        }

        /// <summary>
        /// This may be called from any thread; the change itself always runs on the UI thread.
        /// </summary>
        public Task NotifyStartingTunnelAsync(JoinableTaskFactory joinableTaskFactory = null)
        {
            return OnUIThreadAsync(joinableTaskFactory, () =>
            {
                accessOverInternetBT.IsEnabled = false;
                Status = "Connecting tunnel...";
            });
        }

        public Task NotifyCompletingTunnelAsync(JoinableTaskFactory joinableTaskFactory = null)
        {
            return OnUIThreadAsync(joinableTaskFactory, () =>
            {
                accessOverInternetBT.IsEnabled = true;
                // ShowStatus replaces the "Connecting tunnel..." text with the normal status.
                ShowStatus();
            });
        }

        private async Task OnUIThreadAsync(JoinableTaskFactory joinableTaskFactory, Action action)
        {
            // The factory passed in takes precedence over the property; with neither set, the WPF
            // Dispatcher is used.
            joinableTaskFactory = joinableTaskFactory ?? JoinableTaskFactory;
            if (joinableTaskFactory != null)
            {
                await joinableTaskFactory.SwitchToMainThreadAsync();
                action();
            }
            else
            {
                await Dispatcher.InvokeAsync(action);
            }
        }

        /// <summary>
        /// Shows the messages from the Conveyor service; a message written as &lt;text&gt;&lt;url&gt; becomes a link.
        /// </summary>
        public void SetUserMessages(List<UserMessage> messages, Brush foreground)
        {
            // Off the UI thread, the method re-enters itself on it through Dispatcher.Invoke,
            // which blocks the caller until the list is rebuilt.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => SetUserMessages(messages, foreground));
                return;
            }
            userMessagesIC.Items.Clear();
            // A null list only clears the messages.
            foreach (var message in messages ?? new List<UserMessage>())
            {
                var block = new TextBlock { Foreground = foreground, TextWrapping = TextWrapping.Wrap };
                // For example, "Release notes<absolute URI>" splits into two parts. Any other
                // count, such as "a<b>c" with three, or a second part that is not an absolute URI,
                // is shown as plain text.
                var parts = message.text.Split(new[] { '<', '>' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 2 && Uri.TryCreate(parts[1], UriKind.Absolute, out Uri link))
                {
                    var hyperlink = new Hyperlink(new Run(parts[0])) { NavigateUri = link };
                    // The link is opened through the shell with Process.Start and its absolute
                    // URI.
                    hyperlink.RequestNavigate += (o, e) => System.Diagnostics.Process.Start(e.Uri.AbsoluteUri);
                    block.Inlines.Add(hyperlink);
                }
                else
                {
                    block.Text = message.text;
                }
                userMessagesIC.Items.Add(block);
            }
        }

        private void Options_Click(object sender, RoutedEventArgs e)
        {
            ShowOptionsRequested?.Invoke(this, EventArgs.Empty);
            // The event is raised first, whatever the DataContext; the toggle only happens when
            // the DataContext is a StatusWindowViewModel.
            if (DataContext is StatusWindowViewModel viewModel)
            {
                viewModel.IsOptionsOpen = !viewModel.IsOptionsOpen;
            }
        }

        /// <summary>Opens the request inspector on the row's proxy.</summary>
        private void Inspect_Click(object sender, RoutedEventArgs e)
        {
            // Rows whose DataContext is not a ReverseProxyServer are ignored.
            if ((sender as FrameworkElement)?.DataContext is ReverseProxyServer server)
            {
                // The factory is copied at the moment of opening, so a later change to
                // JoinableTaskFactory reaches the inspector only on the next Inspect.
                httpRequestInspectorModel.JoinableTaskFactory = JoinableTaskFactory;
                httpRequestInspector.JoinableTaskFactory = JoinableTaskFactory;
                httpRequestInspectorModel.ReverseProxyServer = server;
                httpRequestInspectorModel.IsOpen = true;
                httpRequestInspector.Visibility = Visibility.Visible;
            }
        }
    }
}
