/*
 * Checks that processor, computer-system and ACE collections fill typed objects from WMI
 * instances, both on the local machine and on a machine named through MachineName. It also checks
 * that Refresh rereads a single instance, and how Fetch and SafeFetch report errors. The
 * constructor resets WmiHost and defines Win32_Processor on both \\.\root\CIMV2 and
 * \\OTHER\root\CIMV2, giving each a different clock speed so a test can tell which machine
 * answered. It defines Win32_ComputerSystem only on StandIn.Cimv2.
 */
using System;
using System.Management;
using System.Net;
using System.Runtime.InteropServices;
using Sage.Instrumenting.Class;
using Xunit;

namespace Sage.Instrumenting.Tests
{
    /// <summary>
    /// WMI classes queried into typed objects on this or a named machine, and the errors of a
    /// fetch.
    /// </summary>
    public class CollectionTests
    {
        /// <summary>
        /// Local kind, so the Equal check after Fetch shows the DMTF datetime round trip returns
        /// the same local time.
        /// </summary>
        private static readonly DateTime InstallDate = new DateTime(2024, 3, 5, 10, 20, 30, DateTimeKind.Local);

        /// <summary>
        /// Runs before every test. Resetting WmiHost first drops classes and instances that an
        /// earlier test defined or changed.
        /// </summary>
        public CollectionTests()
        {
            WmiHost.Reset();
            foreach (string machine in new[] { ".", "OTHER" })
            {
                // A trailing [] in a definition declares an array property, and Add then names it
                // without the brackets. ProcessorId is declared but never given a value.
                ManagementClass cpu = StandIn.Define(@"\\" + machine + @"\root\CIMV2", "Win32_Processor",
                    ("DeviceID", CimType.String), ("CurrentClockSpeed", CimType.UInt32), ("AddressWidth", CimType.UInt16),
                    ("PowerManagementCapabilities[]", CimType.UInt16), ("InstallDate", CimType.DateTime), ("ProcessorId", CimType.String));
                StandIn.Add(cpu, ("DeviceID", "CPU0"), ("CurrentClockSpeed", machine == "." ? 2400 : 3100), ("AddressWidth", 64),
                    ("PowerManagementCapabilities", new ushort[] { 1, 4 }), ("InstallDate", InstallDate));
            }
            ManagementClass system = StandIn.Define(StandIn.Cimv2, "Win32_ComputerSystem",
                ("Name", CimType.String), ("TotalPhysicalMemory", CimType.UInt64));
            // 8589934592 bytes, which GetNumMegabytesRam turns into 8589. That is the byte count
            // divided by 1,000,000 and truncated.
            StandIn.Add(system, ("Name", "VM"), ("TotalPhysicalMemory", 8589934592UL));
        }

        [Fact]
        public void FetchFillsTypedObjectsFromThisAndANamedMachine()
        {
            Win32_ProcessorCollection local = new Win32_ProcessorCollection();
            local.Fetch();
            Win32_Processor cpu = Assert.Single(local);
            // A fetch on the local machine reports the host's DNS name as MachineName, not ".".
            Assert.Equal(Dns.GetHostName(), cpu.MachineName);
            Assert.Equal("CPU0", cpu.DeviceID);
            Assert.Equal(2400u, cpu.CurrentClockSpeed);
            Assert.Equal(2400, cpu.GetNumMegahertzCPU());
            Assert.Equal((ushort)64, cpu.AddressWidth);
            Assert.Equal(new ushort[] { 1, 4 }, cpu.PowerManagementCapabilities);
            Assert.Equal(InstallDate, cpu.InstallDate);
            // The property was defined but never set, so it reads back as null.
            Assert.Null(cpu.ProcessorId);

            Win32_ProcessorCollection other = new Win32_ProcessorCollection();
            // Setting MachineName before Fetch sends the query to \\OTHER, whose processor runs at
            // 3100 rather than 2400.
            other.MachineName = "OTHER";
            other.Fetch();
            Assert.Equal("OTHER", Assert.Single(other).MachineName);
            Assert.Equal(3100u, other[0].CurrentClockSpeed);

            Win32_ComputerSystemCollection systems = new Win32_ComputerSystemCollection();
            systems.Fetch();
            Assert.Equal(8589, Assert.Single(systems).GetNumMegabytesRam());

            // AceFlags holds WMI's bits: here inherited (0x10) and container inherit (0x02).
            StandIn.Add(StandIn.Define(StandIn.Cimv2, "Win32_ACE", ("AceFlags", CimType.UInt32)), ("AceFlags", 0x12));
            Win32_ACECollection aces = new Win32_ACECollection();
            aces.Fetch();
            uint flags = Assert.Single(aces).AceFlags;
            // 0x12 holds 0x10 and 0x02, so both flags test as set, and ObjectInheritACE shares no
            // bit with 0x12.
            Assert.NotEqual(0u, flags & (uint)Win32_ACE.ACEFlags.InheritACE);
            Assert.NotEqual(0u, flags & (uint)Win32_ACE.ACEFlags.ContainerInheritACE);
            Assert.Equal(0u, flags & (uint)Win32_ACE.ACEFlags.ObjectInheritACE);
        }

        [Fact]
        public void RefreshPicksUpAStoredChange()
        {
            Win32_ProcessorCollection cpus = new Win32_ProcessorCollection();
            cpus.Fetch();
            // The store changes, but the fetched object keeps the 2400 it read until Refresh
            // rereads its instance.
            StandIn.Change(StandIn.Cimv2, "SELECT * FROM Win32_Processor", "CurrentClockSpeed", 1200);
            Assert.Equal(2400u, cpus[0].CurrentClockSpeed);

            cpus[0].Refresh();

            Assert.Equal(1200u, cpus[0].CurrentClockSpeed);
        }

        [Fact]
        public void SafeFetchRecordsErrorsAndFetchAlsoThrowsThem()
        {
            // A class that can't be read.
            Win32_ProcessorCollection unknown = new Win32_ProcessorCollection();
            unknown.MachineName = "NOSUCHMACHINE";
            // SafeFetch catches the failure against an unreachable machine and keeps its message
            // instead of throwing.
            unknown.SafeFetch();
            Assert.Contains("RPC server is unavailable", unknown.GetErrors());
            // A second GetErrors call returns nothing, so reading the errors also clears them.
            Assert.Equal("", unknown.GetErrors());
            WmiHost.Reset();
            unknown.MachineName = null;
            // After the reset, Win32_Processor is undefined locally. Fetch throws
            // ManagementException and still records the message.
            Assert.Throws<ManagementException>(() => unknown.Fetch());
            Assert.NotEqual("", unknown.GetErrors());

            // A query that fails once the class has been read.
            StandIn.Define(StandIn.Cimv2, "Win32_Processor", ("DeviceID", CimType.String));
            Win32_ProcessorCollection cpus = new Win32_ProcessorCollection();
            cpus.SafeFetch();
            cpus.MachineName = "NOSUCHMACHINE";
            // Once the local fetch has succeeded, pointing the collection at an unreachable
            // machine makes Fetch throw COMException rather than ManagementException, and the RPC
            // message is recorded as well.
            Assert.Throws<COMException>(() => cpus.Fetch());
            Assert.Contains("RPC server is unavailable", cpus.GetErrors());
        }
    }
}
