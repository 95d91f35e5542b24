/*
 * Defines a service class and a disk class through WmiHost, fills them with instances, then reads
 * them back through the Sage.Instrumenting collections and prints them. SetUpMachine has to run
 * first, because every Fetch reads the classes and instances it stores. Starting the spooler goes
 * through the method handler registered on the service class. The last step prints the C# source
 * built for the disk class.
 */
using System;
using System.Management;
using Sage.Instrumenting;
using Sage.Instrumenting.Class;

namespace Sage.Instrumenting.Example
{
    /// <summary>
    /// Plays the host's part: sets up a few of this machine's services and disks in the WMI
    /// stand-in, then uses the library as its callers would and prints what it gets.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            SetUpMachine();

            Console.WriteLine("Services:");
            Win32_ServiceCollection services = new Win32_ServiceCollection();
            services.Fetch();
            foreach (Win32_Service service in services)
            {
                Console.WriteLine("  {0,-10} {1,-8} {2}", service.Name, service.State, service.StartMode);
            }

            Win32_Service spooler = services["spooler"];
            // The arguments are evaluated left to right, so State is read after StartService has
            // run. This means it can show the value the handler wrote.
            Console.WriteLine("Starting {0}: {1}, now {2}", spooler.Name, spooler.StartService(), spooler.State);

            Console.WriteLine("Local disks:");
            Win32_LogicalDiskCollection disks = new Win32_LogicalDiskCollection(Win32_LogicalDisk.WmiDriveType.LocalDisk);
            disks.Fetch();
            foreach (Win32_LogicalDisk disk in disks)
            {
                Console.WriteLine("  {0} {1,-8} {2} MB free", disk.Name, disk.VolumeName, disk.GetNumFreeMegabytes());
            }

            Console.WriteLine("Source generated for Win32_LogicalDisk:");
            Console.WriteLine(InstrumentingSourceBuilder.BuildWmiClassSourceCode("Example.Generated", @"root\CIMV2", "Win32_LogicalDisk"));
        }

        /// <summary>
        /// The data the stand-in holds for this machine: three services, of which the spooler
        /// can be started, and three disks.
        /// </summary>
        private static void SetUpMachine()
        {
            ManagementClass service = WmiHost.DefineClass(@"root\CIMV2", "Win32_Service");
            service.Properties.Add("Name", CimType.String, false);
            service.Properties.Add("State", CimType.String, false);
            service.Properties.Add("StartMode", CimType.String, false);
            // The handler sets State on the instance it is called for and stores it again with
            // Put. The 0 it returns is the value StartService reports.
            service.AddMethod("StartService", (instance, parameters) =>
            {
                instance["State"] = "Running";
                instance.Put();
                return 0;
            });
            // The class is stored only after its properties and method are added, and before any
            // instance is created from it.
            service.Put();
            AddInstance(service, "Name", "EventLog", "State", "Running", "StartMode", "Auto");
            AddInstance(service, "Name", "Spooler", "State", "Stopped", "StartMode", "Manual");
            AddInstance(service, "Name", "W32Time", "State", "Running", "StartMode", "Manual");

            ManagementClass disk = WmiHost.DefineClass(@"root\CIMV2", "Win32_LogicalDisk");
            disk.Properties.Add("Name", CimType.String, false);
            disk.Properties.Add("DriveType", CimType.UInt32, false);
            disk.Properties.Add("VolumeName", CimType.String, false);
            disk.Properties.Add("FreeSpace", CimType.UInt64, false);
            disk.Put();
            // FreeSpace values carry the UL suffix so they are ulong, matching the UInt64 type
            // declared for that property.
            AddInstance(disk, "Name", "C:", "DriveType", 3, "VolumeName", "System", "FreeSpace", 48250000000UL);
            AddInstance(disk, "Name", "D:", "DriveType", 5, "VolumeName", "AUDIO_CD", "FreeSpace", 0UL);
            AddInstance(disk, "Name", "E:", "DriveType", 3, "VolumeName", "Data", "FreeSpace", 912000000000UL);
        }

        /// <summary>
        /// Stores an instance with the given name and value pairs.
        /// </summary>
        private static void AddInstance(ManagementClass cls, params object[] namesAndValues)
        {
            ManagementObject instance = cls.CreateInstance();
            // Arguments are read as name, value pairs, so ("Name", "C:", "DriveType", 3) makes two
            // assignments. An odd count fails at i + 1, and a name that isn't a string fails the
            // cast.
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                instance[(string)namesAndValues[i]] = namesAndValues[i + 1];
            }
            instance.Put();
        }
    }
}
