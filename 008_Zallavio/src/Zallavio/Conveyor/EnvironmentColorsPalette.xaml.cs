/*
 * Builds a window with one labeled color swatch for each brush key found by reflection on the
 * Visual Studio environment colors, four per row. After loading, the grid is saved as a PNG in the
 * temp folder.
 */
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;

namespace Zallavio.Conveyor
{
    /// <summary>
    /// Interaction logic for EnvironmentColorsPalette.xaml
    /// </summary>
    public partial class EnvironmentColorsPalette : Window
    {
        public EnvironmentColorsPalette()
        {
            // Only public properties whose names contain "BrushKey" become swatches below.
            var toxic = System.Type.GetType("Microsoft.VisualStudio.PlatformUI.EnvironmentColors, Microsoft.VisualStudio.Shell.11.0").GetProperties();
            InitializeComponent();
            int counter = 0;
            for (int i = 0; i < toxic.Length; i++)
            {
                try
                {
                    if (toxic[i].Name.Contains("BrushKey"))
                    {
                        var newSwatch = new SwatchItem { Width = 90, Height = 75 };
                        // Static properties are read with a null target, and the color's alpha is
                        // dropped when the brush is built.
                        var color = VSColorTheme.GetThemedColor((ThemeResourceKey)toxic[i].GetValue(null));
                        newSwatch.rect1.Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(color.R, color.G, color.B));
                        newSwatch.label.Text = toxic[i].Name;
                        // counter advances only for matched keys, so the sixth swatch (counter 5)
                        // goes to column 1, row 1.
                        newSwatch.SetValue(Grid.ColumnProperty, counter % 4);
                        newSwatch.SetValue(Grid.RowProperty, (int)Math.Floor((counter++) / 4d));
                        Grid1.Children.Add(newSwatch);
                    }
                }
                catch (Exception)
                {
                    // Any exception ends the whole loop, so no later keys are shown.
                    break;
                }
            }
            Loaded += (o, e) =>
            {
                TakeSnipping(Grid1);
            };
        }
        
        private void TakeSnipping(Visual yourMapControl)
        {
            // The fixed 490 by 16991 pixel canvas at 120 DPI clips anything beyond it.
            RenderTargetBitmap bmp = new RenderTargetBitmap(490,16991, 120, 120, PixelFormats.Pbgra32);
            bmp.Render(yourMapControl);
            var crop = new PngBitmapEncoder();
            crop.Frames.Add(BitmapFrame.Create(bmp));
            // A GUID in N format gives each snapshot a new file name.
            using (Stream stm = File.Create(Path.Combine(Path.GetTempPath(), "img_" + Guid.NewGuid().ToString("N") + ".png")))
            {
                crop.Save(stm);
            }
        }
    }
}
