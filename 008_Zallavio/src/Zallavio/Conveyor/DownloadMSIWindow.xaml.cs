/*
 * A dialog that opens an installer download link and then waits on a background task until a
 * target file exists, closing itself with a true dialog result once it does. The file path can be
 * set directly through WaitFor or fetched lazily from WaitForProvider, which is asked again on
 * each pass while WaitFor is still null. While it waits, a label cycles through a dotted waiting
 * message, with each update marshalled to the UI thread through the Dispatcher.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Diagnostics.CodeAnalysis;

namespace Zallavio.Conveyor
{
    /// <summary>
    /// Interaction logic for DownloadMSIWindow.xaml
    /// </summary>
    public partial class DownloadMSIWindow : Window
    {

        /// <summary>
        /// Backing dependency property for TitleMessage, so the XAML can bind to the heading text
        /// and a caller can set it in an object initializer after the constructor's default.
        /// </summary>
        public static readonly DependencyProperty TitleMessageProperty = DependencyProperty.Register("TitleMessage", typeof(String), typeof(DownloadMSIWindow));


        public String TitleMessage
        {
            get { return (String)GetValue(TitleMessageProperty); }
            set { SetValue(TitleMessageProperty, value); }
        }

        public DownloadMSIWindow()
        {
            InitializeComponent();
            waitingLabel.Content = "";
            TitleMessage = "Conveyor needs to download an additional client installer (due to your system configuration).";
        }

        public String WaitFor { get; internal set; }
        
        public Func<String> WaitForProvider { get; internal set; }

        public String DownloadURL { get; internal set; }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(DownloadURL);

            // The polling runs off the UI thread so the dialog stays responsive. Label updates go
            // through BeginInvoke because the background task cannot touch controls directly.
            Task.Run(() =>
            {
                while (WaitFor == null || !File.Exists(WaitFor))
                {
                    Dispatcher.BeginInvoke((Action)(() => { waitingLabel.Content = "Waiting for installer to finish..."; }));
                    Thread.Sleep(200);                  

                    Dispatcher.BeginInvoke((Action)(() => { waitingLabel.Content = "Waiting for installer to finish.."; }));
                    Thread.Sleep(200);

                    Dispatcher.BeginInvoke((Action)(() => { waitingLabel.Content = "Waiting for installer to finish."; }));
                    Thread.Sleep(200);

                    Dispatcher.BeginInvoke((Action)(() => { waitingLabel.Content = "Waiting for installer to finish"; }));
                    // One pass of the animation takes about 200 + 200 + 200 + 400 = 1000 ms, so
                    // the file check and the provider call happen roughly once a second.
                    Thread.Sleep(400);                   

                    if(WaitFor == null && WaitForProvider != null)
                    {
                        // The provider may return null, for example while the product is not yet
                        // installed. In that case WaitFor stays null and the provider is asked
                        // again on the next pass.
                        WaitFor = WaitForProvider();
                        
                    }
                }
            }).ContinueWith(task => 
            {
                // The continuation is scheduled on the captured UI synchronization context,
                // because setting DialogResult and calling Close must happen on the window's
                // thread.
                DialogResult = true;
                Close();
            }, TaskScheduler.FromCurrentSynchronizationContext());          
        }
    }
}
