/*
 * A WPF view model for an HTTP request inspector: it exposes a reverse proxy server's request list
 * for binding and appends each new request/response pair to it on the UI thread, but only while
 * IsOpen is true. Assigning ReverseProxyServer swaps Requests for the server's own collection,
 * registers it for cross-thread access under the shared lock, and subscribes to NewRequestAdded.
 * Every collection assigned to Requests forwards its changes through RequestsChanged. The
 * constructor reads theme brushes from application resources, with a fixed colour when a key is
 * missing, and exposes them as dependency properties for the view.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using System.Windows.Data;
using System.Windows.Media;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Threading;

namespace Zallavio.Conveyor.RequestInspector
{
    public class HttpRequestInspectorModel : DependencyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Gates recording: with the default of false, NewRequestAdded events are dropped, so a
        /// view must set this to true before any request appears.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(HttpRequestInspectorModel), new PropertyMetadata(false));

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        /// <summary>
        /// When set, the request handler reaches the main thread through this factory; when null,
        /// it uses Application.Current.Dispatcher instead.
        /// </summary>
        public JoinableTaskFactory JoinableTaskFactory { get; internal set; }

        #region NotifyPropertyChanged
        /// <summary>
        /// CallerMemberName supplies the caller's name when none is passed; the setters below pass
        /// their names explicitly.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        private ObservableCollection<RequestResponsePair> _Requests;
        /// <summary>
        /// Static, so one lock is shared by every instance: WPF takes it while reading a
        /// synchronized collection, and each Add below takes it too.
        /// </summary>
        internal static object _syncLock = new object();
        /// <summary>
        /// Raised with empty EventArgs on any add, remove or reset in the current collection, so
        /// listeners must re-read Requests to see what changed.
        /// </summary>
        public event EventHandler RequestsChanged;

        public ObservableCollection<RequestResponsePair> Requests
        {
            get => _Requests;
            set
            {
                // The field must be set before ListenToRequestsChange, which attaches to
                // _Requests; a null value would fail there.
                _Requests = value;
                ListenToRequestsChange();
                NotifyPropertyChanged("Requests");
            }
        }

        private ReverseProxyServer reverseProxyServer;

        public ReverseProxyServer ReverseProxyServer
        {
            get => reverseProxyServer;
            set
            {
                // Setting null only clears the field; Requests keeps whatever collection it
                // already held.
                reverseProxyServer = value;

                if(reverseProxyServer != null)
                {
                    // The handler adds to reverseProxyServer.Requests, so binding to this same
                    // instance makes those adds visible in the view.
                    Requests = reverseProxyServer.Requests;

                    // Lets WPF bindings read the collection while it is changed from another
                    // thread, on condition that every writer holds _syncLock, as the handler does.
                    BindingOperations.EnableCollectionSynchronization(Requests, _syncLock);

                    reverseProxyServer.NewRequestAdded -= reverseProxyServer_NewRequestAdded; //unsubscribe to stop multiple handlers in case this is set multiple times
                    reverseProxyServer.NewRequestAdded += reverseProxyServer_NewRequestAdded; //subscribe

                }

                NotifyPropertyChanged("ReverseProxyServer");
            }
        }

        /// <summary>
        /// async void handler: it returns to the raiser at its first await, and the Add happens
        /// later on the UI thread; IsOpen is read only after the switch because a
        /// DependencyObject's properties are accessible only on its own thread.
        /// </summary>
        private async void reverseProxyServer_NewRequestAdded(object sender, NewRequestEventArgs e)
        {
            if(JoinableTaskFactory != null)
            {
                //This is within a VS package
                await JoinableTaskFactory.SwitchToMainThreadAsync();
                if (IsOpen)
                {
                    lock (_syncLock)
                    {
                        // Holding the lock keeps this Add from overlapping a synchronized read by
                        // WPF.
                        reverseProxyServer.Requests.Add(e.RequestResponsePair);
                    }
                }
            }
            else
            {
                // Queues the check and the Add on the application's dispatcher; awaiting
                // InvokeAsync resumes only after the delegate has run.
                await Application.Current.Dispatcher.InvokeAsync(() => {
                    if (IsOpen)
                    {
                        lock (_syncLock)
                        {
                            reverseProxyServer.Requests.Add(e.RequestResponsePair);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Starts with an empty collection so bindings have a list before any server is assigned;
        /// needs Application.Current to be non-null for both this and the resource lookups.
        /// </summary>
        public HttpRequestInspectorModel()
        {
            Requests = new ObservableCollection<RequestResponsePair>();

            //Setup resources for theme
            object obj = Application.Current.TryFindResource(EnvironmentColors.BrandedUITextBrushKey);
            // TryFindResource gives null for a missing key, and the Brush test also rejects a
            // resource of another type, so each property always gets a brush: here Wheat, and
            // below mostly dark grey (30, 30, 30) for backgrounds.
            BrandedUITextBrushKey = obj is Brush ? (Brush)obj : Brushes.Wheat;
            obj = Application.Current.TryFindResource(EnvironmentColors.EnvironmentBackgroundBrushKey);
            EnvironmentBackgroundBrushKey = obj is Brush ? (Brush)obj : new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));
            obj = Application.Current.TryFindResource(EnvironmentColors.EditorExpansionFillBrushKey);
            EditorExpansionFillBrushKey = obj is Brush ? (Brush)obj : new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));
            obj = Application.Current.TryFindResource(EnvironmentColors.BrandedUIBackgroundBrushKey);
            BrandedUIBackgroundBrushKey = obj is Brush ? (Brush)obj : new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));
            obj = Application.Current.TryFindResource(EnvironmentColors.EnvironmentBackgroundBrushKey);
            // Looked up with the same environment background key as above; if that key is absent
            // the grid lines fall back to opaque black rather than the grey.
            GridLineBrushKey = obj is Brush ? (Brush)obj : new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            obj = Application.Current.TryFindResource(EnvironmentColors.SystemButtonShadowBrushKey);
            SystemButtonShadowBrushKey = obj is Brush ? (Brush)obj : new SolidColorBrush(Color.FromArgb(255, 60, 60, 60));
            obj = Application.Current.TryFindResource(EnvironmentColors.GridHeadingTextBrushKey);
            GridHeadingTextBrushKey = obj is Brush ? (Brush)obj : new SolidColorBrush(Color.FromArgb(255, 250, 250, 250));
            obj = Application.Current.TryFindResource(EnvironmentColors.CommandBarMenuLinkTextHoverBrushKey);
            // Fallbacks follow each role: light blue (85, 170, 255) for hovered links, a deeper
            // blue (16, 120, 208) for normal link text, near-white (250, 250, 250) for grid
            // headings.
            CommandBarMenuLinkTextHoverBrushKey = obj is Brush ? (Brush)obj : new SolidColorBrush(Color.FromArgb(255, 85, 170, 255));
            obj = Application.Current.TryFindResource(EnvironmentColors.ControlLinkTextBrushKey);
            ControlLinkTextBrushKey = obj is Brush ? (Brush)obj : new SolidColorBrush(Color.FromArgb(255, 16, 120, 208));
            obj = Application.Current.TryFindResource(VsBrushes.WindowKey);
            WindowBrushKey = obj is Brush ? (Brush)obj : new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));
        }

        #region VS Theme Related DependencyProperties

        /// <summary>
        /// Each brush is a dependency property on this DependencyObject, so the view can bind to
        /// it; values are set once in the constructor and nothing here refreshes them when the
        /// theme changes.
        /// </summary>
        public static readonly DependencyProperty EditorExpansionFillBrushProperty = DependencyProperty.Register("EditorExpansionFillBrush", typeof(Brush), typeof(HttpRequestInspectorModel));
        public Brush EditorExpansionFillBrushKey
        {
            get => (Brush)GetValue(EditorExpansionFillBrushProperty);
            set => SetValue(EditorExpansionFillBrushProperty, value);
        }

        public static readonly DependencyProperty BrandedUITextBrushKeyProperty = DependencyProperty.Register("BrandedUITextBrushKey", typeof(Brush), typeof(HttpRequestInspectorModel));
        public Brush BrandedUITextBrushKey
        {
            get => (Brush)GetValue(BrandedUITextBrushKeyProperty);
            set => SetValue(BrandedUITextBrushKeyProperty, value);
        }

        public static readonly DependencyProperty BrandedUIBackgroundBrushKeyProperty = DependencyProperty.Register("BrandedUIBackgroundBrushKey", typeof(Brush), typeof(HttpRequestInspectorModel));
        public Brush BrandedUIBackgroundBrushKey
        {
            get => (Brush)GetValue(BrandedUIBackgroundBrushKeyProperty);
            set => SetValue(BrandedUIBackgroundBrushKeyProperty, value);
        }

        public static readonly DependencyProperty EnvironmentBackgroundBrushKeyProperty = DependencyProperty.Register("EnvironmentBackgroundBrushKey", typeof(Brush), typeof(HttpRequestInspectorModel));
        public Brush EnvironmentBackgroundBrushKey
        {
            get => (Brush)GetValue(EnvironmentBackgroundBrushKeyProperty);
            set => SetValue(EnvironmentBackgroundBrushKeyProperty, value);
        }

        public static readonly DependencyProperty WindowBrushKeyProperty = DependencyProperty.Register("WindowBrushKey", typeof(Brush), typeof(HttpRequestInspectorModel));
        public Brush WindowBrushKey
        {
            get => (Brush)GetValue(WindowBrushKeyProperty);
            set => SetValue(WindowBrushKeyProperty, value);
        }

        public static readonly DependencyProperty GridLineBrushKeyProperty = DependencyProperty.Register("GridLineBrushKey", typeof(Brush), typeof(HttpRequestInspectorModel));
        public Brush GridLineBrushKey
        {
            get => (Brush)GetValue(GridLineBrushKeyProperty);
            set => SetValue(GridLineBrushKeyProperty, value);
        }

        public static readonly DependencyProperty GridHeadingTextBrushKeyProperty = DependencyProperty.Register("GridHeadingTextBrushKey", typeof(Brush), typeof(HttpRequestInspectorModel));
        public Brush GridHeadingTextBrushKey
        {
            get => (Brush)GetValue(GridHeadingTextBrushKeyProperty);
            set => SetValue(GridHeadingTextBrushKeyProperty, value);
        }

        public static readonly DependencyProperty CommandBarMenuLinkTextHoverBrushKeyProperty = DependencyProperty.Register("CommandBarMenuLinkTextHoverBrushKey", typeof(Brush), typeof(HttpRequestInspectorModel));
        public Brush CommandBarMenuLinkTextHoverBrushKey
        {
            get => (Brush)GetValue(CommandBarMenuLinkTextHoverBrushKeyProperty);
            set => SetValue(CommandBarMenuLinkTextHoverBrushKeyProperty, value);
        }

        public static readonly DependencyProperty ControlLinkTextBrushKeyProperty = DependencyProperty.Register("ControlLinkTextBrushKey", typeof(Brush), typeof(HttpRequestInspectorModel));
        public Brush ControlLinkTextBrushKey
        {
            get => (Brush)GetValue(ControlLinkTextBrushKeyProperty);
            set => SetValue(ControlLinkTextBrushKeyProperty, value);
        }

        public static readonly DependencyProperty SystemButtonShadowBrushKeyProperty = DependencyProperty.Register("SystemButtonShadowBrushKey", typeof(Brush), typeof(HttpRequestInspectorModel));
        public Brush SystemButtonShadowBrushKey
        {
            get => (Brush)GetValue(SystemButtonShadowBrushKeyProperty);
            set => SetValue(SystemButtonShadowBrushKeyProperty, value);
        }

        public bool UseExternalURL { get; internal set; }
        #endregion
        /// <summary>
        /// Attaches a handler that forwards any change of the collection currently in _Requests as
        /// RequestsChanged; it runs on every Requests assignment, including the one in the
        /// constructor.
        /// </summary>
        private void ListenToRequestsChange()
        {
            _Requests.CollectionChanged += (object o, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) =>
            {
                // The sender is this model, not the collection, so listeners get the same source
                // whichever collection changed.
                RequestsChanged?.Invoke(this, new EventArgs());
            };
        }
    }
}
