using System;
using System.IO;
using System.Linq;
using Xunit;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using Zallavio.Conveyor.ReverseProxyService;

namespace Zallavio.Conveyor.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SavedSettingsLoadIntoAnotherInstance()
        {
            TestPlace.Use();
            // Saving must land under the test root, not in the real settings file.
            Assert.StartsWith(TestPlace.Root, UserSettings2.SettingsFile);
            var guid = new ConveyorGUID("4b1c", "C:\\Web");
            var settings = new UserSettings2 { Enabled = false, SelectedRemoteURLIPAddress = "192.0.2.4", IsPro = false };
            settings.ProjectPathMap["C:\\WEB"] = guid;
            settings.ProjectPortMap[new ProjectGUIDHTTPSKey2 { ConveyorGUID = guid, Secure = true }] = 45456;
            settings.SubdomainCacheMap[guid] = "mysite";
            settings.CustomReverseProxyServers.Add(new IISWebSite("custom", "http://localhost:5000", new Uri("http://localhost:5000"), "", new ConveyorGUID("http://localhost:5000"), true));
            UserSettings2.Save(settings);

            var loaded = new UserSettings2();
            var changes = 0;
            // Load must not raise PropertyChanged; any event counted here fails the check below.
            loaded.PropertyChanged += (o, e) => changes++;
            loaded.Load();

            Assert.False(loaded.Enabled);
            Assert.Equal("192.0.2.4", loaded.SelectedRemoteURLIPAddress);
            // AnonymousId is never set here, yet it must survive the round trip.
            Assert.Equal(settings.AnonymousId, loaded.AnonymousId);
            Assert.Equal(guid, loaded.ProjectPathMap["C:\\WEB"]);
            // The key is rebuilt from "4B1C" although "4b1c" was saved, so the loaded key must
            // match whatever the letter case.
            Assert.Equal(45456, loaded.ProjectPortMap[new ProjectGUIDHTTPSKey2 { ConveyorGUID = new ConveyorGUID("4B1C"), Secure = true }]);
            Assert.Equal("mysite", loaded.SubdomainCacheMap[guid]);
            Assert.Equal("custom", loaded.CustomReverseProxyServers.Single().SiteName);
            Assert.Equal(0, changes);

            // Reset restores defaults in memory and leaves the settings file in place.
            UserSettings2.Reset(loaded);
            Assert.True(loaded.Enabled);
            Assert.Empty(loaded.ProjectPortMap);
            Assert.True(File.Exists(UserSettings2.SettingsFile));
        }
    }
}
