using System;
using System.Management;
using Sage.Parser;

namespace Sage.Instrumenting.Class
{
    /// <summary>
    /// Encapsulates the instrumenting class Win32_ComputerSystem from WMI.
    /// Instrumentation class representing the real computer system within a Windows environment.
    /// </summary>
    public class Win32_ComputerSystem : BaseWmiObject
    {
        #region Member Variables
        /// <summary>
        /// Each field below backs exactly one property of the same name, and the accessors add no
        /// logic. Numeric and bool fields read as zero or false until set. String and array fields
        /// read as null until set.
        /// </summary>
        private UInt16 m_adminpasswordstatus;
        private bool m_automaticresetbootoption;
        private bool m_automaticresetcapability;
        private UInt16 m_bootoptiononlimit;
        private UInt16 m_bootoptiononwatchdog;
        private bool m_bootromsupported;
        private string m_bootupstate;
        private string m_caption;
        private UInt16 m_chassisbootupstate;
        private string m_creationclassname;
        /// <summary>
        /// Signed, unlike the other 16-bit fields, so negative values can be stored without
        /// wrapping.
        /// </summary>
        private Int16 m_currenttimezone;
        private bool m_daylightineffect;
        private string m_description;
        private string m_domain;
        private UInt16 m_domainrole;
        private UInt16 m_frontpanelresetstatus;
        private bool m_infraredsupported;
        /// <summary>
        /// The array fields hold whatever reference is assigned, with no copy made. Callers that
        /// change an element change it for everyone who shares that reference.
        /// </summary>
        private string[] m_initialloadinfo;
        /// <summary>
        /// DateTime is a value type, so an unset InstallDate reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        private DateTime m_installdate;
        private UInt16 m_keyboardpasswordstatus;
        private string m_lastloadinfo;
        private string m_manufacturer;
        private string m_model;
        private string m_name;
        private string m_nameformat;
        private bool m_networkservermodeenabled;
        /// <summary>
        /// Unsigned 32-bit field, so the stored count can never be negative.
        /// </summary>
        private UInt32 m_numberofprocessors;
        /// <summary>
        /// Raw bytes are kept as assigned. This class does not interpret them.
        /// </summary>
        private byte[] m_oemlogobitmap;
        private string[] m_oemstringarray;
        /// <summary>
        /// The only 64-bit signed field. Other code that copies it into a narrower type must handle
        /// the full Int64 range.
        /// </summary>
        private Int64 m_pauseafterreset;
        private UInt16[] m_powermanagementcapabilities;
        private bool m_powermanagementsupported;
        private UInt16 m_poweronpasswordstatus;
        private UInt16 m_powerstate;
        private UInt16 m_powersupplystate;
        private string m_primaryownercontact;
        private string m_primaryownername;
        private UInt16 m_resetcapability;
        private Int16 m_resetcount;
        private Int16 m_resetlimit;
        private string[] m_roles;
        private string m_status;
        private string[] m_supportcontactdescription;
        private UInt16 m_systemstartupdelay;
        private string[] m_systemstartupoptions;
        /// <summary>
        /// A single byte, so only values 0 through 255 can be stored.
        /// </summary>
        private byte m_systemstartupsetting;
        private string m_systemtype;
        private UInt16 m_thermalstate;
        /// <summary>
        /// Byte count used by GetNumMegabytesRam. Changing its type or unit changes that result.
        /// </summary>
        private UInt64 m_totalphysicalmemory;
        private string m_username;
        private UInt16 m_wakeuptype;
        #endregion

        /// <summary>
        /// Constructor for an instance of Win32_ComputerSystem using the specified ManagementObject.
        /// </summary>
        /// <param name="mo">ManagementObject representing the instrumenting class Win32_ComputerSystem from WMI</param>
        public Win32_ComputerSystem(ManagementObject mo) : base(mo) { }

