/*
 * Chooses which local machine address a remote URL should use and keeps that choice in the shared
 * user settings. SelectedIP checks the stored address against the addresses currently found on the
 * machine. If the stored address is empty or no longer present, SelectedIP replaces it with the
 * first address found, saves it and raises PropertyChanged. AvailableIPAddresses is filled lazily
 * by the same lookup, which lists non-loopback IPv4 addresses and falls back to DNS resolution of
 * the host name.
 */
using Zallavio.Conveyor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using static System.Collections.Specialized.BitVector32;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ComponentModel;

namespace Zallavio.Conveyor.Client.Core.ReverseProxyService
{
    public class RemoteIPResolver : INotifyPropertyChanged
    {
        private UserSettings2 userSettings;
        private ObservableCollection<string> availableIPAddresses;
        /// <summary>
        /// Set to false by every FindMachineIP call, including search-mode ones, after which
        /// reading AvailableIPAddresses no longer triggers a lookup.
        /// </summary>
        private bool needFindAvailableIPAddresses = true;

        public RemoteIPResolver(UserSettings2 userSettings)
        {
            this.userSettings = userSettings;

            // Forwards changes to the stored address made elsewhere, so anything bound to
            // SelectedIP refreshes.
            userSettings.PropertyChanged += (o, e) =>
            {
                if(e.PropertyName == nameof(userSettings.SelectedRemoteURLIPAddress))
                {
                    NotifyPropertyChanged(nameof(SelectedIP));
                }
            };
        }
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public string SelectedIP
        {
            get
            {
                if (userSettings.SelectedRemoteURLIPAddress == null || userSettings.SelectedRemoteURLIPAddress.Length == 0)
                {
                    SelectedIP = FindMachineIP();
                }
                else
                {
                    //try searching to see if current ip valid
                    FindMachineIP(userSettings.SelectedRemoteURLIPAddress, out bool foundSearchIP, true);
                    if(!foundSearchIP)
                    {
                        SelectedIP = FindMachineIP();  // ip must have changed.  Fix & save it
                    }
                }
                return userSettings.SelectedRemoteURLIPAddress;
            }
            set
            {
                // Skips the write and the notification when the value is unchanged.
                if (value != userSettings.SelectedRemoteURLIPAddress)
                {
                    userSettings.SelectedRemoteURLIPAddress = value;
                    NotifyPropertyChanged(nameof(SelectedIP));
                }
            }
        }

        public ObservableCollection<string> AvailableIPAddresses
        {
            get 
            {
                if(availableIPAddresses == null)
                {
                    availableIPAddresses = new ObservableCollection<string>();
                }
                // Only the first read runs a lookup, which clears and refills this same
                // collection.
                if(needFindAvailableIPAddresses)
                {
                    // don't need output parameter, so used this method as its closest for finding all ip address
                    FindMachineIP();
                }
                return availableIPAddresses;
            }
        }

        /// <summary>
        /// Collects every non-loopback IPv4 unicast address on all interfaces. Except on macOS,
        /// addresses from interfaces with a DHCP server go to the front so they are picked first.
        /// Because each one is inserted at index 0, DHCP addresses A then B end up as [B, A, ...].
        /// </summary>
        public static List<IPAddress> GetIPv4Addresses()
        {
            List<IPAddress> list = new List<IPAddress>();
            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                IPInterfaceProperties iPProperties = networkInterface.GetIPProperties();
                foreach (IPAddressInformation unicastAddress in iPProperties.UnicastAddresses)
                {
                    if (unicastAddress.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(unicastAddress.Address))
                    {
                        if (!System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(OSPlatform.OSX) && iPProperties.DhcpServerAddresses.Count > 0)
                        {
                            list.Insert(0, unicastAddress.Address);
                        }
                        else
                        {
                            list.Add(unicastAddress.Address);
                        }                        
                    }
                }
            }
            return list;
        }

        private string FindMachineIP()
        {
            return FindMachineIP(null, out bool foundIP, false);
        }

        /// <summary>
        /// A SocketException from DNS resolution yields an empty array instead, while other
        /// exceptions still propagate.
        /// </summary>
        private static IPAddress[] GetHostAddressesOrEmpty(string hostName)
        {
            try
            {
                return Dns.GetHostAddresses(hostName);
            }
            catch (SocketException)
            {
                return new IPAddress[0];
            }
        }

        /// <summary>
        /// Get local ip addresses
        /// </summary>
        /// <param name="searchForIP"></param>
        /// <param name="foundSearchIP"></param>
        /// <param name="searchMode"></param>
        /// <returns></returns>
        private string FindMachineIP(string searchForIP, out bool foundSearchIP, bool searchMode)
        {
            // Must come before the AvailableIPAddresses read below, because that getter calls back
            // into this method while the flag is still true.
            needFindAvailableIPAddresses = false;
            var foundAnIP = false;
            foundSearchIP = false;
            string hostName = Dns.GetHostName();
            string resultIP = null;

            if(!searchMode) AvailableIPAddresses.Clear();

            // Proceeds when either DNS or the interface list yields something; the IPv4 list is
            // then fetched again.
            if (GetHostAddressesOrEmpty(hostName).Length > 0 || GetIPv4Addresses().Count > 0)
            {
                var ips = GetIPv4Addresses();

                foreach (var ipAddress in ips)
                {
                    var ipString = ipAddress.ToString();
                    if (!searchMode) AvailableIPAddresses.Add(ipString);
                    if(searchForIP != null && searchForIP == ipString)
                    {
                        foundSearchIP = true;
                    }
                }

                if (ips.Count() > 0)
                {
                    // resultIP is still null here, so the list's first address, a DHCP one when
                    // present, becomes the result.
                    if (resultIP == null) resultIP = ips.First().ToString();
                    foundAnIP = true;
                }

                // Reached only when the interface list was empty but DNS resolved the host. The
                // first non-loopback DNS address, possibly IPv6, becomes the result, and the
                // search is repeated against those addresses. These addresses are not added to
                // AvailableIPAddresses.
                if (!foundAnIP)
                {
                    var addresses = GetHostAddressesOrEmpty(hostName).Where((ip) => !IPAddress.IsLoopback(ip));
                    if (addresses.Count() > 0)
                    {
                        resultIP = addresses.First().ToString();

                        foundAnIP = true;

                        if (searchForIP != null)
                        {
                            foundSearchIP = addresses.Where(ip => ip.ToString() == searchForIP).Count() > 0;
                        }
                    }
                }
            }

            if (!foundAnIP)
            {
                hostName = "Could not determine your machine IP or name";
            }

            // With no address found, the message text replaces the host name, so callers,
            // including the SelectedIP getter, receive that message instead of an address.
            if (!foundAnIP && hostName != null && hostName.Length > 0) resultIP = hostName;
            return resultIP;
        }
    }
}
