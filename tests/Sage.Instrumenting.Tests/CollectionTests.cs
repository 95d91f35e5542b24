using System;
using System.Management;
using System.Net;
using System.Runtime.InteropServices;
using Sage.Instrumenting.Class;
using Xunit;

namespace Sage.Instrumenting.Tests
{
    /// <summary>
    /// J1: WMI classes queried into typed objects on this or a named machine.
    /// </summary>
    public class CollectionTests
    {
        private static readonly DateTime InstallDate = new DateTime(2024, 3, 5, 10, 20, 30, DateTimeKind.Local);

        public CollectionTests()
        {
            WmiHost.Reset();
            foreach (string machine in new[] { ".", "OTHER" })
            {
                ManagementClass cpu = StandIn.Define(@"\\" + machine + @"\root\CIMV2", "Win32_Processor",
                    ("DeviceID", CimType.String), ("CurrentClockSpeed", CimType.UInt32), ("AddressWidth", CimType.UInt16),
                    ("PowerManagementCapabilities[]", CimType.UInt16), ("InstallDate", CimType.DateTime), ("ProcessorId", CimType.String));
                StandIn.Add(cpu, ("DeviceID", "CPU0"), ("CurrentClockSpeed", machine == "." ? 2400 : 3100), ("AddressWidth", 64),
                    ("PowerManagementCapabilities", new ushort[] { 1, 4 }), ("InstallDate", InstallDate));
            }
            ManagementClass system = StandIn.Define(StandIn.Cimv2, "Win32_ComputerSystem",
                ("Name", CimType.String), ("TotalPhysicalMemory", CimType.UInt64));
            StandIn.Add(system, ("Name", "VM"), ("TotalPhysicalMemory", 8589934592UL));
        }

        [Fact]
        public void FetchFillsTypedObjectsFromThisAndANamedMachine()
        {
            Win32_ProcessorCollection local = new Win32_ProcessorCollection();
            local.Fetch();
            Win32_Processor cpu = Assert.Single(local);
            Assert.Equal(Dns.GetHostName(), cpu.MachineName);
            Assert.Equal("CPU0", cpu.DeviceID);
            Assert.Equal(2400u, cpu.CurrentClockSpeed);
            Assert.Equal(2400, cpu.GetNumMegahertzCPU());
            Assert.Equal((ushort)64, cpu.AddressWidth);
            Assert.Equal(new ushort[] { 1, 4 }, cpu.PowerManagementCapabilities);
            Assert.Equal(InstallDate, cpu.InstallDate);
            Assert.Null(cpu.ProcessorId);

            Win32_ProcessorCollection other = new Win32_ProcessorCollection();
            other.MachineName = "OTHER";
            other.Fetch();
            Assert.Equal("OTHER", Assert.Single(other).MachineName);
            Assert.Equal(3100u, other[0].CurrentClockSpeed);

            Win32_ComputerSystemCollection systems = new Win32_ComputerSystemCollection();
            systems.Fetch();
            Assert.Equal(8589, Assert.Single(systems).GetNumMegabytesRam());
        }

        [Fact]
        public void RefreshPicksUpAStoredChange()
        {
            Win32_ProcessorCollection cpus = new Win32_ProcessorCollection();
            cpus.Fetch();
            StandIn.Change(StandIn.Cimv2, "SELECT * FROM Win32_Processor", "CurrentClockSpeed", 1200);
            Assert.Equal(2400u, cpus[0].CurrentClockSpeed);

            cpus[0].Refresh();

            Assert.Equal(1200u, cpus[0].CurrentClockSpeed);
        }

        [Fact]
        public void SafeFetchKeepsQueryErrorsForGetErrors()
        {
            Win32_ProcessorCollection cpus = new Win32_ProcessorCollection();
            cpus.Fetch();
            cpus.MachineName = "NOSUCHMACHINE";

            cpus.SafeFetch();

            Assert.Empty(cpus);
            Assert.Contains("RPC server is unavailable", cpus.GetErrors());
            Assert.Equal("", cpus.GetErrors());
            // Fetch records a query error too, without rethrowing it.
            cpus.Fetch();
            Assert.Contains("RPC server is unavailable", cpus.GetErrors());
        }

        [Fact]
        public void FetchThrowsWhenTheClassCannotBeRead()
        {
            Win32_ProcessorCollection cpus = new Win32_ProcessorCollection();
            cpus.MachineName = "NOSUCHMACHINE";
            Assert.Throws<COMException>(() => cpus.Fetch());

            WmiHost.Reset();
            cpus.MachineName = null;
            Assert.Throws<ManagementException>(() => cpus.Fetch());
            cpus.SafeFetch();
            Assert.Equal("", cpus.GetErrors());
        }

        [Fact]
        public void ValuesAreStoredInTheMembersOwnTypes()
        {
            ManagementClass disk = StandIn.Define(StandIn.Cimv2, "Win32_LogicalDisk",
                ("Name", CimType.String), ("DriveType", CimType.UInt32), ("Access", CimType.UInt16), ("FreeSpace", CimType.UInt32));
            StandIn.Add(disk, ("Name", "C:"), ("DriveType", 3), ("Access", 3), ("FreeSpace", 5000000));
            ManagementClass drive = StandIn.Define(StandIn.Cimv2, "Win32_CDROMDrive",
                ("Drive", CimType.String), ("Capabilities[]", CimType.UInt16), ("MediaLoaded", CimType.String));
            StandIn.Add(drive, ("Drive", "D:"), ("Capabilities", new ushort[] { 3, 7 }), ("MediaLoaded", "True"));
            ManagementClass service = StandIn.Define(StandIn.Cimv2, "Win32_Service",
                ("Name", CimType.String), ("State", CimType.String), ("StartMode", CimType.String));
            StandIn.Add(service, ("Name", "Spooler"), ("State", "Paused"), ("StartMode", "Manual"));

            Win32_LogicalDiskCollection disks = new Win32_LogicalDiskCollection();
            disks.Fetch();
            Win32_CDROMDriveCollection drives = new Win32_CDROMDriveCollection();
            drives.Fetch();
            Win32_ServiceCollection services = new Win32_ServiceCollection();
            services.Fetch();

            // An enum from its number, a number of another width by conversion.
            Assert.Equal(Win32_LogicalDisk.WmiDriveType.LocalDisk, disks[0].DriveType);
            Assert.Equal(Win32_LogicalDisk.WmiAccess.Read_Write_Supported, disks[0].Access);
            Assert.Equal(5UL, (ulong)disks[0].GetNumFreeMegabytes());
            // An array element by element, a boolean by conversion.
            Assert.Equal(new[] { Win32_CDROMDrive.WmiCapability.Random_Access, Win32_CDROMDrive.WmiCapability.Supports_Removeable_Media }, drives[0].Capabilities);
            Assert.True(drives[0].MediaLoaded);
            // Private fields named by their attribute.
            Assert.Equal(Win32_Service.ServiceState.Paused, services[0].State);
            Assert.Equal(Win32_Service.ServiceStartMode.Manual, services[0].StartMode);
        }
    }
}
