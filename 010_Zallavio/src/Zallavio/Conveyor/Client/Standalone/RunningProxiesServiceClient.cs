/*
 * Keeps a duplex named-pipe WCF connection to a local service that supplies a list of reverse
 * proxy wrappers. Connect builds the channel factory with a callback object wrapping the caller's
 * delegate, calls ListenToCallBacks and starts a repeating ping timer. The ping handler and
 * GetReverseProxies then share the factory and the current channel. Either of them replaces the
 * channel with a fresh one from the same factory when a call fails with a communication or timeout
 * error. Connect must return true before the other members are used.
 */
using System;
using System.Collections.Generic;
using Zallavio.Conveyor.Client.Core.IPC;
using Zallavio.Conveyor.Client.WindowService.IPC;
using Zallavio.Conveyor.Client.Standalone.IPC;
using System.ServiceModel;
using Zallavio.Conveyor.Client.Core;
using System.Timers;

namespace Zallavio.Conveyor.Client.Standalone
{
    public class RunningProxiesServiceClient
    {
        /// <summary>
        /// Current channel, replaced whenever a call on it fails, from the timer thread or from
        /// GetReverseProxies.
        /// </summary>
        IRunningProxies reverseProxyService;
        Timer pingTimer;
        /// <summary>
        /// Multiplied by 1000 for System.Timers.Timer, so 10 becomes an interval of 10000 ms.
        /// </summary>
        int pingTimerIntervalSeconds = 10;
        /// <summary>
        /// Kept so a broken channel can be replaced without rebuilding the binding, the address or
        /// the callback context.
        /// </summary>
        DuplexChannelFactory<IRunningProxies> channelFactory;
        Logging logging;

        public RunningProxiesServiceClient(Logging logging)
        {
            this.logging = logging;        
        }
        /// <summary>
        /// Makes up to five attempts with no delay between them. Only EndpointNotFoundException
        /// leads to another try, and other exceptions reach the caller. Returns true on the first
        /// success and false after the fifth miss.
        /// </summary>
        internal bool Connect(Action<List<ReverseProxyServerWrapper>> runningProxies_ProxiesChanged)
        {
            int retries = 5;
            do
            {
                try
                {
                    var binding = new NetNamedPipeBinding
                    {
                        CloseTimeout = TimeSpan.FromSeconds(10),
                        OpenTimeout = TimeSpan.FromSeconds(10),
                        ReceiveTimeout = TimeSpan.FromSeconds(10),
                        SendTimeout = TimeSpan.FromSeconds(10),
                    };
                    var address = new EndpointAddress("net.pipe://localhost/ConveyorClientServiceIPC/ConveyorIPCService");
                    // The callback instance wraps the delegate passed in, so callbacks arriving on
                    // this channel are handled by it.
                    var context = new InstanceContext(new RunningProxiesCallback(runningProxies_ProxiesChanged));
                    channelFactory = new DuplexChannelFactory<IRunningProxies>(context, binding, address);
                    reverseProxyService = channelFactory.CreateChannel();
                    channelFactory.Closing += new EventHandler((o, e) =>
                    {
                    });
                    channelFactory.Faulted += new EventHandler((o, e) =>
                    {
                    });
                    // This is the first call on the new channel and opens it, so a missing
                    // endpoint shows up here as EndpointNotFoundException.
                    reverseProxyService.ListenToCallBacks();
                    retries = 0;

                    // AutoReset is left at its default of true, so the handler runs every ten
                    // seconds on a thread-pool thread.
                    pingTimer = new Timer(pingTimerIntervalSeconds * 1000);
                    pingTimer.Elapsed += PingTimer_Elapsed;
                    pingTimer.Enabled = true;

                    logging.WriteOutputLog("Standalone: Connected to Service IPC successfully");
                    return true;
                }
                catch (EndpointNotFoundException)
                {
                    retries--;
                }
            } while (retries > 0);
            logging.WriteOutputLog("Standalone: Could NOT connect to Service IPC.");
            return false;
        }

        /// <summary>
        /// Pings the service to detect a dead channel. A null channel or any of the four caught
        /// failure types triggers a replacement, and other exceptions are not caught here.
        /// </summary>
        private void PingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            bool recreateChannel = false;
            // The faulted and aborted exceptions derive from CommunicationException, so they must
            // be caught before it. TimeoutException is a separate type.
            try
            {
                if (reverseProxyService != null)
                {
                    reverseProxyService.Ping();
                }
                else recreateChannel = true;
            }
            catch(CommunicationObjectFaultedException exception)
            {
                logging.WriteOutputLog("Standalone: RunningProxiesServiceClient broken channel: " + exception.ToString());
                recreateChannel = true;
            }
            catch (CommunicationObjectAbortedException exception)
            {
                logging.WriteOutputLog("Standalone: RunningProxiesServiceClient broken channel: " + exception.ToString());
                recreateChannel = true;
            }
            catch (CommunicationException exception)
            {
                logging.WriteOutputLog("Standalone: RunningProxiesServiceClient broken channel: " + exception.ToString());
                recreateChannel = true;
            }
            catch (TimeoutException exception)
            {
                logging.WriteOutputLog("Standalone: RunningProxiesServiceClient broken channel: " + exception.ToString());
                recreateChannel = true;
            }
            if (recreateChannel)
            {
                logging.WriteOutputLog("Standalone: RunningProxiesServiceClient recreate channel");
                // The replacement comes from the factory built in Connect, so it keeps the same
                // callback context, and ListenToCallBacks is repeated as in Connect.
                reverseProxyService = channelFactory.CreateChannel();
                reverseProxyService.ListenToCallBacks();
            }
        }

        /// <summary>
        /// Needs a successful Connect first. On a timeout or communication failure it swaps in a
        /// new channel and calls itself again, repeating until a call returns or an uncaught
        /// exception escapes.
        /// </summary>
        internal List<ReverseProxyServerWrapper> GetReverseProxies()
        {
            try
            {
                return reverseProxyService.GetReverseProxies();
            }
            catch (TimeoutException exception)
            {
                logging.WriteOutputLog("RunningProxiesServiceClient GetReverseProxies timeout " + exception.ToString());
                reverseProxyService = channelFactory.CreateChannel();
                reverseProxyService.ListenToCallBacks();
                return GetReverseProxies();
            }
            catch (CommunicationObjectFaultedException exception)
            {
                logging.WriteOutputLog("RunningProxiesServiceClient GetReverseProxies timeout " + exception.ToString());
                reverseProxyService = channelFactory.CreateChannel();
                reverseProxyService.ListenToCallBacks();
                return GetReverseProxies();
            }
            catch (CommunicationObjectAbortedException exception)
            {
                logging.WriteOutputLog("RunningProxiesServiceClient GetReverseProxies timeout " + exception.ToString());
                reverseProxyService = channelFactory.CreateChannel();
                reverseProxyService.ListenToCallBacks();
                return GetReverseProxies();
            }
            catch (CommunicationException exception)
            {
                logging.WriteOutputLog("RunningProxiesServiceClient GetReverseProxies timeout " + exception.ToString());
                reverseProxyService = channelFactory.CreateChannel();
                reverseProxyService.ListenToCallBacks();
                return GetReverseProxies();
            }
        }
    }
}
