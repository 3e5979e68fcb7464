/*
 * Gives the response view a set of brush dependency properties that its markup can bind to, and
 * fills them once when the control is built. Each brush is looked up by a Visual Studio theme
 * resource key through the running WPF application. If the lookup finds nothing, or finds
 * something that is not a Brush, a fixed fallback colour is used instead. The values are assigned
 * after InitializeComponent, and because they are dependency properties, bindings created by the
 * markup pick up the change.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Task = System.Threading.Tasks.Task;

namespace Zallavio.Conveyor.RequestInspector
{
    /// <summary>
    /// Interaction logic for ResponseUserControl.xaml
    /// </summary>
    public partial class ResponseUserControl : UserControl
    {
        #region Properties

        /// <summary>
        /// Registered without property metadata, so the default value is null until the constructor
        /// assigns a brush. Every property in this region follows the same pattern of a static
        /// registration plus a CLR wrapper.
        /// </summary>
        public static readonly DependencyProperty SystemButtonShadowBrushKeyProperty =
            DependencyProperty.Register("SystemButtonShadowBrushKey", typeof(Brush),
                                        typeof(ResponseUserControl));

        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue. The cast is valid because the
        /// property was registered with type Brush.
        /// </summary>
        public Brush SystemButtonShadowBrushKey
        {
            get
            {
                return (Brush)GetValue(SystemButtonShadowBrushKeyProperty);
            }
            set
            {
                SetValue(SystemButtonShadowBrushKeyProperty, value);
            }
        }

        /// <summary>
        /// The registered name is "EditorExpansionFillBrush", without the Key suffix that the CLR
        /// wrapper below carries, so the two names differ for this property only.
        /// </summary>
        public static readonly DependencyProperty EditorExpansionFillBrushProperty =
           DependencyProperty.Register("EditorExpansionFillBrush", typeof(Brush),
                                       typeof(ResponseUserControl));

        /// <summary>
        /// Reads and writes EditorExpansionFillBrushProperty. The constructor fills it from the
        /// editor expansion fill theme key, with a dark grey fallback.
        /// </summary>
        public Brush EditorExpansionFillBrushKey
        {
            get
            {
                return (Brush)GetValue(EditorExpansionFillBrushProperty);
            }
            set
            {
                SetValue(EditorExpansionFillBrushProperty, value);
            }
        }

        /// <summary>
        /// Text brush that falls back to Brushes.Wheat rather than a constructed SolidColorBrush.
        /// </summary>
        public static readonly DependencyProperty BrandedUITextBrushKeyProperty =
            DependencyProperty.Register("BrandedUITextBrushKey", typeof(Brush),
                                        typeof(ResponseUserControl));

        public Brush BrandedUITextBrushKey
        {
            get
            {
                return (Brush)GetValue(BrandedUITextBrushKeyProperty);
            }
            set
            {
                SetValue(BrandedUITextBrushKeyProperty, value);
            }
        }

        /// <summary>
        /// Filled from the branded UI background theme key, with the same dark grey fallback as the
        /// other background brushes.
        /// </summary>
        public static readonly DependencyProperty BrandedUIBackgroundBrushKeyProperty =
            DependencyProperty.Register("BrandedUIBackgroundBrushKey", typeof(Brush),
                                        typeof(ResponseUserControl));

        public Brush BrandedUIBackgroundBrushKey
        {
            get
            {
                return (Brush)GetValue(BrandedUIBackgroundBrushKeyProperty);
            }
            set
            {
                SetValue(BrandedUIBackgroundBrushKeyProperty, value);
            }
        }

        /// <summary>
        /// Also read a second time by the constructor to fill GridLineBrushKey.
        /// </summary>
        public static readonly DependencyProperty EnvironmentBackgroundBrushKeyProperty =
           DependencyProperty.Register("EnvironmentBackgroundBrushKey", typeof(Brush),
                                       typeof(ResponseUserControl));

        public Brush EnvironmentBackgroundBrushKey
        {
            get
            {
                return (Brush)GetValue(EnvironmentBackgroundBrushKeyProperty);
            }
            set
            {
                SetValue(EnvironmentBackgroundBrushKeyProperty, value);
            }
        }

        /// <summary>
        /// The only brush here filled from VsBrushes.WindowKey instead of a PlatformUI
        /// EnvironmentColors key.
        /// </summary>
        public static readonly DependencyProperty WindowBrushKeyProperty =
            DependencyProperty.Register("WindowBrushKey", typeof(Brush),
                                        typeof(ResponseUserControl));

        public Brush WindowBrushKey
        {
            get
            {
                return (Brush)GetValue(WindowBrushKeyProperty);
            }
            set
            {
                SetValue(WindowBrushKeyProperty, value);
            }
        }

        /// <summary>
        /// Filled from the environment background resource, not from a grid line key, and falls
        /// back to opaque black when that lookup fails.
        /// </summary>
        public static readonly DependencyProperty GridLineBrushKeyProperty =
            DependencyProperty.Register("GridLineBrushKey", typeof(Brush),
                                        typeof(ResponseUserControl));

        public Brush GridLineBrushKey
        {
            get
            {
                return (Brush)GetValue(GridLineBrushKeyProperty);
            }
            set
            {
                SetValue(GridLineBrushKeyProperty, value);
            }
        }


        /// <summary>
        /// Falls back to a near-white colour, ARGB(255, 250, 250, 250).
        /// </summary>
        public static readonly DependencyProperty GridHeadingTextBrushKeyProperty =
                DependencyProperty.Register("GridHeadingTextBrushKey", typeof(Brush),
                                            typeof(ResponseUserControl));

        public Brush GridHeadingTextBrushKey
        {
            get
            {
                return (Brush)GetValue(GridHeadingTextBrushKeyProperty);
            }
            set
            {
                SetValue(GridHeadingTextBrushKeyProperty, value);
            }
        }


        /// <summary>
        /// Falls back to ARGB(255, 85, 170, 255) when the hover link theme key does not resolve to
        /// a Brush.
        /// </summary>
        public static readonly DependencyProperty CommandBarMenuLinkTextHoverBrushKeyProperty =
               DependencyProperty.Register("CommandBarMenuLinkTextHoverBrushKey", typeof(Brush),
                                           typeof(ResponseUserControl));

        public Brush CommandBarMenuLinkTextHoverBrushKey
        {
            get
            {
                return (Brush)GetValue(CommandBarMenuLinkTextHoverBrushKeyProperty);
            }
            set
            {
                SetValue(CommandBarMenuLinkTextHoverBrushKeyProperty, value);
            }
        }

        /// <summary>
        /// Falls back to ARGB(255, 16, 120, 208) when the link text theme key does not resolve to a
        /// Brush.
        /// </summary>
        public static readonly DependencyProperty ControlLinkTextBrushKeyProperty =
               DependencyProperty.Register("ControlLinkTextBrushKey", typeof(Brush),
                                           typeof(ResponseUserControl));

        public Brush ControlLinkTextBrushKey
        {
            get
            {
                return (Brush)GetValue(ControlLinkTextBrushKeyProperty);
            }
            set
            {
                SetValue(ControlLinkTextBrushKeyProperty, value);
            }
        }

        /// <summary>
        /// Filled from the tool window background theme key, with the dark grey fallback.
        /// </summary>
        public static readonly DependencyProperty ToolWindowBackgroundBrushKeyProperty =
               DependencyProperty.Register("ToolWindowBackgroundBrushKey", typeof(Brush),
                                           typeof(ResponseUserControl));

        public Brush ToolWindowBackgroundBrushKey
        {
            get
            {
                return (Brush)GetValue(ToolWindowBackgroundBrushKeyProperty);
            }
            set
            {
                SetValue(ToolWindowBackgroundBrushKeyProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// Requires Application.Current to be set, because every lookup below goes through it. The
        /// brushes are read once here, and nothing in this class reads them again later.
        /// </summary>
        public ResponseUserControl()
        {
            // Runs first so the markup is loaded before the brush properties change.
            this.InitializeComponent();

            // TryFindResource returns null instead of throwing when the key is not found in the
            // application's resources.
            object brushAsObj = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.BrandedUITextBrushKey);
            // The "as Brush" cast turns either a missing resource or a non-brush value into null,
            // and ?? then picks the fallback. For example, if the key is absent, the text brush
            // becomes Wheat.
            this.BrandedUITextBrushKey = (brushAsObj as Brush) ?? Brushes.Wheat;

            brushAsObj = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.EnvironmentBackgroundBrushKey);
            // The fallback ARGB(255, 30, 30, 30) has alpha 255, so it is fully opaque, and it has
            // equal red, green and blue, so it is a dark grey. The same colour is used as the
            // fallback at several places below.
            this.EnvironmentBackgroundBrushKey = (brushAsObj as Brush) ?? new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));

            brushAsObj = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.EditorExpansionFillBrushKey);
            this.EditorExpansionFillBrushKey = (brushAsObj as Brush) ?? new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));

            brushAsObj = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.BrandedUIBackgroundBrushKey);
            this.BrandedUIBackgroundBrushKey = (brushAsObj as Brush) ?? new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));

            brushAsObj = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.EnvironmentBackgroundBrushKey);
            // This reuses the environment background key from the lookup above, but assigns it to
            // the grid line brush with a black fallback.
            this.GridLineBrushKey = (brushAsObj as Brush) ?? new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));

            brushAsObj = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.SystemButtonShadowBrushKey);
            // Falls back to ARGB(255, 60, 60, 60), a slightly lighter grey than the background
            // fallback.
            this.SystemButtonShadowBrushKey = (brushAsObj as Brush) ?? new SolidColorBrush(Color.FromArgb(255, 60, 60, 60));

            brushAsObj = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.GridHeadingTextBrushKey);
            this.GridHeadingTextBrushKey = (brushAsObj as Brush) ?? new SolidColorBrush(Color.FromArgb(255, 250, 250, 250));

            brushAsObj = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.CommandBarMenuLinkTextHoverBrushKey);
            this.CommandBarMenuLinkTextHoverBrushKey = (brushAsObj as Brush) ?? new SolidColorBrush(Color.FromArgb(255, 85, 170, 255));

            brushAsObj = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.ControlLinkTextBrushKey);
            this.ControlLinkTextBrushKey = (brushAsObj as Brush) ?? new SolidColorBrush(Color.FromArgb(255, 16, 120, 208));

            // VsBrushes.WindowKey is a Shell key, not one of the PlatformUI theme keys used by the
            // other lookups.
            brushAsObj = Application.Current.TryFindResource(VsBrushes.WindowKey);
            this.WindowBrushKey = (brushAsObj as Brush) ?? new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));

            brushAsObj = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.ToolWindowBackgroundBrushKey);
            // This is the last lookup. Each property is assigned exactly once in this constructor.
            this.ToolWindowBackgroundBrushKey = (brushAsObj as Brush) ?? new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));

        }
    }
}
