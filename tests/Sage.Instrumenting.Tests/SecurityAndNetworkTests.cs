/*
 * Checks wrappers that call WMI methods. Win32_LogicalFileSecuritySettingCollection finds a file's
 * setting by path, and GetSecurityDescriptor hands back an embedded descriptor through an out
 * parameter. The network adapter and adapter configuration wrappers call Enable, Disable and the
 * DHCP lease methods and report a zero return code as success. The tests store each class, attach
 * delegates as its methods, then fetch through the collection under test.
 */
using System.Collections.Generic;
using System.Management;
using Sage.Instrumenting.Class;
using Xunit;

namespace Sage.Instrumenting.Tests
{
    /// <summary>
    /// A file's security descriptor; network adapters and their IP configuration.
    /// </summary>
    public class SecurityAndNetworkTests
    {
        /// <summary>
        /// The lease delegates append to this list in the order they run, so the test can prove
        /// that calls on an adapter with DHCP off never reach WMI.
        /// </summary>
        private readonly List<string> m_calls = new List<string>();

        public SecurityAndNetworkTests()
        {
            WmiHost.Reset();
        }

        [Fact]
        public void FileSecuritySettingGivesItsDescriptor()
        {
            ManagementClass trustee = StandIn.Define(StandIn.Cimv2, "Win32_Trustee", ("Name", CimType.String), ("Domain", CimType.String));
            ManagementClass descriptor = StandIn.Define(StandIn.Cimv2, "Win32_SecurityDescriptor", ("ControlFlags", CimType.UInt32), ("Owner", CimType.Object));
            ManagementClass setting = StandIn.Define(StandIn.Cimv2, "Win32_LogicalFileSecuritySetting", ("Path", CimType.String), ("ControlFlags", CimType.UInt32));
            // The delegate copies the instance's ControlFlags into a new descriptor and nests an
            // owner object, so the asserts show that the result came from the matching file and
            // that embedded objects survive the out parameter.
            setting.AddMethod("GetSecurityDescriptor", (instance, parameters) =>
            {
                ManagementObject owner = trustee.CreateInstance();
                owner["Name"] = "alice";
                ManagementObject result = descriptor.CreateInstance();
                result["ControlFlags"] = instance["ControlFlags"];
                result["Owner"] = owner;
                parameters["Descriptor"] = result;
                return 0;
            }, new WmiMethodParameter("Descriptor", CimType.Object, true));
            setting.Put();
            StandIn.Add(setting, ("Path", @"C:\Users\O'Brien\report.txt"), ("ControlFlags", 32772));
            // This second file has different flags, so a fetch by path that returned it would put
            // 4 in the descriptor instead of 32772.
            StandIn.Add(setting, ("Path", @"C:\Users\O'Brien\other.txt"), ("ControlFlags", 4));

            // The apostrophe and backslashes in the path check that the lookup still matches
            // exactly one setting.
            Win32_LogicalFileSecuritySettingCollection settings = new Win32_LogicalFileSecuritySettingCollection(@"C:\Users\O'Brien\report.txt");
            settings.Fetch();
            ManagementBaseObject found;
            Assert.True(Assert.Single(settings).GetSecurityDescriptor(out found));

            Assert.Equal(32772u, found["ControlFlags"]);
            Assert.Equal("alice", ((ManagementBaseObject)found.Properties["Owner"].Value)["Name"]);
        }

        [Fact]
        public void AdaptersAreEnabledAndLeasesRenewed()
        {
            ManagementClass adapter = StandIn.Define(StandIn.Cimv2, "Win32_NetworkAdapter", ("DeviceID", CimType.String),
                ("NetEnabled", CimType.Boolean), ("Availability", CimType.UInt16));
            // Enable stores NetEnabled = true, while Disable returns 5 without changing anything,
            // and the wrapper reports that as false.
            adapter.AddMethod("Enable", (instance, parameters) => { instance["NetEnabled"] = true; instance.Put(); return 0; });
            adapter.AddMethod("Disable", (instance, parameters) => 5);
            adapter.Put();
            StandIn.Add(adapter, ("DeviceID", "7"), ("NetEnabled", false), ("Availability", 3));

            ManagementClass config = StandIn.Define(StandIn.Cimv2, "Win32_NetworkAdapterConfiguration", ("Index", CimType.UInt32),
                ("IPEnabled", CimType.Boolean), ("DHCPEnabled", CimType.Boolean), ("IPAddress[]", CimType.String));
            foreach (string name in new[] { "ReleaseDHCPLease", "RenewDHCPLease" })
            {
                config.AddMethod(name, (instance, parameters) =>
                {
                    m_calls.Add(name);
                    // Release empties IPAddress and Renew sets a new address, so the asserts after
                    // each call show that the wrapper's IPAddress reflects the updated instance.
                    instance["IPAddress"] = name == "RenewDHCPLease" ? new[] { "10.0.0.9" } : new string[0];
                    instance.Put();
                    return 0;
                });
            }
            config.Put();
            StandIn.Add(config, ("Index", 7), ("IPEnabled", true), ("DHCPEnabled", true), ("IPAddress", new[] { "10.0.0.5" }));
            StandIn.Add(config, ("Index", 8), ("IPEnabled", true), ("DHCPEnabled", false), ("IPAddress", new[] { "10.0.0.6" }));
            // Index 9 has IPEnabled false, so only 7 and 8 come back when IP-enabled adapters are
            // asked for, and all three come back without that filter.
            StandIn.Add(config, ("Index", 9), ("IPEnabled", false), ("DHCPEnabled", true));

            Win32_NetworkAdapterCollection adapters = new Win32_NetworkAdapterCollection();
            adapters.Fetch();
            Assert.Equal(Win32_NetworkAdapter.NetworkAvailability.RunningFullPower, adapters[0].Availability);
            Assert.True(adapters[0].Enable());
            // A code other than 0 is a refusal.
            Assert.False(adapters[0].Disable());
            // Only the Enable delegate changed stored data, so exactly one adapter matches, and
            // the refused Disable left it enabled.
            Assert.Equal(1, StandIn.Query(StandIn.Cimv2, "SELECT * FROM Win32_NetworkAdapter WHERE NetEnabled = TRUE").Count);

            Win32_NetworkAdapterConfigurationCollection configs = new Win32_NetworkAdapterConfigurationCollection(true);
            configs.Fetch();
            Assert.Equal(new uint[] { 7, 8 }, new[] { configs[0].Index, configs[1].Index });
            Assert.True(configs[0].ReleaseDHCPLease());
            Assert.Empty(configs[0].IPAddress);
            Assert.True(configs[0].RenewDHCPLease());
            Assert.Equal(new[] { "10.0.0.9" }, configs[0].IPAddress);
            // With DHCP off nothing is called.
            Assert.False(configs[1].ReleaseDHCPLease());
            Assert.False(configs[1].RenewDHCPLease());
            Assert.Equal(new[] { "ReleaseDHCPLease", "RenewDHCPLease" }, m_calls);

            Win32_NetworkAdapterConfigurationCollection all = new Win32_NetworkAdapterConfigurationCollection(false);
            all.Fetch();
            Assert.Equal(3, all.Count);

            // A method the class lacks fails the call.
            WmiHost.Reset();
            // After Reset the class no longer has Enable, so the wrapper fetched earlier finds no
            // method and the call returns false.
            Assert.False(adapters[0].Enable());
        }
    }
}
