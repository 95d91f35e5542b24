/*
 * Wraps one Win32_LogicalDisk WMI instance as a set of parsed properties, plus drive-door control
 * and change notification for that disk. Eject and Close run only for optical drives and send MCI
 * command strings to winmm through the imported mciSendString. StartChangeListener creates a
 * single WMI event watcher filtered on this disk's Name and DriveType, and each matching event
 * passes through Watcher_EventArrived to FireDeviceChanged and on to DeviceChanged subscribers.
 * StopChangeListener disposes that watcher and clears the field, so listening can later be started
 * again.
 */
using System;
using System.Management;
using System.Text;
using System.Runtime.InteropServices;
using Sage.Parser;
using Sage.Instrumenting.Interface;
using System.IO;

namespace Sage.Instrumenting.Class
{
    public class Win32_LogicalDisk : BaseWmiObject
    {
		#region WMI Flags

		[Flags]
		public enum WmiAccess : ushort
		{
			Unknown0 = 0,
			Readable = 1,
			Writeable = 2,
			Read_Write_Supported = 3,
			Write_Once = 4,
			NULL_ENUM_VALUE = 5, 
		};

		[Flags]
		public enum WmiAvailability : ushort
		{
			Other0 = 1,
			Unknown0 = 2,
			Running_Full_Power = 3,
			Warning = 4,
			In_Test = 5,
			Not_Applicable = 6,
			Power_Off = 7,
			Off_Line = 8,
			Off_Duty = 9,
			Degraded = 10,
			Not_Installed = 11,
			Install_Error = 12,
			Power_Save_Unknown = 13,
			Power_Save_Low_Power_Mode = 14,
			Power_Save_Standby = 15,
			Power_Cycle = 16,
			Power_Save_Warning = 17,
			Paused = 18,
			Not_Ready = 19,
			Not_Configured = 20,
			Quiesced = 21,
			NULL_ENUM_VALUE = 0, 
		};

		[Flags]
		public enum WmiDriveType : uint
		{
			Unknown = 0,
			NoRootDirectory = 1,
			RemovableDisk = 2,
			LocalDisk = 3,
			NetworkDrive = 4,
			CompactDisc = 5,
			RAMDisk = 6,
		};

		[Flags]
		public enum WmiMediaType : uint
		{
			Format_is_unknown = 0,
			Val_5_Inch_Floppy_Disk = 1,
			Val_3_Inch_Floppy_Disk = 2,
			Val_3_Inch_Floppy_Disk0 = 3,
			Val_3_Inch_Floppy_Disk1 = 4,
			Val_3_Inch_Floppy_Disk2 = 5,
			Val_5_Inch_Floppy_Disk0 = 6,
			Val_5_Inch_Floppy_Disk1 = 7,
			Val_5_Inch_Floppy_Disk2 = 8,
			Val_5_Inch_Floppy_Disk3 = 9,
			Val_5_Inch_Floppy_Disk4 = 10,
			Removable_media_other_than_floppy = 11,
			Fixed_hard_disk_media = 12,
			Val_3_Inch_Floppy_Disk3 = 13,
			Val_3_Inch_Floppy_Disk4 = 14,
			Val_5_Inch_Floppy_Disk5 = 15,
			Val_5_Inch_Floppy_Disk6 = 16,
			Val_3_Inch_Floppy_Disk5 = 17,
			Val_3_Inch_Floppy_Disk6 = 18,
			Val_5_Inch_Floppy_Disk7 = 19,
			Val_3_Inch_Floppy_Disk7 = 20,
			Val_3_Inch_Floppy_Disk8 = 21,
			Val_8_Inch_Floppy_Disk = 22,
			NULL_ENUM_VALUE = 23, 
		};

		[Flags]
		public enum WmiStatusInfo : ushort
		{
			Other0 = 1,
			Unknown0 = 2,
			Enabled = 3,
			Disabled = 4,
			Not_Applicable = 5,
			NULL_ENUM_VALUE = 0, 
		};

		#endregion // WMI Flags

		/// <summary>
		/// Holds the one watcher this instance owns; null means not listening, and
		/// StartChangeListener and StopChangeListener both test it to decide whether to act.
		/// </summary>
		private ManagementEventWatcher m_eventWatcher;

