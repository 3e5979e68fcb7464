/*
 * Hosts the request inspector view and supplies it with theme brushes. Each brush is a dependency
 * property registered without metadata, so it stays null until the constructor sets it. After
 * InitializeComponent, the constructor looks up each brush among the application's resources by a
 * theme color key. When the lookup fails or yields something other than a Brush, it falls back to
 * a fixed opaque color.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.PlatformUI;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using Titanium.Web.Proxy.Http;
using System.IO.Compression;
using Titanium.Web.Proxy.Models;

namespace Zallavio.Conveyor.RequestInspector
{
    /// <summary>
    /// Interaction logic for RequestUserControl.xaml
    /// </summary>
    public partial class RequestUserControl : UserControl
    {
        #region dependency properties
        /// <summary>
        /// Every brush property below pairs a static registration with a CLR wrapper that only
        /// calls GetValue and SetValue, so values set in code, in styles or through bindings all
        /// land in the same dependency property store.
        /// </summary>
        public static readonly DependencyProperty SystemButtonShadowBrushKeyProperty =
            DependencyProperty.Register("SystemButtonShadowBrushKey", typeof(Brush), typeof(RequestUserControl));

        /// <summary>
        /// The cast in the getter relies on the registration's Brush type, which the dependency
        /// property system enforces when a value is set.
        /// </summary>
        public Brush SystemButtonShadowBrushKey
        {
            get { return (Brush)GetValue(SystemButtonShadowBrushKeyProperty); }
            set { SetValue(SystemButtonShadowBrushKeyProperty, value); }
        }

        /// <summary>
        /// Registered under the name EditorExpansionFillBrush while the wrapper is named
        /// EditorExpansionFillBrushKey; both refer to this one dependency property.
        /// </summary>
        public static readonly DependencyProperty EditorExpansionFillBrushProperty =
            DependencyProperty.Register("EditorExpansionFillBrush", typeof(Brush), typeof(RequestUserControl));

        public Brush EditorExpansionFillBrushKey
        {
            get { return (Brush)GetValue(EditorExpansionFillBrushProperty); }
            set { SetValue(EditorExpansionFillBrushProperty, value); }
        }


        public static readonly DependencyProperty BrandedUITextBrushKeyProperty =
            DependencyProperty.Register("BrandedUITextBrushKey", typeof(Brush), typeof(RequestUserControl));

        public Brush BrandedUITextBrushKey
        {
            get { return (Brush)GetValue(BrandedUITextBrushKeyProperty); }
            set { SetValue(BrandedUITextBrushKeyProperty, value); }
        }

        public static readonly DependencyProperty BrandedUIBackgroundBrushKeyProperty =
            DependencyProperty.Register("BrandedUIBackgroundBrushKey", typeof(Brush), typeof(RequestUserControl));

        public Brush BrandedUIBackgroundBrushKey
        {
            get { return (Brush)GetValue(BrandedUIBackgroundBrushKeyProperty); }
            set { SetValue(BrandedUIBackgroundBrushKeyProperty, value); }
        }

        public static readonly DependencyProperty EnvironmentBackgroundBrushKeyProperty =
            DependencyProperty.Register("EnvironmentBackgroundBrushKey", typeof(Brush), typeof(RequestUserControl));

        public Brush EnvironmentBackgroundBrushKey
        {
            get { return (Brush)GetValue(EnvironmentBackgroundBrushKeyProperty); }
            set { SetValue(EnvironmentBackgroundBrushKeyProperty, value); }
        }

        public static readonly DependencyProperty WindowBrushKeyProperty =
            DependencyProperty.Register("WindowBrushKey", typeof(Brush), typeof(RequestUserControl));

        public Brush WindowBrushKey
        {
            get { return (Brush)GetValue(WindowBrushKeyProperty); }
            set { SetValue(WindowBrushKeyProperty, value); }
        }

        public static readonly DependencyProperty GridLineBrushKeyProperty =
            DependencyProperty.Register("GridLineBrushKey", typeof(Brush), typeof(RequestUserControl));

        public Brush GridLineBrushKey
        {
            get { return (Brush)GetValue(GridLineBrushKeyProperty); }
            set { SetValue(GridLineBrushKeyProperty, value); }
        }

        public static readonly DependencyProperty GridHeadingTextBrushKeyProperty =
            DependencyProperty.Register("GridHeadingTextBrushKey", typeof(Brush), typeof(RequestUserControl));

        public Brush GridHeadingTextBrushKey
        {
            get { return (Brush)GetValue(GridHeadingTextBrushKeyProperty); }
            set { SetValue(GridHeadingTextBrushKeyProperty, value); }
        }

        public static readonly DependencyProperty CommandBarMenuLinkTextHoverBrushKeyProperty =
            DependencyProperty.Register("CommandBarMenuLinkTextHoverBrushKey", typeof(Brush), typeof(RequestUserControl));

        public Brush CommandBarMenuLinkTextHoverBrushKey
        {
            get { return (Brush)GetValue(CommandBarMenuLinkTextHoverBrushKeyProperty); }
            set { SetValue(CommandBarMenuLinkTextHoverBrushKeyProperty, value); }
        }

        public static readonly DependencyProperty ControlLinkTextBrushKeyProperty =
            DependencyProperty.Register("ControlLinkTextBrushKey", typeof(Brush), typeof(RequestUserControl));

        public Brush ControlLinkTextBrushKey
        {
            get { return (Brush)GetValue(ControlLinkTextBrushKeyProperty); }
            set { SetValue(ControlLinkTextBrushKeyProperty, value); }
        }

        public static readonly DependencyProperty ToolWindowBackgroundBrushKeyProperty =
            DependencyProperty.Register("ToolWindowBackgroundBrushKey", typeof(Brush), typeof(RequestUserControl));

        public Brush ToolWindowBackgroundBrushKey
        {
            get { return (Brush)GetValue(ToolWindowBackgroundBrushKeyProperty); }
            set { SetValue(ToolWindowBackgroundBrushKeyProperty, value); }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestUserControl"/> class.
        /// </summary>
        public RequestUserControl()
        {
            // Loads the markup before the brushes are assigned, so these assignments replace any
            // value the markup gives these properties.
            this.InitializeComponent();
            // TryFindResource returns null for a missing key, and the as cast yields null for a
            // non-brush resource, so either case takes the fallback. Brushes.Wheat is the only
            // named-brush fallback; the others build opaque RGB colors such as (30, 30, 30).
            BrandedUITextBrushKey = Application.Current.TryFindResource(
                EnvironmentColors.BrandedUITextBrushKey) as Brush ?? Brushes.Wheat;

            EnvironmentBackgroundBrushKey = Application.Current.TryFindResource(
                EnvironmentColors.EnvironmentBackgroundBrushKey) as Brush ?? new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));

            EditorExpansionFillBrushKey = Application.Current.TryFindResource(
                EnvironmentColors.EditorExpansionFillBrushKey) as Brush ?? new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));

            BrandedUIBackgroundBrushKey = Application.Current.TryFindResource(
                EnvironmentColors.BrandedUIBackgroundBrushKey) as Brush ?? new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));

            // The grid line brush is looked up with the environment background key. It therefore
            // matches the environment background when that key resolves and is opaque black
            // otherwise.
            GridLineBrushKey = Application.Current.TryFindResource(
                EnvironmentColors.EnvironmentBackgroundBrushKey) as Brush ?? new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));

            // The button shadow falls back to a gray of (60, 60, 60), lighter than the (30, 30,
            // 30) used for the background fallbacks.
            SystemButtonShadowBrushKey = Application.Current.TryFindResource(
                EnvironmentColors.SystemButtonShadowBrushKey) as Brush ?? new SolidColorBrush(Color.FromArgb(255, 60, 60, 60));

            // Heading text falls back to near-white (250, 250, 250), light against the dark
            // background fallbacks.
            GridHeadingTextBrushKey = Application.Current.TryFindResource(
                EnvironmentColors.GridHeadingTextBrushKey) as Brush ?? new SolidColorBrush(Color.FromArgb(255, 250, 250, 250));

            // Hover link text falls back to a light blue (85, 170, 255), and plain link text below
            // falls back to a darker blue (16, 120, 208).
            CommandBarMenuLinkTextHoverBrushKey = Application.Current.TryFindResource(
                EnvironmentColors.CommandBarMenuLinkTextHoverBrushKey) as Brush ?? new SolidColorBrush(Color.FromArgb(255, 85, 170, 255));

            ControlLinkTextBrushKey = Application.Current.TryFindResource(
                EnvironmentColors.ControlLinkTextBrushKey) as Brush ?? new SolidColorBrush(Color.FromArgb(255, 16, 120, 208));

            // The window brush comes from the VsBrushes window key rather than EnvironmentColors,
            // with the same dark fallback as the background brushes.
            WindowBrushKey = Application.Current.TryFindResource(
                VsBrushes.WindowKey) as Brush ?? new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));

            // Each fallback SolidColorBrush is created anew for every control instance, so apart
            // from Brushes.Wheat, no two controls share a fallback brush object.
            ToolWindowBackgroundBrushKey = Application.Current.TryFindResource(
               EnvironmentColors.ToolWindowBackgroundBrushKey) as Brush ?? new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));            
        }
    }
}
