/*
 * A WPF control that lists captured request/response pairs in a grid beside a tab control that
 * includes a resend tab. The constructor reads Visual Studio theme brushes from the application
 * resources into dependency properties, and uses a fixed colour whenever a lookup gives no Brush.
 * After SetDataContext attaches a model, each RequestsChanged notification refreshes the grid's
 * layout and scrolls to its last row. Opening the resend tab gives the nested new-request control
 * either a clone of the selected pair or an empty stub. That control's resend event is raised
 * again from here, and the close button raises CloseRequested.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using EnvDTE80;
using EnvDTE;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using IxviRel.RemoteDev;
using Microsoft.VisualStudio.Threading;

namespace Zallavio.Conveyor.RequestInspector
{
    /// <summary>
    /// Interaction logic for HttpRequestInspectorUserControl.xaml
    /// </summary>
    public partial class HttpRequestInspectorUserControl : System.Windows.Controls.UserControl
    {
        private JoinableTaskFactory joinableTaskFactory;

        /// <summary>
        /// Set internally by the host. When it is null, SetDataContext queues the scroll on the
        /// grid's dispatcher instead of running it through the factory.
        /// </summary>
        public JoinableTaskFactory JoinableTaskFactory { get; internal set; }

        /// <summary>
        /// Raised with EventArgs.Empty when the close button is clicked; this control does not hide
        /// or close itself.
        /// </summary>
        public event EventHandler CloseRequested;
        /// <summary>
        /// Raised again, with the same arguments, whenever the nested new-request control raises
        /// its own ResendRequested.
        /// </summary>
        public event StatusWindowControl.ResendRequestEventHandler ResendRequested;

        /// <summary>
        /// Each brush is a dependency property so the markup can bind to it. Each is registered
        /// without metadata, so its value is null until the constructor assigns it.
        /// </summary>
        public static readonly DependencyProperty SystemButtonShadowBrushKeyProperty = DependencyProperty.Register("SystemButtonShadowBrushKey", typeof(Brush), typeof(HttpRequestInspectorUserControl));
        public Brush SystemButtonShadowBrushKey
        {
            get { return (Brush)GetValue(SystemButtonShadowBrushKeyProperty); }
            set { SetValue(SystemButtonShadowBrushKeyProperty, value); }
        }

        public static readonly DependencyProperty EditorExpansionFillBrushProperty = DependencyProperty.Register("EditorExpansionFillBrush", typeof(Brush), typeof(HttpRequestInspectorUserControl));
        public Brush EditorExpansionFillBrushKey
        {
            get { return (Brush)GetValue(EditorExpansionFillBrushProperty); }
            set { SetValue(EditorExpansionFillBrushProperty, value); }
        }

        public static readonly DependencyProperty BrandedUITextBrushKeyProperty = DependencyProperty.Register("BrandedUITextBrushKey", typeof(Brush), typeof(HttpRequestInspectorUserControl));
        public Brush BrandedUITextBrushKey
        {
            get { return (Brush)GetValue(BrandedUITextBrushKeyProperty); }
            set { SetValue(BrandedUITextBrushKeyProperty, value); }
        }

        public static readonly DependencyProperty BrandedUIBackgroundBrushKeyProperty = DependencyProperty.Register("BrandedUIBackgroundBrushKey", typeof(Brush), typeof(HttpRequestInspectorUserControl));
        public Brush BrandedUIBackgroundBrushKey
        {
            get { return (Brush)GetValue(BrandedUIBackgroundBrushKeyProperty); }
            set { SetValue(BrandedUIBackgroundBrushKeyProperty, value); }
        }

        public static readonly DependencyProperty EnvironmentBackgroundBrushKeyProperty = DependencyProperty.Register("EnvironmentBackgroundBrushKey", typeof(Brush), typeof(HttpRequestInspectorUserControl));
        public Brush EnvironmentBackgroundBrushKey
        {
            get { return (Brush)GetValue(EnvironmentBackgroundBrushKeyProperty); }
            set { SetValue(EnvironmentBackgroundBrushKeyProperty, value); }
        }

        public static readonly DependencyProperty WindowBrushKeyProperty = DependencyProperty.Register("WindowBrushKey", typeof(Brush), typeof(HttpRequestInspectorUserControl));
        public Brush WindowBrushKey
        {
            get { return (Brush)GetValue(WindowBrushKeyProperty); }
            set { SetValue(WindowBrushKeyProperty, value); }
        }

        public static readonly DependencyProperty GridLineBrushKeyProperty = DependencyProperty.Register("GridLineBrushKey", typeof(Brush), typeof(HttpRequestInspectorUserControl));
        public Brush GridLineBrushKey
        {
            get { return (Brush)GetValue(GridLineBrushKeyProperty); }
            set { SetValue(GridLineBrushKeyProperty, value); }
        }

        public static readonly DependencyProperty GridHeadingTextBrushKeyProperty = DependencyProperty.Register("GridHeadingTextBrushKey", typeof(Brush), typeof(HttpRequestInspectorUserControl));
        public Brush GridHeadingTextBrushKey
        {
            get { return (Brush)GetValue(GridHeadingTextBrushKeyProperty); }
            set { SetValue(GridHeadingTextBrushKeyProperty, value); }
        }

        public static readonly DependencyProperty CommandBarMenuLinkTextHoverBrushKeyProperty = DependencyProperty.Register("CommandBarMenuLinkTextHoverBrushKey", typeof(Brush), typeof(HttpRequestInspectorUserControl));
        public Brush CommandBarMenuLinkTextHoverBrushKey
        {
            get { return (Brush)GetValue(CommandBarMenuLinkTextHoverBrushKeyProperty); }
            set { SetValue(CommandBarMenuLinkTextHoverBrushKeyProperty, value); }
        }

        public static readonly DependencyProperty ControlLinkTextBrushKeyProperty = DependencyProperty.Register("ControlLinkTextBrushKey", typeof(Brush), typeof(HttpRequestInspectorUserControl));
        public Brush ControlLinkTextBrushKey
        {
            get { return (Brush)GetValue(ControlLinkTextBrushKeyProperty); }
            set { SetValue(ControlLinkTextBrushKeyProperty, value); }
        }
        public static readonly DependencyProperty ToolWindowBackgroundBrushKeyProperty = DependencyProperty.Register("ToolWindowBackgroundBrushKey", typeof(Brush), typeof(HttpRequestInspectorUserControl));
        public Brush ToolWindowBackgroundBrushKey
        {
            get { return (Brush)GetValue(ToolWindowBackgroundBrushKeyProperty); }
            set { SetValue(ToolWindowBackgroundBrushKeyProperty, value); }
        }


        /// <summary>
        /// InitializeComponent must run first, because newRequestUserControl and the other named
        /// elements are created by the markup. Subscribing to them earlier would dereference null.
        /// </summary>
        public HttpRequestInspectorUserControl()
        {
            InitializeComponent();


            // TryFindResource returns null for a key it cannot find, so the `is Brush` test covers
            // both a missing key and a resource of another type. For example, if
            // BrandedUITextBrushKey is not found, the text brush becomes Wheat.
            object resourceRef = Application.Current.TryFindResource(EnvironmentColors.BrandedUITextBrushKey);
            this.BrandedUITextBrushKey = resourceRef is Brush ? (Brush)resourceRef : Brushes.Wheat;

            resourceRef = Application.Current.TryFindResource(EnvironmentColors.EnvironmentBackgroundBrushKey);
            this.EnvironmentBackgroundBrushKey = resourceRef is Brush ? (Brush)resourceRef : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1E1E1E"));

            resourceRef = Application.Current.TryFindResource(EnvironmentColors.EditorExpansionFillBrushKey);
            this.EditorExpansionFillBrushKey = resourceRef is Brush ? (Brush)resourceRef : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1E1E1E"));

            resourceRef = Application.Current.TryFindResource(EnvironmentColors.BrandedUIBackgroundBrushKey);
            this.BrandedUIBackgroundBrushKey = resourceRef is Brush ? (Brush)resourceRef : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1E1E1E"));

            // GridLineBrushKey takes the environment background brush, the same key used two steps
            // earlier. Black is used only when that key is not found.
            resourceRef = Application.Current.TryFindResource(EnvironmentColors.EnvironmentBackgroundBrushKey);
            this.GridLineBrushKey = resourceRef is Brush ? (Brush)resourceRef : new SolidColorBrush((Color)ColorConverter.ConvertFromString("Black"));

            resourceRef = Application.Current.TryFindResource(EnvironmentColors.SystemButtonShadowBrushKey);
            this.SystemButtonShadowBrushKey = resourceRef is Brush ? (Brush)resourceRef : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#3c3c3c"));

            resourceRef = Application.Current.TryFindResource(EnvironmentColors.GridHeadingTextBrushKey);
            this.GridHeadingTextBrushKey = resourceRef is Brush ? (Brush)resourceRef : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FAFAFA"));

            resourceRef = Application.Current.TryFindResource(EnvironmentColors.CommandBarMenuLinkTextHoverBrushKey);
            this.CommandBarMenuLinkTextHoverBrushKey = resourceRef is Brush ? (Brush)resourceRef : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#55aaff"));

            resourceRef = Application.Current.TryFindResource(EnvironmentColors.ControlLinkTextBrushKey);
            this.ControlLinkTextBrushKey = resourceRef is Brush ? (Brush)resourceRef : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1078D0"));

            // This lookup uses the VsBrushes window key rather than an EnvironmentColors key, and
            // its fallback is the same dark colour as most of the others.
            resourceRef = Application.Current.TryFindResource(VsBrushes.WindowKey);
            this.WindowBrushKey = resourceRef is Brush ? (Brush)resourceRef : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1E1E1E"));

            resourceRef = Application.Current.TryFindResource(EnvironmentColors.ToolWindowBackgroundBrushKey);
            this.ToolWindowBackgroundBrushKey = resourceRef is Brush ? (Brush)resourceRef : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1E1E1E"));

            // Only one forwarding handler is attached here, so each resend from the nested control
            // reaches ResendRequested subscribers once per raise.
            this.newRequestUserControl.ResendRequested += NewRequestUserControl_ResendRequested;
        }

        /// <summary>
        /// Uses this as the sender, so listeners see the inspector rather than the inner control.
        /// With no subscribers, the null-conditional call does nothing.
        /// </summary>
        private void NewRequestUserControl_ResendRequested(object sender, ResendRequestEventArgs e)
        {
            ResendRequested?.Invoke(this, e);
        }

        /// <summary>
        /// The model becomes the binding source for the grid and tabs. The handler below is
        /// anonymous and this method removes none, so each call adds one more RequestsChanged
        /// subscription to the model it is given.
        /// </summary>
        internal void SetDataContext(HttpRequestInspectorModel httpRequestInspectorModel)
        {
            this.DataContext = httpRequestInspectorModel;

            httpRequestInspectorModel.RequestsChanged += delegate (object o, EventArgs e)
            {
                // Refreshes the layout at once, so rows for newly added requests exist before
                // scrolling is attempted.
                requestsGrid.UpdateLayout();
                if (this.JoinableTaskFactory != null)
                {
                    // Run blocks the raising thread until the delegate finishes.
                    // SwitchToMainThreadAsync moves execution to the UI thread, where the layout
                    // is refreshed again and the last row is brought into view.
                    this.JoinableTaskFactory.Run(async delegate
                    {
                        await this.JoinableTaskFactory.SwitchToMainThreadAsync();
                        requestsGrid.UpdateLayout();
                        // The count check prevents indexing at -1 on an empty list. With three
                        // items, index 2 is scrolled into view.
                        if (requestsGrid.Items.Count > 0)
                        {
                            requestsGrid.ScrollIntoView(requestsGrid.Items[requestsGrid.Items.Count - 1]);
                        }
                    });
                }
                else
                {
                    // Without a factory, InvokeAsync queues the scroll on the grid's dispatcher
                    // and returns without waiting for it to run.
                    requestsGrid.Dispatcher.InvokeAsync(delegate ()
                    {
                        if (requestsGrid.Items.Count > 0)
                        {
                            requestsGrid.ScrollIntoView(requestsGrid.Items[requestsGrid.Items.Count - 1]);
                        }
                    });
                }
            };
        }

        private void closeBT_Click(object sender, RoutedEventArgs e)
        {
            this.CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// SelectionChanged bubbles, so selection changes in nested selectors such as the requests
        /// grid also arrive here. The OriginalSource test limits the work to the tab control's own
        /// change to the resend tab, and each such change records one analytics hit.
        /// </summary>
        private void tabControl_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (this.tabControl.SelectedItem == this.resendTab && e.OriginalSource == this.tabControl)
            {
                // Register analytics
                Analytics.Analytics.Singleton.RegisterHit("RequestInsp", "ResendRequest");

                // set datacontext
                if (requestsGrid.SelectedItem == null)
                {
                    // With no row selected, the resend form starts from a new StubHttpRequest, and
                    // the other three parts of the pair are null.
                    newRequestUserControl.DataContext = new RequestResponsePair(new StubHttpRequest(), null, null, null);
                }
                else
                {
                    // Clone to avoid removing it from the History
                    var rrp = (requestsGrid.SelectedItem as RequestResponsePair).Clone() as RequestResponsePair;

                    // The nested control binds to the clone, so edits made on the resend tab do
                    // not reach the grid's row.
                    newRequestUserControl.DataContext = rrp;
                }
            }
        }

        private void requestsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // if the new request tab is selected, and the selection changes, jump back to the headers tab
            if (this.tabControl.SelectedItem == this.resendTab)
            {
                // Setting SelectedIndex raises tabControl_SelectionChanged again, but the resend
                // tab is no longer selected, so that handler does nothing. Reopening the resend
                // tab then clones the newly selected row.
                this.tabControl.SelectedIndex = 0;
            }
        }
    }
}
