/*
 * Connects a grid of reserved subdomains to the remote web API and to locally saved user settings.
 * The control's view model raises apply and delete requests, and this controller validates them,
 * calls the server on a thread-pool task, then updates the grid, the settings cache map and any
 * matching proxy servers. UpdateRegisteredSubdomains pulls the server's list into settings, and
 * ChangeSubdomain rebuilds the grid from that cached map and puts the row matching a URL into edit
 * mode. UI work goes back to the main thread through the JoinableTaskFactory when one is supplied,
 * otherwise through the grid's Dispatcher.
 */
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using Zallavio.Conveyor.ReverseProxyService;
using Zallavio.Conveyor.ViewModels;
using Zallavio.ConveyorControls;
using Microsoft.VisualStudio.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Zallavio.Conveyor.Client.Core
{
    public class SubdomainsController
    {
        
        private bool haveAttachedHandlers=false;
        /// <summary>
        /// Set by ShowSubdomains to the window hosting the control, and used as the owner of
        /// message boxes.
        /// </summary>
        private Window parentWindow;
        private WebAPIClient externalService;
        private SubdomainsUserControl subdomainsUserControl;
        private UserSettings2 userSettings;

        
        public event EventHandler<SubdomainViewModel> SubdomainUpdated;

        /// <summary>
        /// Taken from the control at construction, so the grid and this controller share one
        /// Subdomains collection.
        /// </summary>
        Conveyor_Extension_Shared.ViewModels.SubdomainsViewModel viewModel;
        /// <summary>
        /// May be null, in which case UI updates go through the grid's Dispatcher or run on the
        /// current thread instead.
        /// </summary>
        private JoinableTaskFactory joinableTaskFactory;
        private ProxyServers proxyServers;

        /// <summary>
        /// Reads subdomainsUserControl.ViewModel immediately, so the control's view model must
        /// already exist; the event subscriptions made here last for the controller's lifetime.
        /// </summary>
        public SubdomainsController(WebAPIClient externalService, SubdomainsUserControl subdomainsUserControl, 
            UserSettings2 userSettings, JoinableTaskFactory joinableTaskFactory, ProxyServers proxyServers)
        {
            this.externalService = externalService;
            this.subdomainsUserControl = subdomainsUserControl;
            this.userSettings = userSettings;
            this.viewModel = subdomainsUserControl.ViewModel;
            this.joinableTaskFactory = joinableTaskFactory;
            this.proxyServers = proxyServers;

            viewModel.DeleteRequested += ViewModel_DeleteRequested;
            viewModel.ApplyRequested += ViewModel_ApplyRequested;
        }

        /// <summary>
        /// Handles a request to save an edited subdomain: validate locally, check availability,
        /// change it on the server, then update the row, proxy servers and settings.
        /// </summary>
        private void ViewModel_ApplyRequested(object sender, SubdomainViewModel subdomainViewModel)
        {
            // Commits any pending cell edit so the bound view model holds the typed value before
            // it is validated.
            subdomainsUserControl.subdomainsDG.CommitEdit();
            // Rows are matched by project GUID, since the subdomain text itself is what changed.
            var sub = viewModel.Subdomains.SingleOrDefault(s => s.ProjectGUID == subdomainViewModel.ProjectGUID);
            if (sub != null)
            {
                // The name must form a valid absolute https URI as a host label; underscores are
                // rejected separately. For example "my app" fails the URI parse and "my_app" fails
                // the underscore test, while "my-app" passes both.
                if (!Uri.TryCreate("https://" + subdomainViewModel.Subdomain + ".conveyor.cloud", UriKind.Absolute, out _) || subdomainViewModel.Subdomain.Contains("_"))
                {
                    if (parentWindow != null)
                        parentWindow = Window.GetWindow(subdomainsUserControl);
                    ConveyorController.MessageBoxShow(parentWindow, "Sorry, that subdomain is invalid (only " +
                        "letters, numbers and hyphen (-) are allowed).", "Conveyor", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // Server calls run on a thread-pool thread so the UI is not blocked while waiting.
                Task.Run(async () =>
                {
                    bool isFree = await externalService.IsSubdomainFree(subdomainViewModel);
                    if (joinableTaskFactory != null)
                    {
                        // Later steps touch the grid row and show dialogs, so they resume on the
                        // main thread when a factory is available.
                        await joinableTaskFactory.SwitchToMainThreadAsync();
                    }
                    if (isFree)
                    {
                        if (await externalService.ModifySubdomain(subdomainViewModel))
                        {
                            sub.Subdomain = subdomainViewModel.Subdomain;

                            //cache the change so projects can use it next time
                            var generalUSProp = userSettings.SubdomainCacheMap.SingleOrDefault(s => s.Key.GetProjectGUID() == subdomainViewModel.ProjectGUID);
                            // A default KeyValuePair means no cached entry exists for this
                            // project; then the row is updated but proxies, settings and the event
                            // are left alone.
                            if (!generalUSProp.Equals(default(KeyValuePair<ConveyorGUID, string>)))
                            {
                                // Proxy servers keyed by the cached GUID get the new subdomain
                                // added as an external URL before the cache map is rewritten.
                                UpdateProxyServer(generalUSProp.Key, sub.Subdomain);
                                userSettings.SubdomainCacheMap[generalUSProp.Key] = sub.Subdomain;
                                UserSettings2.Save(userSettings);


                                // Raised only after the cache has been saved, so handlers see the
                                // updated settings.
                                SubdomainUpdated?.Invoke(this, sub.SubdomainViewModel);
                            }
                        }
                        else
                        {
                            if (parentWindow != null)
                                parentWindow = Window.GetWindow(subdomainsUserControl);
                            ConveyorController.MessageBoxShow(parentWindow, "Sorry, something went wrong, couldn't change the subdomain, please try again.", "Conveyor", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                    else{
                        
                        if (parentWindow != null)
                            parentWindow = Window.GetWindow(subdomainsUserControl);
                        ConveyorController.MessageBoxShow(parentWindow, "Sorry, that subdomain is taken.", "Conveyor", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                });
            }
        }

        /// <summary>
        /// Adds the subdomain as an external URL to each proxy server whose ConveyorGUID equals the
        /// key; if none match, nothing happens.
        /// </summary>
        private void UpdateProxyServer(Client.Core.ReverseProxyService.ConveyorGUID key, string subdomain)
        {
            foreach(var ps in proxyServers.Where(s => s.ConveyorGUID.Equals(key)))
            {
                ps.AddExternalUrl(subdomain);
            }
        }

        /// <summary>
        /// Handles a request to unregister a subdomain: confirm with the user, delete on the
        /// server, then drop the row and its cache entry.
        /// </summary>
        private void ViewModel_DeleteRequested(object sender, SubdomainViewModel subdomainViewModel)
        {
            // Rows are matched here by subdomain text, unlike apply, which matches by project
            // GUID; no match or a "No" answer ends the handler without a server call.
            var sub = viewModel.Subdomains.SingleOrDefault(s => s.Subdomain == subdomainViewModel.Subdomain);
            if (sub!=null&&ConveyorController.MessageBoxShow(parentWindow,
                "Really unregister " + subdomainViewModel.Subdomain + "?", "Conveyor",
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                Task.Run(async () =>
                {
                    if (await externalService.DeleteRegisteredSubdomain(sub.SubdomainViewModel))
                    {
                        if (joinableTaskFactory != null)
                        {
                            await joinableTaskFactory.SwitchToMainThreadAsync();
                            // The collection is bound to the grid, so removal happens on the UI
                            // thread, either through the factory or through the grid's Dispatcher
                            // below.
                            viewModel.Subdomains.Remove(sub);
                        }
                        else
                        {
                            subdomainsUserControl.subdomainsDG.Dispatcher.Invoke(delegate
                            {
                                viewModel.Subdomains.Remove(sub);
                            });
                        }
                        // The cache entry is located by the project GUID of the view model passed
                        // to this handler.
                        var generalUSProp=userSettings.SubdomainCacheMap.SingleOrDefault(s => s.Key.GetProjectGUID() == subdomainViewModel.ProjectGUID);
                        if (!generalUSProp.Equals(default(KeyValuePair<ConveyorGUID, string>)))
                        {
                            userSettings.SubdomainCacheMap.Remove(generalUSProp.Key);
                        }

                        SubdomainUpdated?.Invoke(this, sub.SubdomainViewModel);
                    }
                    else
                    {
                        // On a failed delete the error dialog is shown through the Dispatcher
                        // because this code is still on the thread-pool thread.
                        subdomainsUserControl.subdomainsDG.Dispatcher.Invoke(delegate
                        {
                            if (parentWindow != null)
                                parentWindow = Window.GetWindow(subdomainsUserControl);
                            ConveyorController.MessageBoxShow(parentWindow, "Sorry, couldn't delete it on the server, please try again.", "Conveyor", MessageBoxButton.OK, MessageBoxImage.Error);
                        });
                    }
                });
        }

        /// <summary>
        /// Async - checks server for any subdomains we haven't noticed and caches them in local user settings
        /// </summary>
        public void UpdateRegisteredSubdomains()
        {
            // Runs in the background and returns at once; callers cannot await completion.
            Task.Run(async () =>
            {
                var subdomains = await externalService.GetRegisteredSubdomains();

                //check if any in local user settings aren't online
                {
                    // Selects keys whose cached subdomain value appears nowhere in the server
                    // list. For example, cache {A: "foo", B: "bar"} with server list ["foo"]
                    // selects B.
                    var subDomainsToDelete = userSettings.SubdomainCacheMap.Where(sub =>
                    //any in local user setting
                    {
                        int count = subdomains.Count(
                            s2 => s2.Subdomain == sub.Value);

                        return count == 0;
                    }).Select(s => s.Key).ToList();


                    //remove any from  local user settings that aren't online
                    for (int i = 0; i < subDomainsToDelete.Count; i++)
                    {
                        userSettings.SubdomainCacheMap.Remove(subDomainsToDelete[i]);
                    }
                }

                //set any that are in local user settings that have changed
                //add any that are in online
                foreach (var subdomain in subdomains)
                {
                    // SingleOrDefault expects at most one cached key per project GUID; a found key
                    // gets the server's subdomain, otherwise a new key with a null second argument
                    // is added.
                    var generalUSProp = userSettings.SubdomainCacheMap.Keys.SingleOrDefault(s => s.GetProjectGUID() == subdomain.ProjectGUID);
                    if (generalUSProp != null)
                    {
                        userSettings.SubdomainCacheMap[generalUSProp] = subdomain.Subdomain;
                    }
                    else
                    {
                        userSettings.SubdomainCacheMap.Add(new ConveyorGUID(subdomain.ProjectGUID, null), subdomain.Subdomain);
                    }

                    //same thing with project guid name map:

                    generalUSProp = userSettings.ProjectGUIDNameMap.Keys.FirstOrDefault(s => s.GetProjectGUID() == subdomain.ProjectGUID);
                    if (generalUSProp != null)
                    {
                        // A null name from the server does not overwrite a name already known
                        // locally, but a new key is still added even if the name is null.
                        if (subdomain.ProjectName != null)
                        {
                            userSettings.ProjectGUIDNameMap[generalUSProp] = subdomain.ProjectName;
                        }
                    }
                    else
                    {
                        userSettings.ProjectGUIDNameMap.Add(new ConveyorGUID(subdomain.ProjectGUID, null), subdomain.ProjectName);
                    }
                }

                // Settings are saved once after both maps have been reconciled.
                UserSettings2.Save(userSettings);
            });
        }

        /// <summary>
        /// Refills the grid from the given subdomains, then selects and begins editing the row
        /// whose subdomain appears in selectedURL's host.
        /// </summary>
        private void ShowSubdomains(IEnumerable<SubdomainViewModel> subdomains, string selectedURL)
        {
            parentWindow = Window.GetWindow(subdomainsUserControl);
            
            // A null sequence leaves the grid empty after this clear.
            viewModel.Subdomains.Clear();
            if (subdomains!=null)
            foreach (var subdomain in subdomains)
                    viewModel.Subdomains.Add(new SubdomainGridViewModel(subdomain));

            if (!haveAttachedHandlers)
            {
                haveAttachedHandlers = true;
            }
            // selectedURL must be an absolute URI, otherwise the Uri constructor throws after the
            // grid has been refilled.
            var u = new Uri(selectedURL);
            for (int i = 0; i < viewModel.Subdomains.Count; i++)
            {
                // Matches on the label followed by a dot, so host "foo.conveyor.cloud" selects the
                // row with subdomain "foo".
                if (u.Host.Contains(viewModel.Subdomains[i].Subdomain + "."))
                {
                    // Column index 1 is the cell put into edit mode, which is the second grid
                    // column.
                    subdomainsUserControl.subdomainsDG.CurrentCell = new DataGridCellInfo(subdomainsUserControl.subdomainsDG.Items[i], subdomainsUserControl.subdomainsDG.Columns[1]);
                    // Editing starts after a 500 ms delay, giving the grid time to build the row
                    // before BeginEdit is called.
                    Task.Delay(500).ContinueWith(async t => 
                    {
                        if (joinableTaskFactory != null)
                        {
                            await joinableTaskFactory.SwitchToMainThreadAsync();
                            subdomainsUserControl.subdomainsDG.BeginEdit();
                        }
                        else
                        {
                            subdomainsUserControl.subdomainsDG.Dispatcher.Invoke(delegate
                            {
                                subdomainsUserControl.subdomainsDG.ScrollIntoView(subdomainsUserControl.subdomainsDG.CurrentCell);
                                subdomainsUserControl.subdomainsDG.BeginEdit();
                            });
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Builds view models from the cached subdomain map and shows them with the row for url
        /// selected for editing.
        /// </summary>
        public void ChangeSubdomain(string url)
        {
            // A null cache map gives null here, which ShowSubdomains treats as an empty list.
            var subs = userSettings.SubdomainCacheMap?.Select(v => new SubdomainViewModel()
            {
                ProjectGUID = v.Key.GetProjectGUID(),
                Subdomain = v.Value,
                ProjectName = userSettings.ProjectGUIDNameMap.ContainsKey(v.Key) ? userSettings.ProjectGUIDNameMap[v.Key] : ""
            });
            ShowSubdomains(subs, url);
        }

        /// <summary>
        /// Passes the limit to the view model; this controller does not enforce it.
        /// </summary>
        public void SetSubdomainLimit(int reservedSubdomainLimit)
        {
            viewModel.ReservedSubdomainLimit = reservedSubdomainLimit;
        }
    }

    /// <summary>
    /// Grid row wrapper: a DependencyObject so IsEdited can be a bindable dependency property,
    /// while the other properties read and write straight through to the wrapped
    /// SubdomainViewModel, so grid edits change that object directly.
    /// </summary>
    public class SubdomainGridViewModel : DependencyObject
    {
        public static readonly DependencyProperty IsEditedProperty = DependencyProperty.Register("IsEdited", typeof(bool), typeof(SubdomainGridViewModel));


        private SubdomainViewModel _subdomainViewModel;
        public SubdomainViewModel SubdomainViewModel { get => _subdomainViewModel; }

        public SubdomainGridViewModel(SubdomainViewModel subdomainViewModel)
        {
            _subdomainViewModel = subdomainViewModel;
        }

        public bool IsEdited
        {
            get => (bool)GetValue(IsEditedProperty);
            set => SetValue(IsEditedProperty, value);
        }
        public string Subdomain
        {
            get => SubdomainViewModel.Subdomain;
            set => SubdomainViewModel.Subdomain = value;
        }

        public string ProjectGUID
        {
            get => SubdomainViewModel.ProjectGUID;
            set => SubdomainViewModel.ProjectGUID = value;

        }


        public string ProjectName
        {
            get => SubdomainViewModel.ProjectName;
            set => SubdomainViewModel.ProjectName = value;
        }

    }
}
