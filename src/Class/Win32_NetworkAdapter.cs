/*
 * Wraps one Win32_NetworkAdapter instance returned by WMI, exposing its properties as typed values
 * and its Enable and Disable methods. Win32_NetworkAdapterCollection's fill runs SELECT * FROM
 * Win32_NetworkAdapter and builds one of these for each returned ManagementObject through the
 * single-argument constructor. It then hands each one to PropertyFuncts.RefreshProperties along
 * with that ManagementObject and the class's property names. The base Refresh makes the same call
 * later, after re-reading the object. Enable and Disable go through the base InvokeMethod, which
 * swallows any exception and reports it only as a false flag.
 */
using System;
using Sage.Parser;
using System.Management;

namespace Sage.Instrumenting.Class
{
	/// <summary>
	/// Represents the WMI class Win32_NetworkAdapter
	/// </summary>
	public class Win32_NetworkAdapter : BaseWmiObject
	{
		#region Construction

		/// <summary>
		/// The collection creates instances through Activator.CreateInstance with exactly one
		/// ManagementObject argument, so this public signature must stay as it is; a null object
		/// makes the base constructor throw ArgumentNullException.
		/// </summary>
		public Win32_NetworkAdapter(ManagementObject mo) : base (mo)
		{}
		#endregion Construction


		#region Constants, Enum Definitions

		/// <summary>
		/// The underlying type is ushort, so any value from 0 to 65535 converts without error; a
		/// value past Firewire (13) just has no member name and prints as its number.
		/// </summary>
		public enum NetworkAdapterTypeId : ushort
		{
			Ethernet8023 = 0,
			TokenRing8025 = 1,
			Fddi = 2,
			Wan = 3,
			LocalTalk = 4,
			EthernetDixHeader = 5,
			ArcNet = 6,
			ArcNet8782 = 7,
			Atm = 8,
			Wireless = 9,
			InfraredWireless = 10,
			Bpc = 11,
			CoWan = 12,
			Firewire = 13,
		}

		/// <summary>
		/// Members start at 1, so the default 0 held by an unfilled m_availability field matches no
		/// member.
		/// </summary>
		public enum NetworkAvailability : ushort
		{
			Other = 1,
			Unknown = 2,
			RunningFullPower = 3,
			Warning = 4,
			InTest = 5,
			NotApplicable = 6,
			PowerOff = 7,
			OffLine = 8,
			OffDuty = 9,
			Degraded = 10,
			NotInstalled = 11,
			InstallError = 12,
			PowerSaveUnknown = 13,
			PowerSaveLowPowerMode = 14,
			PowerSaveStandby = 15,
			PowerCycle = 16,
			PowerSaveWarning = 17,
		}

		/// <summary>
		/// This is the one enum here backed by uint rather than ushort; its default 0 is DeviceOk,
		/// so an adapter whose value was never filled reads as healthy.
		/// </summary>
		public enum NetworkConfigManagerErrorCode : uint
		{
			DeviceOk = 0,
			DeviceConfigNOk = 1,
			DriverLoadError = 2,
			DriverCorrupted = 3,
			DeviceNotWorking = 4,
			DriverResource = 5,
			BootConfiguration = 6,
			CannotFilter = 7,
			DriverLoaderMissing = 8,
			Firmware = 9,
			DeviceCannotStart = 10,
			DeviceFailed = 11,
			NotEnoughFreeResources = 12,
			CannotVerifyDeviceResources = 13,
			ComputerRestarted = 14,
			ReEnumeration = 15,
			IdentifyResources = 16,
			RequestUnknownResource = 17,
			DriversReinstall = 18,
			VxdLoader = 19,
			RegistryCorrupt = 20,
			SystemFailure1 = 21,
			DeviceDisabled = 22,
			SystemFailure2 = 23,
			DeviceNotPresent = 24,
			WindowsConfiguringDevice1 = 25,
			WindowsConfiguringDevice2 = 26,
			DeviceValidLogConfiguration = 27,
			DeviceDriversNotInstalled = 28,
			FirmwareProvideRequiredResources = 29,
			DeviceIrq = 30,
			WindowsLoadDeviceDrivers = 31,
		}

		/// <summary>
		/// The default 0 is Disconnected, so an unfilled field cannot be told apart from a real
		/// disconnected reading.
		/// </summary>
		public enum NetworkConnectionStatus : ushort
		{
			Disconnected = 0,
			Connecting = 1,
			Connected = 2,
			Disconnecting = 3,
			HardwareNotPresent = 4,
			HardwareDisabled = 5,
			HardwareMalfunction = 6,
			MediaDisconnected = 7,
			Authenticating = 8,
			AuthenticationSucceeded = 9,
			AuthenticationFailed = 10,
			InvalidAddress = 11,
			CredentialsRequired = 12,
		}

