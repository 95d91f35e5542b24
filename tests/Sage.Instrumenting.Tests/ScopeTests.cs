/*
 * Checks how WmiScopeBuilder turns machine, namespace, domain and credentials into a
 * ManagementScope, how WmiClassBuilder reads a class from a named or local machine, how
 * DataTypeConversionFuncts maps CIM types to C# type names and Types, and what WmiNamespaceObj and
 * WmiClassObj print. Each test starts from WmiHost.Reset, stores the classes it needs through
 * StandIn, then calls the code under test.
 */
using System;
using System.Linq;
using System.Management;
using System.Net;
using Xunit;

namespace Sage.Instrumenting.Tests
{
    /// <summary>
    /// Scopes and class objects, CIM types as C# types, and the display names of namespaces and
    /// classes.
    /// </summary>
    public class ScopeTests
    {
        public ScopeTests()
        {
            // xUnit builds a new instance for every test, so this Reset runs before each test and
            // keeps classes stored by one test out of the next.
            WmiHost.Reset();
        }

        [Fact]
        public void CreateScopeTargetsTheMachineAndNamespaceWithCredentials()
        {
            ManagementScope local = WmiScopeBuilder.CreateScope();
            Assert.Equal(Dns.GetHostName(), local.Path.Server);
            Assert.Equal(@"root\CIMV2", local.Path.NamespacePath);

            ManagementScope machine = WmiScopeBuilder.CreateScope("srv1", @"root\WMI", null, "bob", "secret");
            Assert.Equal("srv1", machine.Path.Server);
            Assert.Equal(@"root\WMI", machine.Path.NamespacePath);
            Assert.Equal(@"srv1\bob", machine.Options.Username);
            Assert.Null(machine.Options.Authority);
            Assert.True(machine.Options.EnablePrivileges);
            Assert.Equal(ImpersonationLevel.Impersonate, machine.Options.Impersonation);

            // A domain leaves the user name bare and goes into Authority with the NTLMdomain:
            // prefix, and a null namespace falls back to root\CIMV2.
            ManagementScope domain = WmiScopeBuilder.CreateScope("srv1", null, "CORP", "bob", "secret");
            Assert.Equal(@"root\CIMV2", domain.Path.NamespacePath);
            Assert.Equal("bob", domain.Options.Username);
            Assert.Equal("NTLMdomain:CORP", domain.Options.Authority);

            // Without a password the scope connects as the current user.
            Assert.Null(WmiScopeBuilder.CreateScope("srv1", null, null, "bob", null).Options.Username);
        }

        [Fact]
        public void BuildManagementClassReadsTheClassOnItsMachine()
        {
            // The class is stored only under the \\OTHER scope, so finding its single property
            // proves the builder read it from the named machine.
            StandIn.Define(@"\\OTHER\root\WMI", "MSAcpi_ThermalZone", ("InstanceName", CimType.String));

            ManagementClass remote = WmiClassBuilder.BuildManagementClass(@"root\WMI", "MSAcpi_ThermalZone", "OTHER");
            Assert.Equal("InstanceName", Assert.Single(remote.Properties.Cast<PropertyData>()).Name);

            ManagementClass local = WmiClassBuilder.BuildManagementClass(@"root\WMI", "MSAcpi_ThermalZone");
            Assert.Equal(Dns.GetHostName(), local.Path.Server);
        }

        [Fact]
        public void CimTypesConvertToCSharpTypes()
        {
            // The "Flags[]" name makes StandIn.Define add an array property named Flags, which is
            // why it is looked up without brackets and converts to ushort[].
            ManagementClass cls = StandIn.Define(StandIn.Cimv2, "Win32_Thing", ("Flags[]", CimType.UInt16));
            Assert.Equal("ushort[]", DataTypeConversionFuncts.ConvertToString(cls.Properties["Flags"]));
            Assert.Equal("", DataTypeConversionFuncts.ConvertToString(null));
            Assert.Equal("string", DataTypeConversionFuncts.ConvertToString(CimType.Reference, false));
            Assert.Equal("object", DataTypeConversionFuncts.ConvertToString(CimType.Object, false));

            Assert.Equal(typeof(DateTime), DataTypeConversionFuncts.ConvertToType(CimType.DateTime, false));
            Assert.Equal(typeof(uint), DataTypeConversionFuncts.ConvertToType(CimType.UInt32, false));
            Assert.Equal(typeof(ushort[]), DataTypeConversionFuncts.ConvertToType(CimType.UInt16, true));
            Assert.Equal(typeof(string), DataTypeConversionFuncts.ConvertToType(CimType.String, false));
            // Every CIM type gives a type, and an array of it for an array.
            foreach (CimType cimType in Enum.GetValues(typeof(CimType)))
            {
                Type type = DataTypeConversionFuncts.ConvertToType(cimType, false);
                Assert.Equal(type.MakeArrayType(), DataTypeConversionFuncts.ConvertToType(cimType, true));
            }
        }

        [Fact]
        public void NamespacesAndClassesShowTheirNames()
        {
            StandIn.Define(@"root\CIMV2", "Win32_Share", ("Name", CimType.String));
            // Querying __NAMESPACE under root and meta_class under root\CIMV2 gives the objects
            // the wrappers take, and Single asserts there is exactly one of each.
            ManagementObject ns = StandIn.Query("root", "SELECT * FROM __NAMESPACE").Cast<ManagementObject>().Single();
            ManagementObject cls = StandIn.Query(@"root\CIMV2", "SELECT * FROM meta_class").Cast<ManagementObject>().Single();

            Assert.Equal("CIMV2", new WmiNamespaceObj(ns, "root").ToString());
            Assert.Equal("Win32_Share", new WmiClassObj(cls).ToString());
            // A null object makes both wrappers print fixed text instead of a name.
            Assert.Equal("Unknown namespace.", new WmiNamespaceObj(null, "root").ToString());
            Assert.Equal("Unknown class.", new WmiClassObj(null).ToString());
        }
    }
}