        #region Properties

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property AdminPasswordStatus for more info.
        /// </summary>
        [ParseValueAttribute]
        public UInt16 AdminPasswordStatus
        {
            // Plain pass-through accessor. The same pattern repeats for every property below, and
            // none of the setters validates its value.
            get { return m_adminpasswordstatus; }
            set { m_adminpasswordstatus = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property AutomaticResetBootOption for more info.
        /// </summary>
        [ParseValueAttribute]
        public bool AutomaticResetBootOption
        {
            get { return m_automaticresetbootoption; }
            set { m_automaticresetbootoption = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property AutomaticResetCapability for more info.
        /// </summary>
        [ParseValueAttribute]
        public bool AutomaticResetCapability
        {
            get { return m_automaticresetcapability; }
            set { m_automaticresetcapability = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property BootOptionOnLimit for more info.
        /// </summary>
        [ParseValueAttribute]
        public UInt16 BootOptionOnLimit
        {
            get { return m_bootoptiononlimit; }
            set { m_bootoptiononlimit = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property BootOptionOnWatchDog for more info.
        /// </summary>
        [ParseValueAttribute]
        public UInt16 BootOptionOnWatchDog
        {
            get { return m_bootoptiononwatchdog; }
            set { m_bootoptiononwatchdog = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property BootROMSupported for more info.
        /// </summary>
        [ParseValueAttribute]
        public bool BootROMSupported
        {
            get { return m_bootromsupported; }
            set { m_bootromsupported = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property BootupState for more info.
        /// </summary>
        [ParseValueAttribute]
        public string BootupState
        {
            get { return m_bootupstate; }
            set { m_bootupstate = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property Caption for more info.
        /// </summary>
        [ParseValueAttribute]
        public string Caption
        {
            get { return m_caption; }
            set { m_caption = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property ChassisBootupState for more info.
        /// </summary>
        [ParseValueAttribute]
        public UInt16 ChassisBootupState
        {
            get { return m_chassisbootupstate; }
            set { m_chassisbootupstate = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property CreationClassName for more info.
        /// </summary>
        [ParseValueAttribute]
        public string CreationClassName
        {
            get { return m_creationclassname; }
            set { m_creationclassname = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property CurrentTimeZone for more info.
        /// </summary>
        [ParseValueAttribute]
        public Int16 CurrentTimeZone
        {
            get { return m_currenttimezone; }
            set { m_currenttimezone = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property DaylightInEffect for more info.
        /// </summary>
        [ParseValueAttribute]
        public bool DaylightInEffect
        {
            get { return m_daylightineffect; }
            set { m_daylightineffect = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property Description for more info.
        /// </summary>
        [ParseValueAttribute]
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property Domain for more info.
        /// </summary>
        [ParseValueAttribute]
        public string Domain
        {
            get { return m_domain; }
            set { m_domain = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property DomainRole for more info.
        /// </summary>
        [ParseValueAttribute]
        public UInt16 DomainRole
        {
            get { return m_domainrole; }
            set { m_domainrole = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property FrontPanelResetStatus for more info.
        /// </summary>
        [ParseValueAttribute]
        public UInt16 FrontPanelResetStatus
        {
            get { return m_frontpanelresetstatus; }
            set { m_frontpanelresetstatus = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property InfraredSupported for more info.
        /// </summary>
        [ParseValueAttribute]
        public bool InfraredSupported
        {
            get { return m_infraredsupported; }
            set { m_infraredsupported = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property InitialLoadInfo for more info.
        /// </summary>
        [ParseValueAttribute]
        public string[] InitialLoadInfo
        {
            // Returns the stored array reference itself, not a copy.
            get { return m_initialloadinfo; }
            set { m_initialloadinfo = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property InstallDate for more info.
        /// </summary>
        [ParseValueAttribute]
        public DateTime InstallDate
        {
            // Reads as DateTime.MinValue unless a value was assigned.
            get { return m_installdate; }
            set { m_installdate = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property KeyboardPasswordStatus for more info.
        /// </summary>
        [ParseValueAttribute]
        public UInt16 KeyboardPasswordStatus
        {
            get { return m_keyboardpasswordstatus; }
            set { m_keyboardpasswordstatus = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property LastLoadInfo for more info.
        /// </summary>
        [ParseValueAttribute]
        public string LastLoadInfo
        {
            get { return m_lastloadinfo; }
            set { m_lastloadinfo = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property Manufacturer for more info.
        /// </summary>
        [ParseValueAttribute]
        public string Manufacturer
        {
            get { return m_manufacturer; }
            set { m_manufacturer = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property Model for more info.
        /// </summary>
        [ParseValueAttribute]
        public string Model
        {
            get { return m_model; }
            set { m_model = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property Name for more info.
        /// </summary>
        [ParseValueAttribute]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property NameFormat for more info.
        /// </summary>
        [ParseValueAttribute]
        public string NameFormat
        {
            get { return m_nameformat; }
            set { m_nameformat = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property NetworkServerModeEnabled for more info.
        /// </summary>
        [ParseValueAttribute]
        public bool NetworkServerModeEnabled
        {
            get { return m_networkservermodeenabled; }
            set { m_networkservermodeenabled = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property NumberOfProcessors for more info.
        /// </summary>
        [ParseValueAttribute]
        public UInt32 NumberOfProcessors
        {
            get { return m_numberofprocessors; }
            set { m_numberofprocessors = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property OEMLogoBitmap for more info.
        /// </summary>
        [ParseValueAttribute]
        public byte[] OEMLogoBitmap
        {
            // Returns the stored byte array reference, which may be null.
            get { return m_oemlogobitmap; }
            set { m_oemlogobitmap = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property OEMStringArray for more info.
        /// </summary>
        [ParseValueAttribute]
        public string[] OEMStringArray
        {
            get { return m_oemstringarray; }
            set { m_oemstringarray = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property PauseAfterReset for more info.
        /// </summary>
        [ParseValueAttribute]
        public Int64 PauseAfterReset
        {
            get { return m_pauseafterreset; }
            set { m_pauseafterreset = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property PowerManagementCapabilities for more info.
        /// </summary>
        [ParseValueAttribute]
        public UInt16[] PowerManagementCapabilities
        {
            // Returns the stored array reference, which may be null when nothing was assigned.
            get { return m_powermanagementcapabilities; }
            set { m_powermanagementcapabilities = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property PowerManagementSupported for more info.
        /// </summary>
        [ParseValueAttribute]
        public bool PowerManagementSupported
        {
            get { return m_powermanagementsupported; }
            set { m_powermanagementsupported = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property PowerOnPasswordStatus for more info.
        /// </summary>
        [ParseValueAttribute]
        public UInt16 PowerOnPasswordStatus
        {
            get { return m_poweronpasswordstatus; }
            set { m_poweronpasswordstatus = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property PowerState for more info.
        /// </summary>
        [ParseValueAttribute]
        public UInt16 PowerState
        {
            get { return m_powerstate; }
            set { m_powerstate = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property PowerSupplyState for more info.
        /// </summary>
        [ParseValueAttribute]
        public UInt16 PowerSupplyState
        {
            get { return m_powersupplystate; }
            set { m_powersupplystate = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property PrimaryOwnerContact for more info.
        /// </summary>
        [ParseValueAttribute]
        public string PrimaryOwnerContact
        {
            get { return m_primaryownercontact; }
            set { m_primaryownercontact = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property PrimaryOwnerName for more info.
        /// </summary>
        [ParseValueAttribute]
        public string PrimaryOwnerName
        {
            get { return m_primaryownername; }
            set { m_primaryownername = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property ResetCapability for more info.
        /// </summary>
        [ParseValueAttribute]
        public UInt16 ResetCapability
        {
            get { return m_resetcapability; }
            set { m_resetcapability = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property ResetCount for more info.
        /// </summary>
        [ParseValueAttribute]
        public Int16 ResetCount
        {
            get { return m_resetcount; }
            set { m_resetcount = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property ResetLimit for more info.
        /// </summary>
        [ParseValueAttribute]
        public Int16 ResetLimit
        {
            get { return m_resetlimit; }
            set { m_resetlimit = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property Roles for more info.
        /// </summary>
        [ParseValueAttribute]
        public string[] Roles
        {
            get { return m_roles; }
            set { m_roles = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property Status for more info.
        /// </summary>
        [ParseValueAttribute]
        public string Status
        {
            get { return m_status; }
            set { m_status = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property SupportContactDescription for more info.
        /// </summary>
        [ParseValueAttribute]
        public string[] SupportContactDescription
        {
            get { return m_supportcontactdescription; }
            set { m_supportcontactdescription = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property SystemStartupDelay for more info.
        /// </summary>
        [ParseValueAttribute]
        public UInt16 SystemStartupDelay
        {
            get { return m_systemstartupdelay; }
            set { m_systemstartupdelay = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property SystemStartupOptions for more info.
        /// </summary>
        [ParseValueAttribute]
        public string[] SystemStartupOptions
        {
            get { return m_systemstartupoptions; }
            set { m_systemstartupoptions = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property SystemStartupSetting for more info.
        /// </summary>
        [ParseValueAttribute]
        public byte SystemStartupSetting
        {
            get { return m_systemstartupsetting; }
            set { m_systemstartupsetting = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property SystemType for more info.
        /// </summary>
        [ParseValueAttribute]
        public string SystemType
        {
            get { return m_systemtype; }
            set { m_systemtype = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property ThermalState for more info.
        /// </summary>
        [ParseValueAttribute]
        public UInt16 ThermalState
        {
            get { return m_thermalstate; }
            set { m_thermalstate = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property TotalPhysicalMemory for more info.
        /// </summary>
        [ParseValueAttribute]
        public UInt64 TotalPhysicalMemory
        {
            // Input to GetNumMegabytesRam. A value of zero makes that method return 0.
            get { return m_totalphysicalmemory; }
            set { m_totalphysicalmemory = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property UserName for more info.
        /// </summary>
        [ParseValueAttribute]
        public string UserName
        {
            get { return m_username; }
            set { m_username = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ComputerSystem, property WakeUpType for more info.
        /// </summary>
        [ParseValueAttribute]
        public UInt16 WakeUpType
        {
            get { return m_wakeuptype; }
            set { m_wakeuptype = value; }
        }

        /// <summary>
        /// Converts TotalPhysicalMemory from bytes to decimal megabytes (divides by 1,000,000, not
        /// 1,048,576). The division truncates, so 8,589,934,592 bytes gives 8589.
        /// </summary>
        public Int64 GetNumMegabytesRam()
        {
            // TotalPhysicalMemory is unsigned, so this test only matches zero, for example when
            // the property was never filled. In that case the method returns 0.
            if (TotalPhysicalMemory <= 0)
                return 0;

            // Both operands are UInt64, so the division is done before the cast to Int64. The
            // quotient is at most about 1.8e13, so the cast cannot overflow.
            return (Int64)(TotalPhysicalMemory / 1000000);
        }

        #endregion
    }
}