		/// <summary>
		/// As with NetworkAvailability, members start at 1, so an unfilled m_statusinfo holds 0,
		/// which matches no member.
		/// </summary>
		public enum LogicalStatusInfo : ushort
		{
			Other = 1,
			Unknown = 2,
			Enabled = 3,
			Disabled = 4,
			NotApplicable = 5,
		}

		#endregion Constants, Enum Definitions


		#region Member Variables

		/// <summary>
		/// Backing fields keep their language defaults until filled: null for strings and arrays,
		/// false for bools, 0 for numbers and enums, and DateTime.MinValue for the two dates.
		/// </summary>
		private string m_adaptertype;
		private Win32_NetworkAdapter.NetworkAdapterTypeId m_adaptertypeid;
		private bool m_autosense;
		private Win32_NetworkAdapter.NetworkAvailability m_availability;
		private string m_caption;
		private Win32_NetworkAdapter.NetworkConfigManagerErrorCode m_configmanagererrorcode;
		private bool m_configmanageruserconfig;
		private string m_creationclassname;
		private string m_description;
		private string m_deviceid;
		private bool m_errorcleared;
		private string m_errordescription;
		private uint m_index;
		private DateTime m_installdate;
		private bool m_installed;
		private uint m_lasterrorcode;
		private string m_macaddress;
		private string m_manufacturer;
		private uint m_maxnumbercontrolled;
		private ulong m_maxspeed;
		private string m_name;
		private string m_netconnectionid;
		private Win32_NetworkAdapter.NetworkConnectionStatus m_netconnectionstatus;
		private string[] m_networkaddresses;
		private string m_permanentaddress;
		private string m_pnpdeviceid;
		private ushort[] m_powermanagementcapabilities;
		private bool m_powermanagementsupported;
		private string m_productname;
		private string m_servicename;
		private ulong m_speed;
		private string m_status;
		private Win32_NetworkAdapter.LogicalStatusInfo m_statusinfo;
		private string m_systemcreationclassname;
		private string m_systemname;
		private DateTime m_timeoflastreset;

		#endregion Member Variables 

		#region ParseValue Properties

		/// <summary>
		/// Each public property carries ParseValue from Sage.Parser and is a plain get and set over
		/// its backing field, with no checks or conversion.
		/// </summary>
		[ParseValue]
		public string AdapterType
		{
			get {return m_adaptertype;}
			set {m_adaptertype = value;}
		}

		/// <summary>
		/// An unfilled value reads as Ethernet8023, because that member is 0.
		/// </summary>
		[ParseValue]
		public NetworkAdapterTypeId AdapterTypeId
		{
			get {return m_adaptertypeid;}
			set {m_adaptertypeid = value;}
		}

		[ParseValue]
		public bool AutoSense
		{
			get {return m_autosense;}
			set {m_autosense = value;}
		}

		[ParseValue]
		public NetworkAvailability Availability
		{
			get {return m_availability;}
			set {m_availability = value;}
		}

		[ParseValue]
		public string Caption
		{
			get {return m_caption;}
			set {m_caption = value;}
		}

		[ParseValue]
		public NetworkConfigManagerErrorCode ConfigManagerErrorCode
		{
			get {return m_configmanagererrorcode;}
			set {m_configmanagererrorcode = value;}
		}

		[ParseValue]
		public bool ConfigManagerUserConfig
		{
			get {return m_configmanageruserconfig;}
			set {m_configmanageruserconfig = value;}
		}

		[ParseValue]
		public string CreationClassName
		{
			get {return m_creationclassname;}
			set {m_creationclassname = value;}
		}

		[ParseValue]
		public string Description
		{
			get {return m_description;}
			set {m_description = value;}
		}

		[ParseValue]
		public string DeviceID
		{
			get {return m_deviceid;}
			set {m_deviceid = value;}
		}

		[ParseValue]
		public bool ErrorCleared
		{
			get {return m_errorcleared;}
			set {m_errorcleared = value;}
		}

		[ParseValue]
		public string ErrorDescription
		{
			get {return m_errordescription;}
			set {m_errordescription = value;}
		}

		[ParseValue]
		public uint Index
		{
			get {return m_index;}
			set {m_index = value;}
		}

		/// <summary>
		/// Stays DateTime.MinValue if it is never set.
		/// </summary>
		[ParseValue]
		public DateTime InstallDate
		{
			get {return m_installdate;}
			set {m_installdate = value;}
		}

