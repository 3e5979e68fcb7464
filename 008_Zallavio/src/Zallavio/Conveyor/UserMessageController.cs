using IxviRel.RemoteDev;
using Microsoft.VisualStudio.Threading;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Zallavio.Conveyor
{
    /// <summary>
    /// Fetches user messages and the store version on a timer and shows them in the status window.
    /// </summary>
    internal class UserMessageController
    {
        JoinableTaskFactory joinableTaskFactory;
        UserSettings2 userSettings;
        Zallavio.Conveyor.ViewModels.StatusWindowViewModel statusWindowViewModel;
        StatusWindowControl statusWindowControl;
        WebAPIClient externalService;
        System.Threading.Timer timer;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="userSettings">Object that can retrieve and save user settings.</param>
        /// <param name="externalService">Object that handles calls to API.</param>
        /// <param name="statusWindowViewModel">Object that stores data for the status window.</param>
        /// <param name="statusWindowControl">Object that displays the status window UI.</param>
        public UserMessageController(JoinableTaskFactory joinableTaskFactory, UserSettings2 userSettings, WebAPIClient externalService, Conveyor.ViewModels.StatusWindowViewModel statusWindowViewModel, StatusWindowControl statusWindowControl){            
            this.joinableTaskFactory = joinableTaskFactory;
            this.userSettings = userSettings;
            this.externalService = externalService;
            this.statusWindowViewModel = statusWindowViewModel;  
            this.statusWindowControl = statusWindowControl;            
        }

        public void Start()
        {
            // Held in a field so the timer stays referenced and keeps firing.
            timer = new System.Threading.Timer((e) =>
            {
                // The callback starts the fetch on the thread pool and returns without waiting for
                // it.
                _ = Task.Run(GetUserMessagesAsync);
            });
            // The first fetch runs two seconds after Start, then every twenty minutes.
            timer.Change(TimeSpan.FromSeconds(2), TimeSpan.FromMinutes(20));
        }

        private async Task GetUserMessagesAsync()
        {
            var messages = await externalService.GetUserMessages(userSettings.UserId, userSettings.AnonymousId);
            if (userSettings.IsPro)
            {
                // Pro users get no adverts; ToList gives a list the update notice can be added to.
                messages = messages.Where(m => m.type != UserMessageType.AdvertsToFree).ToList();
            }
            var marketplaceVersion = await externalService.GetPublishedExtensionVersionAsync();
            // The view model and control are UI objects, so they are updated on the main
            // thread, with or without a store version.
            await joinableTaskFactory.SwitchToMainThreadAsync();
            // With no store version, the update flag and version text keep their previous values.
            if(marketplaceVersion != null)
            {
                var thisVersion = Assembly.GetExecutingAssembly().GetName().Version;
                statusWindowViewModel.IsNeedUpdate = marketplaceVersion > thisVersion;
                statusWindowViewModel.MarketplaceVersion = marketplaceVersion.ToString();
                if (statusWindowViewModel.IsNeedUpdate) {
                    messages.Add(new UserMessage("<Update Available!><https://marketplace.example/items?itemName=example-publisher.ExampleExtension>", UserMessageType.Update));
                }                    
            }
            
            statusWindowControl.SetUserMessages(messages, statusWindowControl.Foreground);
        }
    }
}
