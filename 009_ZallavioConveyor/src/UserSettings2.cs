using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using Zallavio.Conveyor.ReverseProxyService;

namespace Zallavio.Conveyor
{
    /// <summary>
    /// Key of the port map: one port per project and scheme.
    /// </summary>
    [DataContract]
    public class ProjectGUIDHTTPSKey2
    {
        [DataMember]
        public ConveyorGUID ConveyorGUID { get; set; }

        [DataMember]
        public bool Secure { get; set; }

        public override bool Equals(object obj)
        {
            return obj is ProjectGUIDHTTPSKey2 other && Equals(ConveyorGUID, other.ConveyorGUID) && Secure == other.Secure;
        }

        public override int GetHashCode()
        {
            // Consistent with Equals; e.g. a GUID hashing to 10 gives 20 for http and 21 for
            // https. Overflow wraps.
            return (ConveyorGUID?.GetHashCode() ?? 0) * 2 + (Secure ? 1 : 0);
        }
    }

    /// <summary>
    /// The settings kept in Conveyor\UserSettings.xml under the application-data folder. Several Visual Studio
    /// instances and the tray app share the file, so it is re-read before changes and watched for changes.
    /// </summary>
    [DataContract]
    public class UserSettings2 : UserSettings
    {
        /// <summary>
        /// Initializers run only for instances made by constructor; a file lacking this member
        /// loads it as false.
        /// </summary>
        [DataMember] private bool enabled = true;
        [DataMember] private string credentials;
        [DataMember] private string userId;
        [DataMember] private string proxyServerAddress;
        [DataMember] private int proxyServerPort;
        [DataMember] private string proxyServerUsername;
        [DataMember] private string proxyServerPassword;
        [DataMember] private string selectedRemoteURLIPAddress;
        [DataMember] private bool showAboutSplash = true;
        [DataMember] private bool haveShownFirewallHelper;
        /// <summary>
        /// Default comparer is ordinal and case-sensitive, hence the upper-cased path keys.
        /// </summary>
        [DataMember] private Dictionary<string, ConveyorGUID> projectPathMap = new Dictionary<string, ConveyorGUID>();
        /// <summary>
        /// Keys compare by project GUID ignoring case and path.
        /// </summary>
        [DataMember] private Dictionary<ConveyorGUID, string> projectGUIDNameMap = new Dictionary<ConveyorGUID, string>();
        [DataMember] private Dictionary<ProjectGUIDHTTPSKey2, int> projectPortMap = new Dictionary<ProjectGUIDHTTPSKey2, int>();
        [DataMember] private Dictionary<ConveyorGUID, string> subdomainCacheMap = new Dictionary<ConveyorGUID, string>();
        [DataMember] private List<IISWebSite> customReverseProxyServers = new List<IISWebSite>();

        /// <summary>
        /// Not persisted; Reset clears it by hand because PersistedFields does not include it.
        /// </summary>
        private WebProxy proxyServer;
        private Logging logging;
        private FileSystemWatcher watcher;

        /// <summary>False when the settings folder cannot be written.</summary>
        public bool hasNeededPermission = true;

        /// <summary>
        /// Gives Reset its defaults; logging stays null, which Load tolerates.
        /// </summary>
        public UserSettings2()
        {
        }

        public UserSettings2(Logging logging)
        {
            this.logging = logging;
        }