		[ParseValue]
		public bool Installed
		{
			get {return m_installed;}
			set {m_installed = value;}
		}

		[ParseValue]
		public uint LastErrorCode
		{
			get {return m_lasterrorcode;}
			set {m_lasterrorcode = value;}
		}

		[ParseValue]
		public string MACAddress
		{
			get {return m_macaddress;}
			set {m_macaddress = value;}
		}

		[ParseValue]
		public string Manufacturer
		{
			get {return m_manufacturer;}
			set {m_manufacturer = value;}
		}

		[ParseValue]
		public uint MaxNumberControlled
		{
			get {return m_maxnumbercontrolled;}
			set {m_maxnumbercontrolled = value;}
		}

		[ParseValue]
		public ulong MaxSpeed
		{
			get {return m_maxspeed;}
			set {m_maxspeed = value;}
		}

		[ParseValue]
		public string Name
		{
			get {return m_name;}
			set {m_name = value;}
		}

		[ParseValue]
		public string NetConnectionID
		{
			get {return m_netconnectionid;}
			set {m_netconnectionid = value;}
		}

		[ParseValue]
		public NetworkConnectionStatus NetConnectionStatus
		{
			get {return m_netconnectionstatus;}
			set {m_netconnectionstatus = value;}
		}

		/// <summary>
		/// The getter returns the stored array itself, so a caller that changes its elements
		/// changes this object's data too.
		/// </summary>
		[ParseValue]
		public string[] NetworkAddresses
		{
			get {return m_networkaddresses;}
			set {m_networkaddresses = value;}
		}

		[ParseValue]
		public string PermanentAddress
		{
			get {return m_permanentaddress;}
			set {m_permanentaddress = value;}
		}

		[ParseValue]
		public string PNPDeviceID
		{
			get {return m_pnpdeviceid;}
			set {m_pnpdeviceid = value;}
		}

		/// <summary>
		/// As with NetworkAddresses, the stored array is handed out and taken in by reference, not
		/// copied.
		/// </summary>
		[ParseValue]
		public ushort[] PowerManagementCapabilities
		{
			get {return m_powermanagementcapabilities;}
			set {m_powermanagementcapabilities = value;}
		}

		[ParseValue]
		public bool PowerManagementSupported
		{
			get {return m_powermanagementsupported;}
			set {m_powermanagementsupported = value;}
		}

		[ParseValue]
		public string ProductName
		{
			get {return m_productname;}
			set {m_productname = value;}
		}

		[ParseValue]
		public string ServiceName
		{
			get {return m_servicename;}
			set {m_servicename = value;}
		}

		[ParseValue]
		public ulong Speed
		{
			get {return m_speed;}
			set {m_speed = value;}
		}

		[ParseValue]
		public string Status
		{
			get {return m_status;}
			set {m_status = value;}
		}

		[ParseValue]
		public LogicalStatusInfo StatusInfo
		{
			get {return m_statusinfo;}
			set {m_statusinfo = value;}
		}

		[ParseValue]
		public string SystemCreationClassName
		{
			get {return m_systemcreationclassname;}
			set {m_systemcreationclassname = value;}
		}

		[ParseValue]
		public string SystemName
		{
			get {return m_systemname;}
			set {m_systemname = value;}
		}

		[ParseValue]
		public DateTime TimeOfLastReset
		{
			get {return m_timeoflastreset;}
			set {m_timeoflastreset = value;}
		}
		#endregion ParseValue Properties


		#region WMI Methods

		/// <summary>
		/// Method to Enable Win32_NetworkAdapter 
		/// </summary>
		/// <returns>Boolean indicating success</returns>
		public bool Enable()
		{
			bool success = false;
			// No arguments are passed. If InvokeMethod hits an exception, success stays false and
			// funcResult is null, and the && below stops before Convert ever sees that null.
			object funcResult = InvokeMethod("Enable", null, out success);
			// True only when the call ran and returned 0, WMI's code for success; any other
			// code is an error.
			return (success && !Convert.ToBoolean(funcResult));
		}

		/// <summary>
		/// Method to Disable Win32_NetworkAdapter 
		/// </summary>
		/// <returns>Boolean indicating success</returns>
		public bool Disable()
		{
			bool success = false;
			// For a returned code of 5, Convert.ToBoolean gives true, which is negated to false,
			// so the caller sees failure with no way to read which code came back.
			object funcResult = InvokeMethod("Disable", null, out success);
			// True only when the call ran and returned 0, WMI's code for success.
			return (success && !Convert.ToBoolean(funcResult));
		}


		#endregion WMI Methods

	}
}
