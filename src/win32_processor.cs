using System;
using System.Management;

using Sage.Parser;

namespace Sage.Instrumenting
{
    namespace Class
    {
        /// <summary>
        /// Typed view of one Win32_Processor instance. The constructor hands the ManagementObject
        /// to the base class, and every property marked ParseValue is filled from the WMI property
        /// of the same name, so a renamed property stops being filled without any error.
        /// </summary>
        public class Win32_Processor : BaseWmiObject
        {
            #region Member Variables
		    /// <summary>
		    /// Backing fields keep WMI's own unsigned widths (uint16, uint32). A wider or signed
		    /// type here would no longer match the value the parser reads for the matching
		    /// property.
		    /// </summary>
		    private System.UInt16 m_addresswidth;	// Data width of the CPU address bus, in bits. For example, a PC uses a 32-bit address bus.
		    private System.UInt16 m_architecture;	// Architecture of the CPU, such as Intel® Pentium® family compatible or MIPS® compatible. The value of 0 indicates that Intel® Pentium® is used; 1 indicates MIPS® is used; 2 indicates Autodesk AutoCAD is used; 3 indicates Alpha® is used; and 6 indicates that IA64 is used. Note: If the data width is 64, then IA64 indicates Intel® Itanium® Processor Family (IPF); if the data width is 32, then IA64 indicates Intel® x86.
		    private System.UInt16 m_availability;	// Availability and status of the device. For example, this property indicates whether the device is running, offline, or in power save mode.
		    private string m_caption;	// Short description of an object—a one-line string. 
            private System.UInt32 m_configmanagererrorcode;	// Win32 Configuration Manager error code. 
            private bool m_configmanageruserconfig;	// If TRUE, the device is using a user-defined configuration. 
            private System.UInt16 m_cpustatus;	// Current status of the processor. In addition to the enumerated values, 0-6 and 8 are reserved.
            private string m_creationclassname;	// Name of the first concrete class to appear in the inheritance chain used in the creation of an instance.
            private System.UInt32 m_currentclockspeed;	// Current speed of the processor, in MHz. 
            /// <summary>
            /// The raw value is kept as it is, with no decoding. Bit 7 chooses between a
            /// tenths-of-a-volt reading in the low seven bits and a set of flag bits. A value of
            /// 0x8C has bit 7 set, and its low bits 0x0C = 12 read as 1.2v.
            /// </summary>
            private System.UInt16 m_currentvoltage;	// Voltage of the processor, in 10ths of a volt. If bit 7 is set, the voltage is that of the bit values of the lower seven bits. If bit 7 is not set, the bit values of the lower seven bits created by setting the appropriate bits are defined as follows: Bit 0 - 5v; Bit 1 - 3.3v; Bit 2 - 2.9v.  All other bit values are reserved.  For example, if the value is 15 (0x0F),  a 2.9v processor is running at 3.3v.  If the processor is running at 2.9v, then the value is 14 (0x0E) which is not possible, according to Intel.  This property only applies if the native voltage of the processor is known and it is different than current voltage. This value is frequently wrong for modern components, since the CPU is capable of setting any voltage.
            private System.UInt16 m_datawidth;	// Data width, in bits, of the processor. A 32-bit processor transfers data 32 bits at a time. 
            private string m_description;	// Description of the object. 
            private string m_deviceid;	// Unique identifier of the processor on the system.
            private bool m_errorcleared;	// If TRUE, the error reported in LastErrorCode is now cleared.
            private string m_errordescription;	// More information about the error recorded in LastErrorCode, and information on any corrective actions that may be taken.
            private System.UInt32 m_extclock;	// External clock frequency, in MHz. If the value is unknown, 0 is used. 
            private System.UInt16 m_family;	// Processor family type. 
            /// <summary>
            /// A non-nullable DateTime cannot show that WMI had no install date. In that case it
            /// keeps default(DateTime), so callers have to treat that value as "not reported".
            /// </summary>
            private DateTime m_installdate;	// Date and time the object was installed. This property does not need a value to indicate that the object is installed.
            private System.UInt32 m_l2cachesize;	// Size of the Level 2 processor cache. A Level 2 cache is an external memory area that has a faster access time than main memory.
            private System.UInt32 m_l2cachespeed;	// Speed of the Level 2 processor cache, in MHz.
            private System.UInt32 m_lasterrorcode;	// Last error code reported by the device.
            private System.UInt16 m_level;	// Level of processor. 
            private System.UInt16 m_loadpercentage;	// Capacity of the processor, in percentage.
            private string m_manufacturer;	// Name of the processor manufacturer. 
            private System.UInt32 m_maxclockspeed;	// Maximum speed of the processor, in MHz. 
            private string m_name;	// Label by which the object is known. When subclassed, the property may be overridden to be a key property.
            private string m_otherfamilydescription;	// Type of processor of if the Family property has a value of 1.
            private string m_pnpdeviceid;	// Windows Plug and Play device identifier of the logical device.
		    /// <summary>
		    /// May stay null when WMI gives no array. An empty array and a null array mean
		    /// different things to callers that check for capabilities.
		    /// </summary>
		    private System.UInt16[] m_powermanagementcapabilities;	// Array of the specific power-related capabilities of the logical device. The elements of the array correspond directly with the PowerManagementCapabilities enumeration. A specific value is specified within the array if the device supports that capability. 
		    private bool m_powermanagementsupported;	// If TRUE, the device can be power-managed (can be put into suspend mode, and so on). The property does not indicate that power management features are currently enabled; only that the logical device is capable of power management.
            private string m_processorid;	// Information about the features of the processor. The content of this element depends on the processor architecture: x86 Family - This element contains a string that reports meaningful designators for features such as AGP, DDR, HIMEM, and VME. The multimedia extensions are not designated here. For more information about these features, see http://www.geocities.com/SiliconValley/2472/386.htm.  Itanium Family - This element contains a processor-specific value that reports CPUID register content concatenated into a single null-terminated string with each register value separated by a space. The registers include CPUID(0), CPUID(1), CPUID(3), CPUID(4),CPUID(7), and PAL Proc Info.
            private System.UInt16 m_processortype;	// Type of processor. 
            private System.UInt16 m_revision;	// Revision level of the processor within the processor family.
            private string m_role;	// Role of the processor, such as central processing or math processing.
            private string m_socketdesignation;	// Type of chip socket used on the circuit board, such as ZIF Socket. Example: J202
            private string m_status;	// State of the logical device. If this property does not apply to the logical device, the value 'Unknown' should be used.
            private System.UInt16 m_statusinfo;	// State of a logical device. The statuses are defined as follows: 1 - Other; 2 - Unknown; 3 - Enabled; 4 - Disabled; 5 - Not Applicable
            private string m_stepping;	// Revision level of the processor within the processor family.
            private string m_systemcreationclassname;	// Class name or its superclass. 
            private string m_systemname;	// Key of CIM_ComputerSystem instance into the name space for this instance. 
            private string m_uniqueid;	// Label that uniquely identifies the processing unit.
            private System.UInt16 m_upgrademethod;	// Method by which the processor may be upgraded (if upgrading is supported). 
            private string m_version;	// Processor version, as defined by the manufacturer. 
            private System.UInt32 m_voltagecaps;	// Description of the various voltage capabilities of the processor. 
            #endregion