		#region MCI StringFunctions
		/// <summary>
		/// mciSendStringA is the ANSI export, so command strings are marshalled as ANSI; every
		/// caller here passes a null buffer, zero size and no callback window.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "mciSendStringA")]
		private static extern int mciSendString( string command, StringBuilder buffer, int bufferSize, IntPtr hwndCallback);
		#endregion // MCIStringFunctions

		/// <summary>
		/// Divides by 1,000,000, not 1,048,576, and integer division drops the remainder: a
		/// FreeSpace of 2,500,000 bytes returns 2. The greater-than-zero test only returns 0 for a
		/// FreeSpace of exactly 0, since the field is unsigned.
		/// </summary>
		public long GetNumFreeMegabytes()
		{
			if (this.FreeSpace > 0)
				return (long)(this.FreeSpace / 1000000);
			return 0;
		}

		public event Win32_LogicalDiskChanged DeviceChanged;
		
		/// <summary>
		/// Second check used by Eject and Close when WMI does not report CompactDisc. Any exception
		/// from DriveInfo, such as one for a null or malformed name, is caught and read as "not a
		/// CD-ROM", so a bad name can never make the door commands run.
		/// </summary>
		private static bool CheckIsCDRom( string driveLetter )
		{
			try
			{
				DriveInfo driveInfo = new DriveInfo(driveLetter);
				return (driveInfo.DriveType == System.IO.DriveType.CDRom);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Does nothing unless WMI or DriveInfo reports an optical drive. The open command creates
		/// the alias that the set command addresses, so the two calls must stay in this order;
		/// the close command then frees the alias.
		/// </summary>
		public void Eject()
		{
			if (this.DriveType == WmiDriveType.CompactDisc || CheckIsCDRom(this.Name))
			{
				// If the letter here is D, the three commands become "open D: type CDAudio alias
				// driveD", "set driveD door open" and "close driveD"; the colon is added by the
				// format string, which is why the letter is fetched without its separator.
				string driveLetter = GetDriveLetter(false);
				string driveAlias = string.Format("drive{0}", driveLetter);
				Win32_LogicalDisk.mciSendString(string.Format("open {0}: type CDAudio alias {1}", driveLetter, driveAlias), null, 0, IntPtr.Zero);
				Win32_LogicalDisk.mciSendString(string.Format("set {0} door open", driveAlias), null, 0, IntPtr.Zero);
				Win32_LogicalDisk.mciSendString(string.Format("close {0}", driveAlias), null, 0, IntPtr.Zero);
			}
		}

		/// <summary>
		/// Mirrors Eject step for step, differing only in the "door closed" command, with the same
		/// alias order and the same optical-drive guard.
		/// </summary>
		public void Close()
		{
			if (this.DriveType == WmiDriveType.CompactDisc || CheckIsCDRom(this.Name))
			{
				string driveLetter = GetDriveLetter(false);
				string driveAlias = string.Format("drive{0}", driveLetter);
				Win32_LogicalDisk.mciSendString(string.Format("open {0}: type CDAudio alias {1}", driveLetter, driveAlias), null, 0, IntPtr.Zero);
				Win32_LogicalDisk.mciSendString(string.Format("set {0} door closed", driveAlias), null, 0, IntPtr.Zero);
				Win32_LogicalDisk.mciSendString(string.Format("close {0}", driveAlias), null, 0, IntPtr.Zero);
			}
		}

		/// <summary>
		/// Only the first call builds a watcher; later calls do nothing until StopChangeListener
		/// has cleared m_eventWatcher. The watcher uses the scope of the management object held by
		/// the base class, so it watches the same machine and namespace that this disk came from.
		/// </summary>
		public void StartChangeListener()
		{
			if (m_eventWatcher == null)
			{
				WqlEventQuery query = new WqlEventQuery();
				query.EventClassName = "__InstanceModificationEvent";
				// WITHIN 3 sets a three-second polling interval, so a change can take up to about
				// that long to be reported.
				query.WithinInterval = new TimeSpan(0, 0, 3);
				// The condition matches this disk's name, so only a change to this disk raises its
				// DeviceChanged. Modifications that leave VolumeName null do not pass the filter.
				query.Condition = string.Format("TargetInstance ISA 'Win32_LogicalDisk' and TargetInstance.DriveType = {0} and TargetInstance.Name = '{1}' and TargetInstance.VolumeName != null", (uint)this.DriveType, this.Name);
				m_eventWatcher = new ManagementEventWatcher(WmiManagementObj.Scope, query);

				// The handler is attached before Start so that no event arriving right after the
				// watcher starts is missed.
				m_eventWatcher.EventArrived += new EventArrivedEventHandler(Watcher_EventArrived);

				// Start listening for events
				m_eventWatcher.Start();
			}
		}

		public void StopChangeListener()
		{
			// Safe to call more than once or before any start: the null check skips the work, and
			// nulling the field lets StartChangeListener create a fresh watcher later.
			if (m_eventWatcher != null)
			{
				m_eventWatcher.Stop();
				m_eventWatcher.Dispose();
				m_eventWatcher = null;
			}
		}

		/// <summary>
		/// Raises DeviceChanged only when the arriving event carries a TargetInstance property;
		/// this disk's stored property values are not updated from the event.
		/// </summary>
		void Watcher_EventArrived(object sender, EventArrivedEventArgs e)
		{
			if (e.NewEvent.Properties["TargetInstance"] != null)
			{
				FireDeviceChanged();
			}
		}

		/// <summary>
		/// The null check avoids invoking an event that has no subscribers. Internal, so other code
		/// in the assembly can raise the event for this disk too.
		/// </summary>
		internal void FireDeviceChanged()
		{
			if (DeviceChanged != null)
				DeviceChanged(this, new LogicalDiskChangedEventArgs(this));
		}

		/// <summary>
		/// Shorthand for the overload without the volume separator, which is the form Eject and
		/// Close need.
		/// </summary>
		public string GetDriveLetter()
		{
			return GetDriveLetter(false);
		}

		public string GetDriveLetter(bool includeVolumeSeparator)
		{
			// Derives the letter from Name, so the result depends on Name having been set.
			return InstrumentingIOFuncts.GetDriveLetter(this.Name, includeVolumeSeparator);
		}

		/// <summary>
		/// Only passes the management object to the base class; the [ParseValue] properties below
		/// are plain stored values with no logic of their own.
		/// </summary>
		public Win32_LogicalDisk(ManagementObject mo) : base(mo) { }

		#region WMI Properties

		private WmiAccess m_access;
		[ParseValue]
		public WmiAccess Access
		{
			get { return m_access; }
			set { m_access = value; }
		}

		private WmiAvailability m_availability;
		[ParseValue]
		public WmiAvailability Availability
		{
			get { return m_availability; }
			set { m_availability = value; }
		}

		private ulong m_blocksize;
		[ParseValue]
		public ulong BlockSize
		{
			get { return m_blocksize; }
			set { m_blocksize = value; }
		}

		private string m_caption;
		[ParseValue]
		public string Caption
		{
			get { return m_caption; }
			set { m_caption = value; }
		}

		private bool m_compressed;
		[ParseValue]
		public bool Compressed
		{
			get { return m_compressed; }
			set { m_compressed = value; }
		}

		private uint m_configmanagererrorcode;
		[ParseValue]
		public uint ConfigManagerErrorCode
		{
			get { return m_configmanagererrorcode; }
			set { m_configmanagererrorcode = value; }
		}

		private bool m_configmanageruserconfig;
		[ParseValue]
		public bool ConfigManagerUserConfig
		{
			get { return m_configmanageruserconfig; }
			set { m_configmanageruserconfig = value; }
		}

		private string m_creationclassname;
		[ParseValue]
		public string CreationClassName
		{
			get { return m_creationclassname; }
			set { m_creationclassname = value; }
		}

		private string m_description;
		[ParseValue]
		public string Description
		{
			get { return m_description; }
			set { m_description = value; }
		}

		private string m_deviceid;
		[ParseValue]
		public string DeviceID
		{
			get { return m_deviceid; }
			set { m_deviceid = value; }
		}

		/// <summary>
		/// Compared with CompactDisc in Eject and Close, and cast to uint in the watcher's WQL
		/// condition.
		/// </summary>
		private WmiDriveType m_drivetype;
		[ParseValue]
		public WmiDriveType DriveType
		{
			get { return m_drivetype; }
			set { m_drivetype = value; }
		}

		private bool m_errorcleared;
		[ParseValue]
		public bool ErrorCleared
		{
			get { return m_errorcleared; }
			set { m_errorcleared = value; }
		}

		private string m_errordescription;
		[ParseValue]
		public string ErrorDescription
		{
			get { return m_errordescription; }
			set { m_errordescription = value; }
		}

		private string m_errormethodology;
		[ParseValue]
		public string ErrorMethodology
		{
			get { return m_errormethodology; }
			set { m_errormethodology = value; }
		}

		private string m_filesystem;
		[ParseValue]
		public string FileSystem
		{
			get { return m_filesystem; }
			set { m_filesystem = value; }
		}

		/// <summary>
		/// WMI reports this in bytes; GetNumFreeMegabytes converts it.
		/// </summary>
		private ulong m_freespace;
		[ParseValue]
		public ulong FreeSpace
		{
			get { return m_freespace; }
			set { m_freespace = value; }
		}

		private DateTime m_installdate;
		[ParseValue]
		public DateTime InstallDate
		{
			get { return m_installdate; }
			set { m_installdate = value; }
		}

		private uint m_lasterrorcode;
		[ParseValue]
		public uint LastErrorCode
		{
			get { return m_lasterrorcode; }
			set { m_lasterrorcode = value; }
		}

		private uint m_maximumcomponentlength;
		[ParseValue]
		public uint MaximumComponentLength
		{
			get { return m_maximumcomponentlength; }
			set { m_maximumcomponentlength = value; }
		}

		private WmiMediaType m_mediatype;
		[ParseValue]
		public WmiMediaType MediaType
		{
			get { return m_mediatype; }
			set { m_mediatype = value; }
		}

		/// <summary>
		/// Serves as the key for this disk: the watcher condition, CheckIsCDRom, GetDriveLetter and
		/// the collection's indexer all match on it.
		/// </summary>
		private string m_name;
		[ParseValue]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		private ulong m_numberofblocks;
		[ParseValue]
		public ulong NumberOfBlocks
		{
			get { return m_numberofblocks; }
			set { m_numberofblocks = value; }
		}

		private string m_pnpdeviceid;
		[ParseValue]
		public string PNPDeviceID
		{
			get { return m_pnpdeviceid; }
			set { m_pnpdeviceid = value; }
		}

		private ushort[] m_powermanagementcapabilities;
		[ParseValue]
		public ushort[] PowerManagementCapabilities
		{
			get { return m_powermanagementcapabilities; }
			set { m_powermanagementcapabilities = value; }
		}

		private bool m_powermanagementsupported;
		[ParseValue]
		public bool PowerManagementSupported
		{
			get { return m_powermanagementsupported; }
			set { m_powermanagementsupported = value; }
		}

		private string m_providername;
		[ParseValue]
		public string ProviderName
		{
			get { return m_providername; }
			set { m_providername = value; }
		}

		private string m_purpose;
		[ParseValue]
		public string Purpose
		{
			get { return m_purpose; }
			set { m_purpose = value; }
		}

		private ulong m_size;
		[ParseValue]
		public ulong Size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		private string m_status;
		[ParseValue]
		public string Status
		{
			get { return m_status; }
			set { m_status = value; }
		}

		private WmiStatusInfo m_statusinfo;
		[ParseValue]
		public WmiStatusInfo StatusInfo
		{
			get { return m_statusinfo; }
			set { m_statusinfo = value; }
		}

		private bool m_supportsfilebasedcompression;
		[ParseValue]
		public bool SupportsFileBasedCompression
		{
			get { return m_supportsfilebasedcompression; }
			set { m_supportsfilebasedcompression = value; }
		}

		private string m_systemcreationclassname;
		[ParseValue]
		public string SystemCreationClassName
		{
			get { return m_systemcreationclassname; }
			set { m_systemcreationclassname = value; }
		}

		private string m_systemname;
		[ParseValue]
		public string SystemName
		{
			get { return m_systemname; }
			set { m_systemname = value; }
		}

		private string m_volumename;
		[ParseValue]
		public string VolumeName
		{
			get { return m_volumename; }
			set { m_volumename = value; }
		}

		private string m_volumeserialnumber;
		[ParseValue]
		public string VolumeSerialNumber
		{
			get { return m_volumeserialnumber; }
			set { m_volumeserialnumber = value; }
		}

		#endregion // WMI Properties
    }
}
