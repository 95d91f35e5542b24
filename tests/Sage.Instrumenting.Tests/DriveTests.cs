/*
 * Tests logical-disk and CD-ROM drive collections: filtering by drive type and by a path's letter,
 * lookup by letter or path, tray commands, and change events from per-drive listeners. The
 * constructor resets WmiHost, points MCI_LOG at a fresh temp file, and defines four logical disks
 * and two CD-ROM drives, with D: in both classes, F: only as a drive and G: only as a disk. Tray
 * commands show up as lines in that log file. WaitFor subscribes a handler before making a change,
 * so an event raised at once is not missed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using Sage.Instrumenting.Class;
using Xunit;

namespace Sage.Instrumenting.Tests
{
    /// <summary>
    /// Logical disks and CD-ROM drives: letters, trays and change events.
    /// </summary>
    public class DriveTests : IDisposable
    {
        /// <summary>
        /// Path.GetTempFileName creates the empty file, so the log can be read even when no command
        /// was written.
        /// </summary>
        private readonly string m_mciLog = Path.GetTempFileName();

        /// <summary>
        /// setenv changes the native process environment, which native code reads. On Unix,
        /// Environment.SetEnvironmentVariable does not reach it.
        /// </summary>
        [DllImport("libc")]
        private static extern int setenv(string name, string value, int overwrite);

        public DriveTests()
        {
            WmiHost.Reset();
            // The winmm stand-in reads MCI_LOG from the process environment.
            setenv("MCI_LOG", m_mciLog, 1);
            ManagementClass disk = StandIn.Define(StandIn.Cimv2, "Win32_LogicalDisk",
                ("Name", CimType.String), ("DriveType", CimType.UInt32), ("FreeSpace", CimType.UInt64), ("VolumeName", CimType.String));
            // DriveType 3 is a local disk, 5 a compact disc and 2 removable. FreeSpace
            // 120500000000 becomes 120500 free megabytes.
            StandIn.Add(disk, ("Name", "C:"), ("DriveType", 3), ("FreeSpace", 120500000000UL), ("VolumeName", "System"));
            StandIn.Add(disk, ("Name", "D:"), ("DriveType", 5), ("VolumeName", "AUDIO_CD"));
            StandIn.Add(disk, ("Name", "E:"), ("DriveType", 2));
            StandIn.Add(disk, ("Name", "G:"), ("DriveType", 5));
            ManagementClass drive = StandIn.Define(StandIn.Cimv2, "Win32_CDROMDrive",
                ("Name", CimType.String), ("Drive", CimType.String), ("VolumeName", CimType.String), ("Capabilities[]", CimType.UInt16));
            StandIn.Add(drive, ("Name", "HL-DT-ST DVDRAM GH24NSD1"), ("Drive", "D:"), ("VolumeName", "AUDIO_CD"), ("Capabilities", new ushort[] { 3, 7 }));
            // F: has no Win32_LogicalDisk instance, so it is only reachable through the CD-ROM
            // drive collection.
            StandIn.Add(drive, ("Name", "ASUS BW-16D1HT"), ("Drive", "F:"));
        }

        public void Dispose()
        {
            // The variable is reset before the log file is deleted at the end of each test.
            setenv("MCI_LOG", "", 1);
            File.Delete(m_mciLog);
        }

        /// <summary>
        /// Subscribes, makes the change, and returns the event's arguments, or null when none
        /// arrives within the time given.
        /// </summary>
        private static T WaitFor<T>(Action<Action<T>> subscribe, Action change, double seconds = 5) where T : class
        {
            // Stays null unless the handler runs before the wait ends.
            T received = null;
            ManualResetEventSlim arrived = new ManualResetEventSlim();
            // Each call attaches another handler and never removes it, so handlers from earlier
            // calls in the same test stay subscribed.
            subscribe(e => { received = e; arrived.Set(); });
            change();
            // The Boolean result is ignored, because a timeout already shows as a null return.
            arrived.Wait(TimeSpan.FromSeconds(seconds));
            return received;
        }

        [Fact]
        public void LogicalDisksByTypeAndLetterWithTrayAndChanges()
        {
            Win32_LogicalDiskCollection local = new Win32_LogicalDiskCollection(Win32_LogicalDisk.WmiDriveType.LocalDisk);
            local.Fetch();
            Assert.Equal("C:", Assert.Single(local).Name);
            Assert.Equal(120500, local[0].GetNumFreeMegabytes());

            // Type and path combine: the lowercase d in the path matches D:, so G:, the other
            // compact disc, is left out.
            Win32_LogicalDiskCollection cd = new Win32_LogicalDiskCollection(Win32_LogicalDisk.WmiDriveType.CompactDisc, @"d:\music");
            cd.Fetch();
            Assert.Equal("AUDIO_CD", Assert.Single(cd).VolumeName);

            Win32_LogicalDiskCollection disks = new Win32_LogicalDiskCollection();
            disks.Fetch();
            Assert.Equal(4, disks.Count);
            // Indexing by a lowercase letter and by a full path finds the same object, so the
            // lookup ignores case and uses only the path's drive letter.
            Assert.Same(disks['e'], disks[@"E:\setup\run.exe"]);
            // SystemDrive is set first so the expected current disk does not depend on the host.
            Environment.SetEnvironmentVariable("SystemDrive", "C:");
            Assert.Equal("C:", disks.GetCurrentLogicalDisk().Name);

            // Eject and Close each open the drive under an alias, set the door and close the
            // alias, giving three log lines apiece. Ejecting C:, a local disk, adds no lines.
            disks['D'].Eject();
            disks['D'].Close();
            disks['C'].Eject();
            Assert.Equal(new[] { "open D: type CDAudio alias driveD => 0", "set driveD door open => 0", "close driveD => 0",
                "open D: type CDAudio alias driveD => 0", "set driveD door closed => 0", "close driveD => 0" }, File.ReadAllLines(m_mciLog));

            // Each disk's listener reports its own disk only.
            List<Win32_LogicalDisk> changed = new List<Win32_LogicalDisk>();
            disks.DeviceChanged += (sender, e) => changed.Add(e.ChangedLogicalDisk);
            // Listeners start for the CD disks, D: and G:.
            disks.ListenForCDROMChanges();
            Assert.NotNull(WaitFor<LogicalDiskChangedEventArgs>(
                handler => disks.DeviceChanged += (sender, e) => handler(e),
                () => StandIn.Change(StandIn.Cimv2, "SELECT * FROM Win32_LogicalDisk WHERE Name = 'D:'", "VolumeName", "DATA_CD")));
            // Gives any event from another disk time to arrive before the list is checked for
            // exactly one D: entry.
            Thread.Sleep(500);
            Assert.Equal(new[] { disks['D'] }, changed);

            // Only D:'s listener stops. The next wait allows half a second and expects no event.
            disks['D'].StopChangeListener();
            Assert.Null(WaitFor<LogicalDiskChangedEventArgs>(
                handler => disks.DeviceChanged += (sender, e) => handler(e),
                () => StandIn.Change(StandIn.Cimv2, "SELECT * FROM Win32_LogicalDisk WHERE Name = 'D:'", "VolumeName", "AUDIO_CD"), 0.5));
        }

        [Fact]
        public void CDROMDrivesByLetterWithTrayAndChanges()
        {
            // The path selects drive D only. GetDriveLetter returns the letter without its colon.
            Win32_CDROMDriveCollection selected = new Win32_CDROMDriveCollection(@"d:\music\track01.cda");
            selected.Fetch();
            Win32_CDROMDrive drive = Assert.Single(selected);
            Assert.Equal("D", drive.GetDriveLetter());
            // The raw values 3 and 7 come back as these two enum members.
            Assert.Equal(new[] { Win32_CDROMDrive.WmiCapability.Random_Access, Win32_CDROMDrive.WmiCapability.Supports_Removeable_Media }, drive.Capabilities);

            Win32_CDROMDriveCollection drives = new Win32_CDROMDriveCollection();
            drives.Fetch();
            // F: is found by path here even though no logical disk has that letter.
            Assert.Equal("ASUS BW-16D1HT", drives[@"f:\setup.exe"].Name);
            Assert.True(drives.DoesPathMapToCDROMDevice(@"F:\setup.exe"));
            Assert.False(drives.DoesPathMapToCDROMDevice(@"C:\Windows"));

            drive.Eject();
            // Ejecting through the CD-ROM drive writes the same three MCI lines as ejecting the D:
            // logical disk.
            Assert.Equal(new[] { "open D: type CDAudio alias driveD => 0", "set driveD door open => 0", "close driveD => 0" }, File.ReadAllLines(m_mciLog));

            // A disc put into another drive is not this drive's change; taking this one's out is.
            drive.StartChangeListener();
            Assert.Null(WaitFor<CDROMDriveChangedEventArgs>(
                handler => drive.DeviceChanged += (sender, e) => handler(e),
                () => StandIn.Change(StandIn.Cimv2, "SELECT * FROM Win32_CDROMDrive WHERE Drive = 'F:'", "VolumeName", "DATA_CD"), 0.5));
            // Setting VolumeName to null on D: raises the event, and it carries the very drive
            // instance that listens.
            CDROMDriveChangedEventArgs changed = WaitFor<CDROMDriveChangedEventArgs>(
                handler => drive.DeviceChanged += (sender, e) => handler(e),
                () => StandIn.Change(StandIn.Cimv2, "SELECT * FROM Win32_CDROMDrive WHERE Drive = 'D:'", "VolumeName", null));
            Assert.Same(drive, changed.ChangedCDROMDrive);

            drive.StopChangeListener();
            Assert.Null(WaitFor<CDROMDriveChangedEventArgs>(
                handler => drive.DeviceChanged += (sender, e) => handler(e),
                () => StandIn.Change(StandIn.Cimv2, "SELECT * FROM Win32_CDROMDrive WHERE Drive = 'D:'", "VolumeName", "AUDIO_CD"), 0.5));
        }

        [Fact]
        public void UncPathsAreRejected()
        {
            Win32_CDROMDriveCollection drives = new Win32_CDROMDriveCollection();
            // Both the SelectedDriveLetter setter and DoesPathMapToCDROMDevice throw for UNC
            // paths, whether written with backslashes or forward slashes.
            Assert.Throws<ArgumentException>(() => drives.SelectedDriveLetter = @"\\server\share");
            Assert.Throws<ArgumentException>(() => drives.DoesPathMapToCDROMDevice("////server/share"));
        }
    }
}