            /// <summary>
            /// Does no work of its own. The base class reads the values from mo, so mo must be a
            /// Win32_Processor instance for the property names to match.
            /// </summary>
            public Win32_Processor(ManagementObject mo)
                : base(mo)
            {   
            }


            #region Property functions
            /// <summary>
            /// ParseValue marks the property for filling from WMI. Removing the attribute leaves
            /// the property at its default value.
            /// </summary>
            [ParseValue]
            public System.UInt16 AddressWidth	// Data width of the CPU address bus, in bits. For example, a PC uses a 32-bit address bus.
            {
              get { return m_addresswidth; }
              set { m_addresswidth = value; }
            }
            [ParseValue]
            public System.UInt16 Architecture	// Architecture of the CPU, such as Intel® Pentium® family compatible or MIPS® compatible. The value of 0 indicates that Intel® Pentium® is used; 1 indicates MIPS® is used; 2 indicates Autodesk AutoCAD is used; 3 indicates Alpha® is used; and 6 indicates that IA64 is used. Note: If the data width is 64, then IA64 indicates Intel® Itanium® Processor Family (IPF); if the data width is 32, then IA64 indicates Intel® x86.
            {
              get { return m_architecture; }
              set { m_architecture = value; }
            }
            [ParseValue]
            public System.UInt16 Availability	// Availability and status of the device. For example, this property indicates whether the device is running, offline, or in power save mode.
            {
              get { return m_availability; }
              set { m_availability = value; }
            }
            [ParseValue]
            public string Caption	// Short description of an object—a one-line string. 
            {
              get { return m_caption; }
              set { m_caption = value; }
            }
            [ParseValue]
            public System.UInt32 ConfigManagerErrorCode	// Win32 Configuration Manager error code. 
            {
              get { return m_configmanagererrorcode; }
              set { m_configmanagererrorcode = value; }
            }
            [ParseValue]
            public bool ConfigManagerUserConfig	// If TRUE, the device is using a user-defined configuration. 
            {
              get { return m_configmanageruserconfig; }
              set { m_configmanageruserconfig = value; }
            }
            [ParseValue]
            public System.UInt16 CpuStatus	// Current status of the processor. In addition to the enumerated values, 0-6 and 8 are reserved.
            {
              get { return m_cpustatus; }
              set { m_cpustatus = value; }
            }
            [ParseValue]
            public string CreationClassName	// Name of the first concrete class to appear in the inheritance chain used in the creation of an instance.
            {
              get { return m_creationclassname; }
              set { m_creationclassname = value; }
            }
            [ParseValue]
            public System.UInt32 CurrentClockSpeed	// Current speed of the processor, in MHz. 
            {
              get { return m_currentclockspeed; }
              set { m_currentclockspeed = value; }
            }
            [ParseValue]
            public System.UInt16 CurrentVoltage	// Voltage of the processor, in 10ths of a volt. If bit 7 is set, the voltage is that of the bit values of the lower seven bits. If bit 7 is not set, the bit values of the lower seven bits created by setting the appropriate bits are defined as follows: Bit 0 - 5v; Bit 1 - 3.3v; Bit 2 - 2.9v.  All other bit values are reserved.  For example, if the value is 15 (0x0F),  a 2.9v processor is running at 3.3v.  If the processor is running at 2.9v, then the value is 14 (0x0E) which is not possible, according to Intel.  This property only applies if the native voltage of the processor is known and it is different than current voltage. This value is frequently wrong for modern components, since the CPU is capable of setting any voltage.
            {
              get { return m_currentvoltage; }
              set { m_currentvoltage = value; }
            }
            [ParseValue]
            public System.UInt16 DataWidth	// Data width, in bits, of the processor. A 32-bit processor transfers data 32 bits at a time. 
            {
              get { return m_datawidth; }
              set { m_datawidth = value; }
            }
            [ParseValue]
            public string Description	// Description of the object. 
            {
              get { return m_description; }
              set { m_description = value; }
            }
            [ParseValue]
            public string DeviceID	// Unique identifier of the processor on the system.
            {
              get { return m_deviceid; }
              set { m_deviceid = value; }
            }
            [ParseValue]
            public bool ErrorCleared	// If TRUE, the error reported in LastErrorCode is now cleared.
            {
              get { return m_errorcleared; }
              set { m_errorcleared = value; }
            }
            [ParseValue]
            public string ErrorDescription	// More information about the error recorded in LastErrorCode, and information on any corrective actions that may be taken.
            {
              get { return m_errordescription; }
              set { m_errordescription = value; }
            }
            [ParseValue]
            public System.UInt32 ExtClock	// External clock frequency, in MHz. If the value is unknown, 0 is used. 
            {
              get { return m_extclock; }
              set { m_extclock = value; }
            }
            [ParseValue]
            public System.UInt16 Family	// Processor family type. 
            {
              get { return m_family; }
              set { m_family = value; }
            }
            [ParseValue]
            public System.DateTime InstallDate	// Date and time the object was installed. This property does not need a value to indicate that the object is installed.
            {
              get { return m_installdate; }
              set { m_installdate = value; }
            }
            [ParseValue]
            public System.UInt32 L2CacheSize	// Size of the Level 2 processor cache. A Level 2 cache is an external memory area that has a faster access time than main memory.
            {
              get { return m_l2cachesize; }
              set { m_l2cachesize = value; }
            }
            [ParseValue]
            public System.UInt32 L2CacheSpeed	// Speed of the Level 2 processor cache, in MHz.
            {
              get { return m_l2cachespeed; }
              set { m_l2cachespeed = value; }
            }
            [ParseValue]
            public System.UInt32 LastErrorCode	// Last error code reported by the device.
            {
              get { return m_lasterrorcode; }
              set { m_lasterrorcode = value; }
            }
            [ParseValue]
            public System.UInt16 Level	// Level of processor. 
            {
              get { return m_level; }
              set { m_level = value; }
            }
            [ParseValue]
            public System.UInt16 LoadPercentage	// Capacity of the processor, in percentage.
            {
              get { return m_loadpercentage; }
              set { m_loadpercentage = value; }
            }
            [ParseValue]
            public string Manufacturer	// Name of the processor manufacturer. 
            {
              get { return m_manufacturer; }
              set { m_manufacturer = value; }
            }
            [ParseValue]
            public System.UInt32 MaxClockSpeed	// Maximum speed of the processor, in MHz. 
            {
              get { return m_maxclockspeed; }
              set { m_maxclockspeed = value; }
            }
            [ParseValue]
            public string Name	// Label by which the object is known. When subclassed, the property may be overridden to be a key property.
            {
              get { return m_name; }
              set { m_name = value; }
            }
            [ParseValue]
            public string OtherFamilyDescription	// Type of processor of if the Family property has a value of 1.
            {
              get { return m_otherfamilydescription; }
              set { m_otherfamilydescription = value; }
            }
            [ParseValue]
            public string PNPDeviceID	// Windows Plug and Play device identifier of the logical device.
            {
              get { return m_pnpdeviceid; }
              set { m_pnpdeviceid = value; }
            }
            [ParseValue]
            public System.UInt16[] PowerManagementCapabilities	// Array of the specific power-related capabilities of the logical device. The elements of the array correspond directly with the PowerManagementCapabilities enumeration. A specific value is specified within the array if the device supports that capability. 
            {
              get { return m_powermanagementcapabilities; }
              set { m_powermanagementcapabilities = value; }
            }
            [ParseValue]
            public bool PowerManagementSupported	// If TRUE, the device can be power-managed (can be put into suspend mode, and so on). The property does not indicate that power management features are currently enabled; only that the logical device is capable of power management.
            {
              get { return m_powermanagementsupported; }
              set { m_powermanagementsupported = value; }
            }
            [ParseValue]
            public string ProcessorId	// Information about the features of the processor. The content of this element depends on the processor architecture: x86 Family - This element contains a string that reports meaningful designators for features such as AGP, DDR, HIMEM, and VME. The multimedia extensions are not designated here. For more information about these features, see http://www.geocities.com/SiliconValley/2472/386.htm.  Itanium Family - This element contains a processor-specific value that reports CPUID register content concatenated into a single null-terminated string with each register value separated by a space. The registers include CPUID(0), CPUID(1), CPUID(3), CPUID(4),CPUID(7), and PAL Proc Info.
            {
              get { return m_processorid; }
              set { m_processorid = value; }
            }
            [ParseValue]
            public System.UInt16 ProcessorType	// Type of processor. 
            {
              get { return m_processortype; }
              set { m_processortype = value; }
            }
            [ParseValue]
            public System.UInt16 Revision	// Revision level of the processor within the processor family.
            {
              get { return m_revision; }
              set { m_revision = value; }
            }
            [ParseValue]
            public string Role	// Role of the processor, such as central processing or math processing.
            {
              get { return m_role; }
              set { m_role = value; }
            }
            [ParseValue]
            public string SocketDesignation	// Type of chip socket used on the circuit board, such as ZIF Socket. Example: J202
            {
              get { return m_socketdesignation; }
              set { m_socketdesignation = value; }
            }
            [ParseValue]
            public string Status	// State of the logical device. If this property does not apply to the logical device, the value 'Unknown' should be used.
            {
              get { return m_status; }
              set { m_status = value; }
            }
            [ParseValue]
            public System.UInt16 StatusInfo	// State of a logical device. The statuses are defined as follows: 1 - Other; 2 - Unknown; 3 - Enabled; 4 - Disabled; 5 - Not Applicable
            {
              get { return m_statusinfo; }
              set { m_statusinfo = value; }
            }
            [ParseValue]
            public string Stepping	// Revision level of the processor within the processor family.
            {
              get { return m_stepping; }
              set { m_stepping = value; }
            }
            [ParseValue]
            public string SystemCreationClassName	// Class name or its superclass. 
            {
              get { return m_systemcreationclassname; }
              set { m_systemcreationclassname = value; }
            }
            [ParseValue]
            public string SystemName	// Key of CIM_ComputerSystem instance into the name space for this instance. 
            {
              get { return m_systemname; }
              set { m_systemname = value; }
            }
            [ParseValue]
            public string UniqueId	// Label that uniquely identifies the processing unit.
            {
              get { return m_uniqueid; }
              set { m_uniqueid = value; }
            }
            [ParseValue]
            public System.UInt16 UpgradeMethod	// Method by which the processor may be upgraded (if upgrading is supported). 
            {
              get { return m_upgrademethod; }
              set { m_upgrademethod = value; }
            }
            [ParseValue]
            public string Version	// Processor version, as defined by the manufacturer. 
            {
              get { return m_version; }
              set { m_version = value; }
            }
            [ParseValue]
            public System.UInt32 VoltageCaps	// Description of the various voltage capabilities of the processor. 
            {
              get { return m_voltagecaps; }
              set { m_voltagecaps = value; }
            }
            #endregion

            // Extra utilities:
            public long GetNumMegahertzCPU()
            {
                // Returns the current speed, not MaxClockSpeed, so the result can be below the
                // rated speed while the processor is throttled. The uint widens to long with no
                // loss, for example 2400 gives 2400.
                return this.CurrentClockSpeed;
            }

        }

        /// <summary>
        /// Collection of all Win32_Processor instances. There is one entry per processor socket, so
        /// a single multi-core chip still gives only one entry.
        /// </summary>
        public class Win32_ProcessorCollection : BaseWmiObjectCollection<Win32_Processor>
        {
            /// <summary>
            /// Must match the WMI class name exactly, because ClassName hands this string to the
            /// base collection.
            /// </summary>
            private static string m_wmiClassName = "Win32_Processor";

            public Win32_ProcessorCollection()
            {
            }

            protected override string ClassName
            {
                get { return m_wmiClassName; }
            }

        }

    }

}
