/*
 * Supplies the state and commands for a subdomain list view hosted inside Visual Studio. The
 * constructor looks up a set of Visual Studio theme brushes in the application's resources,
 * substitutes fixed colors for any that are missing, and exposes them as dependency properties the
 * view can bind to. Grid rows live in Subdomains, and every change to that collection recomputes
 * Status against ReservedSubdomainLimit. The Delete and Apply commands do no work themselves: they
 * raise DeleteRequested or ApplyRequested with the row's inner SubdomainViewModel, and whoever
 * subscribes performs the action.
 */
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Conveyor_Extension_Shared.ViewModels
{
    public class SubdomainsViewModel : DependencyObject
    {
        /// <summary>
        /// Default value of the SubdomainColumnName dependency property, so the column heading
        /// reads "Subdomain" until something assigns another value.
        /// </summary>
        public const string subdomainColumnName = "Subdomain";
        /// <summary>
        /// Starts at 0, so until a limit is assigned, the first collection change already reports
        /// that no slots are left.
        /// </summary>
        private int reservedSubdomainLimit;

        /// <summary>
        /// Raised by DeleteCommand; this class removes nothing itself, so a subscriber must do the
        /// deletion and update Subdomains.
        /// </summary>
        public event EventHandler<SubdomainViewModel> DeleteRequested;
        public event EventHandler<SubdomainViewModel> ApplyRequested;

        /// <summary>
        /// Plain field, not a dependency property: assigning it neither notifies bindings nor
        /// recomputes Status, which is refreshed only on the next change to Subdomains, so set it
        /// before filling the collection.
        /// </summary>
        public int ReservedSubdomainLimit { get => reservedSubdomainLimit; set => reservedSubdomainLimit = value; }
        /// <summary>
        /// Written by the Subdomains change handler in the constructor: empty while slots remain,
        /// and a warning once the row count reaches the limit.
        /// </summary>
        public string Status { get => (string)GetValue(StatusProperty); set => SetValue(StatusProperty, value); }
        /// <summary>
        /// The constructor attaches its CollectionChanged handler to this initial instance only, so
        /// assigning a different collection through the internal setter leaves Status no longer
        /// tracking the rows.
        /// </summary>
        public ObservableCollection<SubdomainGridViewModel> Subdomains { get; internal set; } = new ObservableCollection<SubdomainGridViewModel>();
        public string SubdomainColumnName { get => (string)GetValue(SubdomainColumnNameProperty); set => SetValue(SubdomainColumnNameProperty, value); }

        public Brush EditorExpansionFillBrushKey { get => (Brush)GetValue(EditorExpansionFillBrushProperty);
            set => SetValue(EditorExpansionFillBrushProperty, value); }

        public Brush BrandedUITextBrushKey { get => (Brush)GetValue(BrandedUITextBrushKeyProperty);
            set => SetValue(BrandedUITextBrushKeyProperty, value); }
        public Brush BrandedUIBackgroundBrushKey { get => (Brush)GetValue(BrandedUIBackgroundBrushKeyProperty);
            set => SetValue(BrandedUIBackgroundBrushKeyProperty, value); }
        public Brush EnvironmentBackgroundBrushKey { get => (Brush)GetValue(EnvironmentBackgroundBrushKeyProperty);
            set => SetValue(EnvironmentBackgroundBrushKeyProperty, value); }

        public Brush WindowBrushKey { get => (Brush)GetValue(WindowBrushKeyProperty);
            set => SetValue(WindowBrushKeyProperty, value); }
        public Brush ToolboxIconHighlightColorKey { get => (Brush)GetValue(ToolboxIconHighlightColorKeyProperty);
            set => SetValue(ToolboxIconHighlightColorKeyProperty, value); }
        public Brush GridLineBrushKey { get => (Brush)GetValue(GridLineBrushKeyProperty);
            set => SetValue(GridLineBrushKeyProperty, value); }
        public Brush GridHeadingTextBrushKey { get => (Brush)GetValue(GridHeadingTextBrushKeyProperty);
            set => SetValue(GridHeadingTextBrushKeyProperty, value); }
        public Brush CommandBarMenuLinkTextHoverBrushKey { get => (Brush)GetValue(CommandBarMenuLinkTextHoverBrushKeyProperty);
            set => SetValue(CommandBarMenuLinkTextHoverBrushKeyProperty, value); }
        public Brush ControlLinkTextBrushKey { get => (Brush)GetValue(ControlLinkTextBrushKeyProperty);
            set => SetValue(ControlLinkTextBrushKeyProperty, value);
        }

        public Brush SystemCaptionTextBrushKey { get => (Brush)GetValue(SystemCaptionTextBrushKeyProperty);
            set => SetValue(SystemCaptionTextBrushKeyProperty, value); }
        public Brush SystemButtonShadowBrushKey { get => (Brush)GetValue(SystemButtonShadowBrushKeyProperty);
            set => SetValue(SystemButtonShadowBrushKeyProperty, value); }

        /// <summary>
        /// Registered without metadata, so Status stays null until the first change to Subdomains
        /// sets it.
        /// </summary>
        public static readonly DependencyProperty StatusProperty = DependencyProperty.Register("Status", typeof(string), typeof(SubdomainsViewModel));
        public static readonly DependencyProperty SubdomainColumnNameProperty = DependencyProperty.Register("SubdomainColumnName", typeof(string), typeof(SubdomainsViewModel), new PropertyMetadata(subdomainColumnName));
        public static readonly DependencyProperty EditorExpansionFillBrushProperty = DependencyProperty.Register("EditorExpansionFillBrush", typeof(Brush), typeof(SubdomainsViewModel));

        /// <summary>
        /// None of the brush properties has a default; each gets its value once in the constructor
        /// and is not looked up again, so a theme change after construction reaches the view only
        /// if something sets the property again.
        /// </summary>
        public static readonly DependencyProperty BrandedUITextBrushKeyProperty = DependencyProperty.Register("BrandedUITextBrushKey", typeof(Brush), typeof(SubdomainsViewModel));
        public static readonly DependencyProperty BrandedUIBackgroundBrushKeyProperty = DependencyProperty.Register("BrandedUIBackgroundBrushKey", typeof(Brush), typeof(SubdomainsViewModel));
        public static readonly DependencyProperty EnvironmentBackgroundBrushKeyProperty = DependencyProperty.Register("EnvironmentBackgroundBrushKey", typeof(Brush), typeof(SubdomainsViewModel));

        public static readonly DependencyProperty WindowBrushKeyProperty = DependencyProperty.Register("WindowBrushKey", typeof(Brush), typeof(SubdomainsViewModel));
        public static readonly DependencyProperty ToolboxIconHighlightColorKeyProperty = DependencyProperty.Register("ToolboxIconHighlightColorKey", typeof(Brush), typeof(SubdomainsViewModel));
        public static readonly DependencyProperty GridLineBrushKeyProperty = DependencyProperty.Register("GridLineBrushKey", typeof(Brush), typeof(SubdomainsViewModel));
        public static readonly DependencyProperty GridHeadingTextBrushKeyProperty = DependencyProperty.Register("GridHeadingTextBrushKey", typeof(Brush), typeof(SubdomainsViewModel));
        public static readonly DependencyProperty CommandBarMenuLinkTextHoverBrushKeyProperty = DependencyProperty.Register("CommandBarMenuLinkTextHoverBrushKey", typeof(Brush), typeof(SubdomainsViewModel));
        public static readonly DependencyProperty ControlLinkTextBrushKeyProperty = DependencyProperty.Register("ControlLinkTextBrushKey", typeof(Brush), typeof(SubdomainsViewModel));
        public static readonly DependencyProperty SystemCaptionTextBrushKeyProperty = DependencyProperty.Register("SystemCaptionTextBrushKey", typeof(Brush), typeof(SubdomainsViewModel));
        public static readonly DependencyProperty SystemButtonShadowBrushKeyProperty = DependencyProperty.Register("SystemButtonShadowBrushKey", typeof(Brush), typeof(SubdomainsViewModel));
        /// <summary>
        /// Cached by the DeleteCommand getter, so every read returns the same command instance.
        /// </summary>
        private RelayCommand<SubdomainGridViewModel> _DeleteCommand;

        public RelayCommand<SubdomainGridViewModel> DeleteCommand
        {
            get
            {
                // Built lazily on first access and then reused; the handler only forwards the
                // row's inner SubdomainViewModel to DeleteRequested and does nothing when no one
                // has subscribed.
                return _DeleteCommand
                    ?? (_DeleteCommand = new RelayCommand<SubdomainGridViewModel>(
                                          (SubdomainGridViewModel subdomainViewModel) =>
                                          {
                                              DeleteRequested?.Invoke(this, subdomainViewModel.SubdomainViewModel);
                                          }));
            }
        }

        private RelayCommand<SubdomainGridViewModel> _ApplyCommand;

        public RelayCommand<SubdomainGridViewModel> ApplyCommand
        {
            get
            {
                // Same lazy pattern as DeleteCommand; the row's inner SubdomainViewModel goes to
                // ApplyRequested subscribers, which carry out the apply.
                return _ApplyCommand
                    ?? (_ApplyCommand = new RelayCommand<SubdomainGridViewModel>(
                                          (SubdomainGridViewModel subdomainViewModel) =>
                                          {
                                              ApplyRequested?.Invoke(this, subdomainViewModel.SubdomainViewModel);
                                          }));
            }
        }

        /// <summary>
        /// Must run where Application.Current is set, because every brush below is resolved through
        /// it.
        /// </summary>
        public SubdomainsViewModel()
        {
            // TryFindResource returns null when the key is not in the application's resources; the
            // `is Brush` test then fails and the fixed fallback brush is used, as it also is for a
            // resource of any other type.
            var brandedUITextBrushKey = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.BrandedUITextBrushKey);
            BrandedUITextBrushKey = brandedUITextBrushKey is Brush
                    ? (Brush)brandedUITextBrushKey : Brushes.Wheat;

            var environmentBackgroundBrushKey = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.EnvironmentBackgroundBrushKey);
            EnvironmentBackgroundBrushKey = environmentBackgroundBrushKey is Brush
                ? (Brush)environmentBackgroundBrushKey : new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));

            var editorExpansionFillBrushKey = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.EditorExpansionFillBrushKey);
            EditorExpansionFillBrushKey = editorExpansionFillBrushKey is Brush
                ? (Brush)editorExpansionFillBrushKey : new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));

            var brandedUIBackgroundBrushKey = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.BrandedUIBackgroundBrushKey);
            BrandedUIBackgroundBrushKey = brandedUIBackgroundBrushKey is Brush
                ? (Brush)brandedUIBackgroundBrushKey : new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));

            // Looks up the same environment background key as above, but uses a different fixed
            // color when that resource is missing.
            var gridLineBrushKey = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.EnvironmentBackgroundBrushKey);
            GridLineBrushKey = gridLineBrushKey is Brush
                ? (Brush)gridLineBrushKey : new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));

            var systemButtonShadowBrushKey = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.SystemButtonShadowBrushKey);
            SystemButtonShadowBrushKey = systemButtonShadowBrushKey is Brush
                ? (Brush)systemButtonShadowBrushKey : new SolidColorBrush(Color.FromArgb(255, 60, 60, 60));

            var gridHeadingTextBrushKey = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.GridHeadingTextBrushKey);
            GridHeadingTextBrushKey = gridHeadingTextBrushKey is Brush
                ? (Brush)gridHeadingTextBrushKey : new SolidColorBrush(Color.FromArgb(255, 250, 250, 250));

            var commandBarMenuLinkTextHoverBrushKey = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.CommandBarMenuLinkTextHoverBrushKey);
            CommandBarMenuLinkTextHoverBrushKey = commandBarMenuLinkTextHoverBrushKey is Brush
                ? (Brush)commandBarMenuLinkTextHoverBrushKey : new SolidColorBrush(Color.FromArgb(255, 85, 170, 255));

            var controlLinkTextBrushKey = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.ControlLinkTextBrushKey);
            ControlLinkTextBrushKey = controlLinkTextBrushKey is Brush
                ? (Brush)controlLinkTextBrushKey : new SolidColorBrush(Color.FromArgb(255, 16, 120, 208));

            // not an environment color (don't know why!)
            var windowBrushKey = Application.Current.TryFindResource(Microsoft.VisualStudio.Shell.VsBrushes.WindowKey);
            // The window and toolbox highlight brushes come from VsBrushes keys rather than
            // EnvironmentColors keys; the fallback rule is the same.
            WindowBrushKey = windowBrushKey is Brush
                ? (Brush)windowBrushKey : new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));

            // not an environment color (don't know why!)
            var toolboxIconHighlightColorKey = Application.Current.TryFindResource(Microsoft.VisualStudio.Shell.VsBrushes.ToolboxIconHighlightKey);
            ToolboxIconHighlightColorKey = toolboxIconHighlightColorKey is Brush
                ? (Brush)toolboxIconHighlightColorKey : new SolidColorBrush(Color.FromArgb(255, 200, 200, 200));

            var systemCaptionTextBrushKey = Application.Current.TryFindResource(Microsoft.VisualStudio.PlatformUI.EnvironmentColors.SystemCaptionTextBrushKey);
            SystemCaptionTextBrushKey = systemCaptionTextBrushKey is Brush
               ? (Brush)systemCaptionTextBrushKey : new SolidColorBrush(Color.FromArgb(255, 200, 200, 200));

            // Runs on every add, remove, replace, move or reset of the rows, so Status always
            // reflects the current count against the limit in force at that moment.
            Subdomains.CollectionChanged += (o, e) =>
            {
                // Example: with a limit of 3, adding the third row makes the count 3, and 3 <= 3
                // shows the warning; deleting one leaves 2 and clears Status to an empty string. A
                // limit of 0 or less shows the warning even for an empty collection.
                if (reservedSubdomainLimit <= Subdomains.Count)
                    Status = "You do not have any reservation slots left, please upgrade or delete existing subdomains.";
                else
                    Status = "";
            };
        }
    }
}