        public static string SettingsFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Helper.GetApplicationDataFolder()), "Conveyor"); }
        }

        public static string SettingsFile
        {
            get { return Path.Combine(SettingsFolder, "UserSettings.xml"); }
        }

        public bool Enabled { get => enabled; set => SetValue(ref enabled, value); }

        /// <summary>The tunnel sign-in, as kept by the login manager.</summary>
        public string Credentials { get => credentials; set => SetValue(ref credentials, value); }

        public string UserId { get => userId; set => SetValue(ref userId, value); }

        public string ProxyServerAddress { get => proxyServerAddress; set => SetValue(ref proxyServerAddress, value); }

        public int ProxyServerPort { get => proxyServerPort; set => SetValue(ref proxyServerPort, value); }

        public string ProxyServerUsername { get => proxyServerUsername; set => SetValue(ref proxyServerUsername, value); }

        public string ProxyServerPassword { get => proxyServerPassword; set => SetValue(ref proxyServerPassword, value); }

        /// <summary>The outgoing internet proxy chosen in the options.</summary>
        public WebProxy ProxyServer { get => proxyServer; set => SetValue(ref proxyServer, value); }

        public string SelectedRemoteURLIPAddress { get => selectedRemoteURLIPAddress; set => SetValue(ref selectedRemoteURLIPAddress, value); }

        public bool ShowAboutSplash { get => showAboutSplash; set => SetValue(ref showAboutSplash, value); }

        public bool HaveShownFirewallHelper { get => haveShownFirewallHelper; set => SetValue(ref haveShownFirewallHelper, value); }

        /// <summary>Project GUID by upper-cased project path.</summary>
        public Dictionary<string, ConveyorGUID> ProjectPathMap { get => projectPathMap; }

        public Dictionary<ConveyorGUID, string> ProjectGUIDNameMap { get => projectGUIDNameMap; }

        public Dictionary<ProjectGUIDHTTPSKey2, int> ProjectPortMap { get => projectPortMap; }

        /// <summary>Reserved subdomain by project.</summary>
        public Dictionary<ConveyorGUID, string> SubdomainCacheMap { get => subdomainCacheMap; }

        /// <summary>Sites the user added by URL.</summary>
        public List<IISWebSite> CustomReverseProxyServers { get => customReverseProxyServers; }

        private static IEnumerable<FieldInfo> PersistedFields
        {
            get
            {
                // GetFields on a derived type skips the base's private fields, hence both types;
                // DeclaredOnly keeps each field once.
                return new[] { typeof(UserSettings), typeof(UserSettings2) }
                    .SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(f => f.IsDefined(typeof(DataMemberAttribute)));
            }
        }

        /// <summary>
        /// Reads the settings file into this instance (without raising PropertyChanged); no file leaves it as it is.
        /// </summary>
        public void Load()
        {
            try
            {
                if (!File.Exists(SettingsFile))
                {
                    return;
                }
                UserSettings2 stored;
                // Sharing read, write and delete lets Save replace the file while it is open here.
                using (var stream = new FileStream(SettingsFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    // Read into a separate object, so a broken file fails before any field here
                    // changes.
                    stored = (UserSettings2)new DataContractSerializer(typeof(UserSettings2)).ReadObject(stream);
                }
                foreach (var field in PersistedFields)
                {
                    var value = field.GetValue(stored);
                    // Null collections from a file lacking them are skipped, keeping this
                    // instance's maps; other values, null strings included, overwrite. E.g. a file
                    // without anonymousId sets AnonymousId to null.
                    if (value != null || !field.FieldType.IsGenericType)
                    {
                        field.SetValue(this, value);
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // The current values are kept; the flag lets callers tell the file could not be
                // read.
                hasNeededPermission = false;
            }
            catch (Exception exception) when (exception is IOException || exception is SerializationException || exception is System.Xml.XmlException)
            {
                logging?.WriteOutputLog("Could not read settings: " + exception.Message);
            }
        }

        public static void Save(UserSettings2 settings)
        {
            try
            {
                Directory.CreateDirectory(SettingsFolder);
                // A unique temporary name per save, so processes saving at once never write the
                // same file.
                var temporaryFile = SettingsFile + "." + Guid.NewGuid().ToString("N") + ".tmp";
                using (var stream = new FileStream(temporaryFile, FileMode.Create, FileAccess.Write))
                {
                    new DataContractSerializer(typeof(UserSettings2)).WriteObject(stream, settings);
                }
                // Readers open the file allowing deletion, so it is replaced whole and never seen half written.
                File.Delete(SettingsFile);
                // Move fails when the target exists, hence the delete; a Load between the two
                // finds no file and keeps its values.
                File.Move(temporaryFile, SettingsFile);
                settings.hasNeededPermission = true;
            }
            catch (UnauthorizedAccessException)
            {
                settings.hasNeededPermission = false;
                // Rethrown after flagging; other failures propagate without touching the flag.
                throw;
            }
        }

        /// <summary>Puts every setting back to its default and saves.</summary>
        public static void Reset(UserSettings2 settings)
        {
            // A fresh instance, so Reset also gives a new AnonymousId and new empty maps;
            // references to the old maps keep the old entries.
            var defaults = new UserSettings2();
            foreach (var field in PersistedFields)
            {
                // Set directly, so no PropertyChanged is raised.
                field.SetValue(settings, field.GetValue(defaults));
            }
            settings.proxyServer = null;
            Save(settings);
        }

        /// <summary>
        /// Re-reads the file whenever another process (another Visual Studio or the tray app) writes it.
        /// </summary>
        public void EnsureFileSystemWatcher()
        {
            // At most one watcher per instance.
            if (watcher != null)
            {
                return;
            }
            // FileSystemWatcher throws when the folder is missing.
            Directory.CreateDirectory(SettingsFolder);
            watcher = new FileSystemWatcher(SettingsFolder, Path.GetFileName(SettingsFile));
            // Handlers run on thread-pool threads and one write may raise several events, so Load
            // must stay repeatable and may overlap other users of these settings.
            watcher.Changed += (o, e) => Load();
            watcher.Created += (o, e) => Load();
            watcher.EnableRaisingEvents = true;
        }
    }
}
