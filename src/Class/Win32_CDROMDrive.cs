namespace Sage.Instrumenting.Class
{
	using System;
	using System.Text;
	using System.Management;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	
	using Sage.Parser;
	using Sage.Instrumenting.Interface;
	
	/// <summary>
	/// Represents an instance of the Windows Management Instrumentation
	/// Win32_CDROMDrive class, which provides information about a specific
	/// CD-ROM drive and functions to Eject(), Close(), and StartChangeListener(),
	/// in addition to insert and eject event handling capabilities.
	/// NOTE: This class only abides by ASCII encoding as MCI (which is used
	/// to eject/close the tray) only works with ASCII encoded strings. Using
	/// any other encoding will result in undefined behavior.
	/// </summary>
	public class Win32_CDROMDrive : BaseWmiObject
	{
		#region Enumeration Declarations
		
		
		/// <summary>
		/// Values mirror the numeric codes WMI reports for Availability; NULL_ENUM_VALUE sits at 0
		/// because no real code uses it.
		/// </summary>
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
			NULL_ENUM_VALUE = 0
		}
		
		/// <summary>
		/// Unlike the other enums, 0 is a real value here, so NULL_ENUM_VALUE takes 13, one past
		/// the last defined capability.
		/// </summary>
		public enum WmiCapability : ushort
		{
			Unknown0 = 0,
			Other0 = 1,
			Sequential_Access = 2,
			Random_Access = 3,
			Supports_Writing = 4,
			Encryption = 5,
			Compression = 6,
			Supports_Removeable_Media = 7,
			Manual_Cleaning = 8,
			Automatic_Cleaning = 9,
			SMART_Notification = 10,
			Supports_Dual_Sided_Media = 11,
			Predismount_Eject_Not_Required = 12,
			NULL_ENUM_VALUE = 13
		}
		
		/// <summary>
		/// NULL_ENUM_VALUE is 0 because the reported status codes start at 1.
		/// </summary>
		public enum WmiStatusInfo : ushort
		{
			Other0 = 1,
			Unknown0 = 2,
			Enabled = 3,
			Disabled = 4,
			Not_Applicable = 5,
			NULL_ENUM_VALUE = 0
		}
		
		#endregion
		
		#region Class Members
		
		private WmiAvailability m_availability;
		private WmiCapability[] m_capabilities;
		private string[] m_capabilitydescriptions;
		private string m_caption;
		private string m_compressionmethod;
		private uint m_configmanagererrorcode;
		private bool m_configmanageruserconfig;
		private string m_creationclassname;
		private ulong m_defaultblocksize;
		private string m_description;
		private string m_deviceid;
		private string m_drive;
		private bool m_driveintegrity;
		private bool m_errorcleared;
		private string m_errordescription;
		private string m_errormethodology;
		private ushort m_filesystemflags;
		private uint m_filesystemflagsex;
		private string m_id;
		private System.DateTime m_installdate;
		private uint m_lasterrorcode;
		private string m_manufacturer;
		private ulong m_maxblocksize;
		private uint m_maximumcomponentlength;
		private ulong m_maxmediasize;
		private bool m_medialoaded;
		private string m_mediatype;
		private string m_mfrassignedrevisionlevel;
		private ulong m_minblocksize;
		private string m_name;
		private bool m_needscleaning;
		private uint m_numberofmediasupported;
		private string m_pnpdeviceid;
		private ushort[] m_powermanagementcapabilities;
		private bool m_powermanagementsupported;
		private string m_revisionlevel;
		private uint m_scsibus;
		private ushort m_scsilogicalunit;
		private ushort m_scsiport;
		private ushort m_scsitargetid;
		private ulong m_size;
		private string m_status;
		private WmiStatusInfo m_statusinfo;
		private string m_systemcreationclassname;
		private string m_systemname;
		private double m_transferrate;
		private string m_volumename;
		private string m_volumeserialnumber;

		/// <summary>
		/// Backing delegate for DeviceChanged; null until a handler is added.
		/// </summary>
		private Win32_CDROMDriveChanged deviceChanged;
		
		/// <summary>
		/// Stays null until StartChangeListener runs, and is set back to null by
		/// StopChangeListener, so null means no listener is running.
		/// </summary>
		private ManagementEventWatcher m_eventWatcher = null;

		#endregion

		#region Class Constructors
		
		/// <summary>
		/// The base class is given the ManagementObject; the properties marked ParseValue are
		/// expected to be filled from it.
		/// </summary>
		public Win32_CDROMDrive(System.Management.ManagementObject mo) : base(mo) {}
		
		#endregion
		
		#region Class Properties
		
		/// <summary>
		/// ParseValue marks each property below as one to read from the WMI object, so a property's
		/// name must match the WMI property name it holds.
		/// </summary>
		[ParseValue]
		public WmiAvailability Availability
		{
			get
			{
				return m_availability;
			}
			set
			{
				m_availability = value;
			}
		}
		
		
		[ParseValue]
		public WmiCapability[] Capabilities
		{
			get
			{
				return m_capabilities;
			}
			set
			{
				m_capabilities = value;
			}
		}
		
		
		[ParseValue]
		public System.String[] CapabilityDescriptions
		{
			get
			{
				return m_capabilitydescriptions;
			}
			set
			{
				m_capabilitydescriptions = value;
			}
		}
		
		
		[ParseValue]
		public string Caption
		{
			get
			{
				return m_caption;
			}
			set
			{
				m_caption = value;
			}
		}
		
		
		[ParseValue]
		public string CompressionMethod
		{
			get
			{
				return m_compressionmethod;
			}
			set
			{
				m_compressionmethod = value;
			}
		}
		
		
		[ParseValue]
		public uint ConfigManagerErrorCode
		{
			get
			{
				return m_configmanagererrorcode;
			}
			set
			{
				m_configmanagererrorcode = value;
			}
		}
		
		
		[ParseValue]
		public bool ConfigManagerUserConfig
		{
			get
			{
				return m_configmanageruserconfig;
			}
			set
			{
				m_configmanageruserconfig = value;
			}
		}
		
		
		[ParseValue]
		public string CreationClassName
		{
			get
			{
				return m_creationclassname;
			}
			set
			{
				m_creationclassname = value;
			}
		}
		
		
		[ParseValue]
		public ulong DefaultBlockSize
		{
			get
			{
				return m_defaultblocksize;
			}
			set
			{
				m_defaultblocksize = value;
			}
		}
		
		
		[ParseValue]
		public string Description
		{
			get
			{
				return m_description;
			}
			set
			{
				m_description = value;
			}
		}
		
		
		[ParseValue]
		public string DeviceID
		{
			get
			{
				return m_deviceid;
			}
			set
			{
				m_deviceid = value;
			}
		}
		
		
		[ParseValue]
		public string Drive
		{
			get
			{
				return m_drive;
			}
			set
			{
				m_drive = value;
			}
		}
		
		
		[ParseValue]
		public bool DriveIntegrity
		{
			get
			{
				return m_driveintegrity;
			}
			set
			{
				m_driveintegrity = value;
			}
		}
		
		
		[ParseValue]
		public bool ErrorCleared
		{
			get
			{
				return m_errorcleared;
			}
			set
			{
				m_errorcleared = value;
			}
		}
		
		
		[ParseValue]
		public string ErrorDescription
		{
			get
			{
				return m_errordescription;
			}
			set
			{
				m_errordescription = value;
			}
		}
		
		
		[ParseValue]
		public string ErrorMethodology
		{
			get
			{
				return m_errormethodology;
			}
			set
			{
				m_errormethodology = value;
			}
		}
		
		
		[ParseValue]
		public ushort FileSystemFlags
		{
			get
			{
				return m_filesystemflags;
			}
			set
			{
				m_filesystemflags = value;
			}
		}
		
		
		[ParseValue]
		public uint FileSystemFlagsEx
		{
			get
			{
				return m_filesystemflagsex;
			}
			set
			{
				m_filesystemflagsex = value;
			}
		}
		
		
		[ParseValue]
		public string Id
		{
			get
			{
				return m_id;
			}
			set
			{
				m_id = value;
			}
		}
		
		
		/// <summary>
		/// A missing WMI install date leaves this at DateTime.MinValue rather than null, since
		/// DateTime is a value type.
		/// </summary>
		[ParseValue]
		public System.DateTime InstallDate
		{
			get
			{
				return m_installdate;
			}
			set
			{
				m_installdate = value;
			}
		}
		
		[ParseValue]
		public uint LastErrorCode
		{
			get
			{
				return m_lasterrorcode;
			}
			set
			{
				m_lasterrorcode = value;
			}
		}
		
		
		[ParseValue]
		public string Manufacturer
		{
			get
			{
				return m_manufacturer;
			}
			set
			{
				m_manufacturer = value;
			}
		}
		
		
		[ParseValue]
		public ulong MaxBlockSize
		{
			get
			{
				return m_maxblocksize;
			}
			set
			{
				m_maxblocksize = value;
			}
		}
		
		
		[ParseValue]
		public uint MaximumComponentLength
		{
			get
			{
				return m_maximumcomponentlength;
			}
			set
			{
				m_maximumcomponentlength = value;
			}
		}
		
		
		[ParseValue]
		public ulong MaxMediaSize
		{
			get
			{
				return m_maxmediasize;
			}
			set
			{
				m_maxmediasize = value;
			}
		}
		
		
		[ParseValue]
		public bool MediaLoaded
		{
			get
			{
				return m_medialoaded;
			}
			set
			{
				m_medialoaded = value;
			}
		}
		
		
		[ParseValue]
		public string MediaType
		{
			get
			{
				return m_mediatype;
			}
			set
			{
				m_mediatype = value;
			}
		}
		
		
		[ParseValue]
		public string MfrAssignedRevisionLevel
		{
			get
			{
				return m_mfrassignedrevisionlevel;
			}
			set
			{
				m_mfrassignedrevisionlevel = value;
			}
		}
		
		
		[ParseValue]
		public ulong MinBlockSize
		{
			get
			{
				return m_minblocksize;
			}
			set
			{
				m_minblocksize = value;
			}
		}
		
		
		[ParseValue]
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}
		
		
		[ParseValue]
		public bool NeedsCleaning
		{
			get
			{
				return m_needscleaning;
			}
			set
			{
				m_needscleaning = value;
			}
		}
		
		
		[ParseValue]
		public uint NumberOfMediaSupported
		{
			get
			{
				return m_numberofmediasupported;
			}
			set
			{
				m_numberofmediasupported = value;
			}
		}
		
		
		[ParseValue]
		public string PNPDeviceID
		{
			get
			{
				return m_pnpdeviceid;
			}
			set
			{
				m_pnpdeviceid = value;
			}
		}
		
		
		[ParseValue]
		public ushort[] PowerManagementCapabilities
		{
			get
			{
				return m_powermanagementcapabilities;
			}
			set
			{
				m_powermanagementcapabilities = value;
			}
		}
		
		
		[ParseValue]
		public bool PowerManagementSupported
		{
			get
			{
				return m_powermanagementsupported;
			}
			set
			{
				m_powermanagementsupported = value;
			}
		}
		
		
		[ParseValue]
		public string RevisionLevel
		{
			get
			{
				return m_revisionlevel;
			}
			set
			{
				m_revisionlevel = value;
			}
		}
		
		
		[ParseValue]
		public uint SCSIBus
		{
			get
			{
				return m_scsibus;
			}
			set
			{
				m_scsibus = value;
			}
		}
		
		
		[ParseValue]
		public ushort SCSILogicalUnit
		{
			get
			{
				return m_scsilogicalunit;
			}
			set
			{
				m_scsilogicalunit = value;
			}
		}
		
		
		[ParseValue]
		public ushort SCSIPort
		{
			get
			{
				return m_scsiport;
			}
			set
			{
				m_scsiport = value;
			}
		}
		
		
		[ParseValue]
		public ushort SCSITargetId
		{
			get
			{
				return m_scsitargetid;
			}
			set
			{
				m_scsitargetid = value;
			}
		}
		
		
		[ParseValue]
		public ulong Size
		{
			get
			{
				return m_size;
			}
			set
			{
				m_size = value;
			}
		}
		
		
		[ParseValue]
		public string Status
		{
			get
			{
				return m_status;
			}
			set
			{
				m_status = value;
			}
		}
		
		
		[ParseValue]
		public WmiStatusInfo StatusInfo
		{
			get
			{
				return m_statusinfo;
			}
			set
			{
				m_statusinfo = value;
			}
		}
		
		
		[ParseValue]
		public string SystemCreationClassName
		{
			get
			{
				return m_systemcreationclassname;
			}
			set
			{
				m_systemcreationclassname = value;
			}
		}
		
		
		[ParseValue]
		public string SystemName
		{
			get
			{
				return m_systemname;
			}
			set
			{
				m_systemname = value;
			}
		}
		
		
		[ParseValue]
		public double TransferRate
		{
			get
			{
				return m_transferrate;
			}
			set
			{
				m_transferrate = value;
			}
		}
		
		
		[ParseValue]
		public string VolumeName
		{
			get
			{
				return m_volumename;
			}
			set
			{
				m_volumename = value;
			}
		}
		
		
		[ParseValue]
		public string VolumeSerialNumber
		{
			get
			{
				return m_volumeserialnumber;
			}
			set
			{
				m_volumeserialnumber = value;
			}
		}

		#endregion
		
		#region Events
		
		/// <summary>
		/// Occurs when the tray of the CDROM has gone from a closed to open state,
		/// or vice versa.
		/// </summary>
		public event Win32_CDROMDriveChanged DeviceChanged
		{
			// Synchronized locks on this instance, so adding and removing handlers from different
			// threads does not lose a subscription.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				deviceChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				deviceChanged -= value;
			}
		}
		
		#endregion

		#region Class Methods

		/// <summary>
		/// Opens the tray of the CD-ROM drive by sending MCI commands.
		/// </summary>
		public void Eject()		
		{
			// MCI takes the bare letter here, with the colon added in the format string below, so
			// the separator is stripped first.
			string driveLetter = InstrumentingIOFuncts.GetDriveLetter(this.Drive, false);
			// The alias is built from the letter, e.g. drive "D" gives "driveD", so each drive
			// opens under its own MCI device name.
			string alias = String.Format("drive{0}", driveLetter);
			// The device must be opened under the alias before the door command can refer to it,
			// and is closed after it so the alias is free again; return codes are ignored, so a
			// failed open or door command goes unreported.
			mciSendString(String.Format("open {0}: type CDAudio alias {1}", driveLetter, alias), null, 0, IntPtr.Zero);
			mciSendString(String.Format("set {0} door open", alias), null, 0, IntPtr.Zero);
			mciSendString(String.Format("close {0}", alias), null, 0, IntPtr.Zero);
		}
		
		/// <summary>
		/// Closes the tray of the CD-ROM drive by sending MCI commands.
		/// </summary>
		public void Close()
		{
			// Same open-then-set order as Eject; only the door state differs.
			string driveLetter = InstrumentingIOFuncts.GetDriveLetter(this.Drive, false);
			string alias = String.Format("drive{0}", driveLetter);
			mciSendString(String.Format("open {0}: type CDAudio alias {1}", driveLetter, alias), null, 0, IntPtr.Zero);
			mciSendString(String.Format("set {0} door closed", alias), null, 0, IntPtr.Zero);
			mciSendString(String.Format("close {0}", alias), null, 0, IntPtr.Zero);
		}

		/// <summary>
		/// Starts listening for the Win32_CDROMDrive to be changed in some way, fires
		/// DeviceChanged event (accessible via "DeviceChanged" event) when
		/// changed in some specific ways (such as being inserted or ejected)
		/// </summary>
		public void StartChangeListener()
		{
			// A second call while a watcher exists does nothing, so only one watcher is ever
			// started per instance.
			if (m_eventWatcher == null)
			{
				WqlEventQuery query = new WqlEventQuery();
				query.EventClassName = "__InstanceModificationEvent";
				// WITHIN 3 asks WMI to poll every three seconds, so a disc change can be reported
				// up to about that late.
				query.WithinInterval = new TimeSpan(0, 0, 3);
				// The condition matches this drive only, and both insertion and ejection.
				query.Condition = string.Format("TargetInstance ISA 'Win32_CDROMDrive' and TargetInstance.Drive = '{0}'", this.Drive);
				// The watcher uses this object's own scope, so a remote drive is watched on its
				// own machine.
				m_eventWatcher = new ManagementEventWatcher(WmiManagementObj.Scope, query);
				m_eventWatcher.EventArrived += new EventArrivedEventHandler(Watcher_EventArrived);
				m_eventWatcher.Start();
			}
		}
		
		/// <summary>
		/// Stops listening for Win32_CDROMDrive set changes (CDs inserted, ejected, etc)
		/// </summary>
		public void StopChangeListener()
		{
			if (m_eventWatcher == null)
			{
				return;
			}
			
			// The lock is on the type, shared by all instances, not on this instance.
			lock (typeof(Win32_CDROMDrive))
			{
				// The handler is removed before Stop and Dispose so no late event reaches this
				// object once it is torn down.
				m_eventWatcher.EventArrived -= new EventArrivedEventHandler(Watcher_EventArrived);
				m_eventWatcher.Stop();
				m_eventWatcher.Dispose();
				m_eventWatcher = null;
			}
		}

		/// <summary>
		/// Called whenever m_eventWatcher is changed (i.e a Win32_CDROMDrive instance has been changed)
		/// </summary>
		/// <param name="sender">the Win32_CDROMDrive that changed</param>
		/// <param name="e">the event arguments for the ManagementEventWatcher object</param>
		private void Watcher_EventArrived(object sender, EventArrivedEventArgs e)
		{
			// Events without a TargetInstance are skipped; this runs on a WMI worker thread, not
			// the thread that started the listener.
			if (e.NewEvent.Properties["TargetInstance"] != null)
			{
				this.FireDeviceChanged();
			}
		}
		
		/// <summary>
		/// Raises the DeviceChanged event for this drive, if it has any handlers.
		/// </summary>
			internal void FireDeviceChanged()
		{
			// With no handlers attached, a change is dropped silently.
			if (deviceChanged != null)
			{
				deviceChanged(this, new CDROMDriveChangedEventArgs(this));
			}
		}
		
		/// <summary>
		/// Calls GetDriveLetter(false); which simply returns the drive letter without
		/// the volume separator (i.e ":").
		/// </summary>
		/// <returns>string containing Win32_CDROMDrive's drive letter</returns>
		public string GetDriveLetter()
		{
			return GetDriveLetter(false);
		}
		
		/// <summary>
		/// Retrieves the drive letter associated with the Win32_CDROMDrive
		/// instance. Specify false for includeVolumeSeparator and true for the converse.
		/// </summary>
		/// <param name="includeVolumeSeparator">whether or not to
		/// include the volume separator. Specifying true will include a 
		/// colon character suffixed onto the end of the drive letter.
		/// Specifying false will not.</param>
		/// <returns>A string containing the drive letter of the Win32_CDROMDrive.</returns>
		public string GetDriveLetter(bool includeVolumeSeparator)
		{
			return InstrumentingIOFuncts.GetDriveLetter(this.Drive, includeVolumeSeparator);
		}

		/// <summary>
		/// Pinvoke signature for mciSendStringA, which handles the eject() calls in a C-style
		/// manner.
		/// </summary>
		/// <param name="command">the string to evaluate</param>
		/// <param name="buffer">a builder that will append the return string to the end</param>
		/// <param name="bufferSize">the size of the buffer</param>
		/// <param name="hwndCallback">always IntPtr.Zero</param>
		/// <returns>The two low-order bytes are an error code. The high-order byte is 0.</returns>
		[DllImport("winmm.dll", EntryPoint="mciSendStringA")]
			private static extern int mciSendString(string command, StringBuilder buffer, int bufferSize, IntPtr hwndCallback);
		
		#endregion
	}
}
