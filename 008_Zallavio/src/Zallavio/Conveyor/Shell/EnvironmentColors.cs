/*
 * Re-exposes a chosen set of Visual Studio theme resource keys as static properties of a local
 * class. Each getter returns the matching key from
 * Microsoft.VisualStudio.PlatformUI.EnvironmentColors on every read and stores nothing. Because
 * this class has the same simple name as the library type, an unqualified EnvironmentColors inside
 * this namespace resolves to this class.
 */
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Zallavio.Conveyor.Shell
{
    /// <summary>
    /// ResponseUserControl writes the fully qualified library name for its keys, so its lookups do
    /// not pass through this class.
    /// </summary>
    public class EnvironmentColors
    {
        /// <summary>
        /// The key is fetched from the library on each access, so callers always receive whatever
        /// object the library currently returns.
        /// </summary>
        public static ThemeResourceKey AccentBorderBrushKey
        {
            get
            {
                return Microsoft.VisualStudio.PlatformUI.EnvironmentColors.AccentBorderBrushKey;
            }
        }

        public static ThemeResourceKey EnvironmentBackgroundBrushKey
        {
            get
            {
                return Microsoft.VisualStudio.PlatformUI.EnvironmentColors.EnvironmentBackgroundBrushKey;
            }
        }

        public static ThemeResourceKey GridHeadingTextBrushKey
        {
            get
            {
                return Microsoft.VisualStudio.PlatformUI.EnvironmentColors.GridHeadingTextBrushKey;
            }
        }

        public static ThemeResourceKey CommandBarMenuWatermarkLinkTextBrushKey
        {
            get
            {
                return Microsoft.VisualStudio.PlatformUI.EnvironmentColors.CommandBarMenuWatermarkLinkTextBrushKey;
            }
        }

        /// <summary>
        /// The only key here that refers to button text.
        /// </summary>
        public static ThemeResourceKey SystemButtonTextBrushKey
        {
            get
            {
                return Microsoft.VisualStudio.PlatformUI.EnvironmentColors.SystemButtonTextBrushKey;
            }
        }

        public static ThemeResourceKey ToolWindowBackgroundBrushKey
        {
            get
            {
                return Microsoft.VisualStudio.PlatformUI.EnvironmentColors.ToolWindowBackgroundBrushKey;
            }
        }

        public static ThemeResourceKey ToolWindowTextBrushKey
        {
            get
            {
                return Microsoft.VisualStudio.PlatformUI.EnvironmentColors.ToolWindowTextBrushKey;
            }
        }

        public static ThemeResourceKey BrandedUIBackgroundBrushKey
        {
            get
            {
                return Microsoft.VisualStudio.PlatformUI.EnvironmentColors.BrandedUIBackgroundBrushKey;
            }
        }


        /// <summary>
        /// The last forwarded key. To add another, copy this getter pattern and point it at the
        /// library key of the same name.
        /// </summary>
        public static ThemeResourceKey CommandBarMenuItemMouseOverBrushKey
        {
            get
            {
                return Microsoft.VisualStudio.PlatformUI.EnvironmentColors.CommandBarMenuItemMouseOverBrushKey;
            }
        }

    }
}
