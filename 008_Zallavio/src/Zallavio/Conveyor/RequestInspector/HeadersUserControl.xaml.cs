/*
 * Holds ten Brush-valued dependency properties and fills each one once, at construction, from the
 * host's theme resources. The constructor first builds the XAML tree. Then, for each property, it
 * looks up a theme key through Application.Current and assigns the brush it finds. If the lookup
 * returns nothing, or returns something that is not a Brush, a fixed fallback colour is assigned
 * instead. Each CLR property is only a typed wrapper over GetValue and SetValue on its registered
 * field, so setters, styles or bindings can replace these values later.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;

namespace Zallavio.Conveyor.RequestInspector
{
    /// <summary>
    /// Interaction logic for HeadersUserControl.xaml
    /// </summary>
    public partial class HeadersUserControl : UserControl
    {

        /// <summary>
        /// Registered without metadata, so the default value is null until the constructor assigns
        /// a brush. Using nameof keeps the registration name equal to the wrapper property's name.
        /// </summary>
        public static readonly DependencyProperty SystemButtonShadowBrushKeyProperty
             = DependencyProperty.Register(nameof(HeadersUserControl.SystemButtonShadowBrushKey),
             typeof(Brush), typeof(HeadersUserControl));

        /// <summary>
        /// Unlike its neighbours, this registration uses a literal string rather than nameof, so
        /// renaming the wrapper property below does not change it.
        /// </summary>
        public static readonly DependencyProperty EditorExpansionFillBrushProperty
             = DependencyProperty.Register("EditorExpansionFillBrush",
                 typeof(Brush), typeof(HeadersUserControl));

        public static readonly DependencyProperty BrandedUITextBrushKeyProperty
             = DependencyProperty.Register(nameof(HeadersUserControl.BrandedUITextBrushKey),
                 typeof(Brush), typeof(HeadersUserControl));

        public static readonly DependencyProperty BrandedUIBackgroundBrushKeyProperty
             = DependencyProperty.Register(nameof(HeadersUserControl.BrandedUIBackgroundBrushKey),
                 typeof(Brush), typeof(HeadersUserControl));

        public static readonly DependencyProperty EnvironmentBackgroundBrushKeyProperty
             = DependencyProperty.Register(nameof(HeadersUserControl.EnvironmentBackgroundBrushKey),
                 typeof(Brush), typeof(HeadersUserControl));

        public static readonly DependencyProperty WindowBrushKeyProperty
             = DependencyProperty.Register(nameof(HeadersUserControl.WindowBrushKey),
                 typeof(Brush), typeof(HeadersUserControl));

        public static readonly DependencyProperty GridLineBrushKeyProperty
             = DependencyProperty.Register(nameof(HeadersUserControl.GridLineBrushKey),
                 typeof(Brush), typeof(HeadersUserControl));

        public static readonly DependencyProperty GridHeadingTextBrushKeyProperty
             = DependencyProperty.Register(nameof(HeadersUserControl.GridHeadingTextBrushKey),
                 typeof(Brush), typeof(HeadersUserControl));

        public static readonly DependencyProperty CommandBarMenuLinkTextHoverBrushKeyProperty
             = DependencyProperty.Register(nameof(HeadersUserControl.CommandBarMenuLinkTextHoverBrushKey),
                 typeof(Brush), typeof(HeadersUserControl));

        public static readonly DependencyProperty ControlLinkTextBrushKeyProperty
             = DependencyProperty.Register(nameof(HeadersUserControl.ControlLinkTextBrushKey),
                 typeof(Brush), typeof(HeadersUserControl));

        public HeadersUserControl()
        {
            // InitializeComponent runs first so the element tree exists. The brushes set
            // afterwards are dependency property values, so any binding to them picks up the
            // change.
            this.InitializeComponent();
            // VsBrushes https://msdn.microsoft.com/en-us/library/microsoft.visualstudio.shell.vsbrushes.aspx
            // Theme keys obtained from tool windows in visual studio
            // https://msdn.microsoft.com/en-us/library/microsoft.visualstudio.platformui.environmentcolors_members(v=vs.140).aspx
            var tryFindedBrush = Application.Current.TryFindResource(EnvironmentColors.BrandedUITextBrushKey);
            // TryFindResource returns null when the key is absent, and the as cast returns null
            // for a non-Brush value. Either case falls back, here to the named Wheat brush, so the
            // property is never left null after construction.
            BrandedUITextBrushKey = tryFindedBrush as Brush ?? System.Windows.Media.Brushes.Wheat;
            
            tryFindedBrush = Application.Current.TryFindResource(EnvironmentColors.EnvironmentBackgroundBrushKey);
            // The fallback is an opaque dark grey: alpha 255 with red, green and blue all 30. The
            // same colour is reused as the fallback for three more properties below.
            EnvironmentBackgroundBrushKey = tryFindedBrush as Brush ?? new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));

            tryFindedBrush = Application.Current.TryFindResource(EnvironmentColors.EditorExpansionFillBrushKey);
            // Assigns the wrapper whose dependency property was registered under the literal name,
            // not the nameof-derived one.
            EditorExpansionFillBrushKey = tryFindedBrush as Brush ?? new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));

            tryFindedBrush = Application.Current.TryFindResource(EnvironmentColors.BrandedUIBackgroundBrushKey);
            BrandedUIBackgroundBrushKey = tryFindedBrush as Brush ?? new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));

            tryFindedBrush = Application.Current.TryFindResource(EnvironmentColors.EnvironmentBackgroundBrushKey);
            // Uses the same resource key as the environment background lookup above. Only the
            // fallback differs: opaque black, with every channel at 0.
            GridLineBrushKey = tryFindedBrush as Brush ?? new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));

            tryFindedBrush = Application.Current.TryFindResource(EnvironmentColors.SystemButtonShadowBrushKey);
            // The fallback grey of 60 per channel is lighter than the 30 used for the background
            // fallbacks.
            SystemButtonShadowBrushKey = tryFindedBrush as Brush ?? new SolidColorBrush(Color.FromArgb(255, 60, 60, 60));

            tryFindedBrush = Application.Current.TryFindResource(EnvironmentColors.GridHeadingTextBrushKey);
            // The near-white fallback of 250 per channel contrasts with the dark background
            // fallbacks.
            GridHeadingTextBrushKey = tryFindedBrush as Brush ?? new SolidColorBrush(Color.FromArgb(255, 250, 250, 250));

            tryFindedBrush = Application.Current.TryFindResource(EnvironmentColors.CommandBarMenuLinkTextHoverBrushKey);
            // Both link fallbacks are blues. This hover one (85, 170, 255) is lighter than the
            // plain link colour below (16, 120, 208).
            CommandBarMenuLinkTextHoverBrushKey = tryFindedBrush as Brush ?? new SolidColorBrush(Color.FromArgb(255, 85, 170, 255));

            tryFindedBrush = Application.Current.TryFindResource(EnvironmentColors.ControlLinkTextBrushKey);
            ControlLinkTextBrushKey = tryFindedBrush as Brush ?? new SolidColorBrush(Color.FromArgb(255, 16, 120, 208));

            // This key comes from VsBrushes rather than EnvironmentColors. These assignments are
            // independent of each other, so their order does not matter.
            tryFindedBrush = Application.Current.TryFindResource(VsBrushes.WindowKey);
            WindowBrushKey = tryFindedBrush as Brush ?? new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));
        }

        /// <summary>
        /// Each wrapper casts the result of GetValue. A stored null comes back as null without
        /// throwing. A value of another type cannot be stored, because SetValue rejects values that
        /// do not match the registered Brush type.
        /// </summary>
        public Brush SystemButtonShadowBrushKey
        {
            get { return (Brush)GetValue(SystemButtonShadowBrushKeyProperty) ; }
            set { SetValue(SystemButtonShadowBrushKeyProperty, value); }
        }

        /// <summary>
        /// Reads and writes EditorExpansionFillBrushProperty, so its public name differs from the
        /// registered name.
        /// </summary>
        public Brush EditorExpansionFillBrushKey
        {
            get { return (Brush)GetValue(EditorExpansionFillBrushProperty); }
            set { SetValue(EditorExpansionFillBrushProperty, value); }
        }

        public Brush BrandedUITextBrushKey
        {
            get { return (Brush)GetValue(BrandedUITextBrushKeyProperty) ; }
            set { SetValue(BrandedUITextBrushKeyProperty, value); }
        }

        public Brush BrandedUIBackgroundBrushKey
        {
            get { return (Brush)GetValue(BrandedUIBackgroundBrushKeyProperty) ; }
            set { SetValue(BrandedUIBackgroundBrushKeyProperty, value); }
        }

        public Brush EnvironmentBackgroundBrushKey
        {
            get { return (Brush)GetValue(EnvironmentBackgroundBrushKeyProperty) ; }
            set { SetValue(EnvironmentBackgroundBrushKeyProperty, value); }
        }

        public Brush WindowBrushKey
        {
            get { return (Brush)GetValue(WindowBrushKeyProperty) ; }
            set { SetValue(WindowBrushKeyProperty, value); }
        }

        public Brush GridLineBrushKey
        {
            get { return (Brush)GetValue(GridLineBrushKeyProperty) ; }
            set { SetValue(GridLineBrushKeyProperty, value); }
        }

        public Brush GridHeadingTextBrushKey
        {
            get { return (Brush)GetValue(GridHeadingTextBrushKeyProperty) ; }
            set { SetValue(GridHeadingTextBrushKeyProperty, value); }
        }

        public Brush CommandBarMenuLinkTextHoverBrushKey
        {
            get { return (Brush)GetValue(CommandBarMenuLinkTextHoverBrushKeyProperty); }
            set { SetValue(CommandBarMenuLinkTextHoverBrushKeyProperty, value); }
        }

        public Brush ControlLinkTextBrushKey
        {
            get { return (Brush)GetValue(ControlLinkTextBrushKeyProperty); }
            set { SetValue(ControlLinkTextBrushKeyProperty, value); }
        }
    }
}
