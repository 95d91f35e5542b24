using System;
using System.Management;
using Sage.Parser;

namespace Sage.Instrumenting.Class
{
    /// <summary>
    /// Encapsulates the instrumenting class Win32_Share from WMI.
    /// An individual network shared resource on a Windows machine.
    /// </summary>
    public class Win32_Share : BaseWmiObject
    {
        #region Member Variables        
        /// <summary>
        /// Set only after a successful Delete. From then on every getter and method that calls
        /// checkDeleteStatus throws.
        /// </summary>
        private bool m_hasBeenDeleted;
        private UInt32 m_accessmask;
        private bool m_allowmaximum;
        private string m_caption;
        private string m_description;
        private DateTime m_installdate;
        private UInt32 m_maximumallowed;
        private string m_name;
        private string m_path;
        private string m_status;
        /// <summary>
        /// Typed as the ShareType enum, so raw WMI values outside the listed names are still stored
        /// and fall into the default case of GetShareTypeName.
        /// </summary>
        private ShareType m_type;

        #region ShareAccessMask enum
        /// <summary>
        /// The access permission mask on a share.
        /// </summary>
        [Flags]
        public enum ShareAccessMask : uint
        {
            /// <summary>
            /// Single-bit values, so they can be OR-ed together and tested with bitwise AND in
            /// IsSupported.
            /// </summary>
            FileListDirectory = 0x000001, 
            FileAddFile = 0x000002, 
            FileAddSubdirectory = 0x000004, 
            FileReadExtendedAttr = 0x000008, 
            FileWriteExtendedAttr = 0x000010, 
            FileTraverse = 0x000020, 
            FileDeleteChild = 0x000040, 
            FileReadAttr = 0x000080,
            FileWriteAttr = 0x000100, 
            Delete = 0x010000, 
            ReadControl = 0x020000, 
            WriteDAC = 0x040000, 
            WriteOwner = 0x080000, 
            Synchronize = 0x100000
        }
        #endregion

        #region ShareType enum
        /// <summary>
        /// Represents the set of share types.
        /// </summary>
        [Flags]
        public enum ShareType : uint
        {
            /// <summary>
            /// The admin variants are the base types with the high bit 0x80000000 set, for example
            /// PrintQueueAdmin 0x80000001 = 0x80000000 | PrintQueue. DiskDrive is 0, so it cannot
            /// be tested as a flag with AND.
            /// </summary>
            DiskDrive = 0x0,
            PrintQueue = 0x1,
            Device = 0x2,
            IPC = 0x3,
            DiskDriveAdmin = 0x80000000,
            PrintQueueAdmin = 0x80000001,
            DeviceAdmin = 0x80000002,
            IPCAdmin = 0x80000003
        }
        #endregion

        #region MethodStatus enum
        /// <summary>
        /// The return status of the WMI call when creating a share.
        /// </summary>
        [Flags]
        public enum MethodStatus : uint
        {
            /// <summary>
            /// These values are compared against the ReturnValue of the WMI Create and Delete
            /// methods. They must match the numbers WMI returns.
            /// </summary>
            Success = 0,
            AccessDenied = 2,
            UnknownFailure = 8,
            InvalidName = 9,
            InvalidLevel = 10,
            InvalidParameter = 21,
            DuplicateShare = 22,
            RedirectedPath = 23,
            UnknownDevice = 24,
            NetNameNotFound = 25
        }
        #endregion
        #endregion

        #region Static Methods
        /// <summary>
        /// Maps a share type to a localized display string. Any value not listed below, including
        /// combinations, falls to ShareType_Unknown.
        /// </summary>
        public static string GetShareTypeName(ShareType shareType)
        {
            string shareTypeStr = "";

            switch (shareType)
            {
                case ShareType.DiskDrive:
                    shareTypeStr = Resources.Instrumenting.ShareType_DiskDrive;
                    break;
                case ShareType.PrintQueue:
                    shareTypeStr = Resources.Instrumenting.ShareType_PrintQueue;
                    break;
                case ShareType.Device:
                    shareTypeStr = Resources.Instrumenting.ShareType_Device;
                    break;
                case ShareType.IPC:
                    shareTypeStr = Resources.Instrumenting.ShareType_IPC;
                    break;
                case ShareType.DiskDriveAdmin:
                    shareTypeStr = Resources.Instrumenting.ShareType_DiskDriveAdmin;
                    break;
                case ShareType.PrintQueueAdmin:
                    shareTypeStr = Resources.Instrumenting.ShareType_PrintQueueAdmin;
                    break;
                case ShareType.DeviceAdmin:
                    shareTypeStr = Resources.Instrumenting.ShareType_DeviceAdmin;
                    break;
                case ShareType.IPCAdmin:
                    shareTypeStr = Resources.Instrumenting.ShareType_IPCAdmin;
                    break;
                default:
                    shareTypeStr = Resources.Instrumenting.ShareType_Unknown;
                    break;
            }
            return shareTypeStr;
        }
        #endregion

        /// <summary>
        /// Constructor for an instance of Win32_Share using the specified ManagementObject.
        /// </summary>
        /// <param name="mo">ManagementObject representing the instrumenting class Win32_Share from WMI</param>
        public Win32_Share(ManagementObject mo) : base(mo) { }

        #region Properties
        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Share, property AccessMask for more info.
        /// </summary>
        [ParseValue]
        public UInt32 AccessMask
        {
            // Getters throw once the share has been deleted. Setters do not check, so a deleted
            // instance can still be written to.
            get { checkDeleteStatus(); return m_accessmask; }
            set { m_accessmask = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Share, property AllowMaximum for more info.
        /// </summary>
        [ParseValue]
        public bool AllowMaximum
        {
            get { checkDeleteStatus(); return m_allowmaximum; }
            set { m_allowmaximum = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Share, property Caption for more info.
        /// </summary>
        [ParseValue]
        public string Caption
        {
            get { checkDeleteStatus(); return m_caption; }
            set { m_caption = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Share, property Description for more info.
        /// </summary>
        [ParseValue]
        public string Description
        {
            get { checkDeleteStatus(); return m_description; }
            set { m_description = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Share, property InstallDate for more info.
        /// </summary>
        [ParseValue]
        public DateTime InstallDate
        {
            get { checkDeleteStatus(); return m_installdate; }
            set { m_installdate = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Share, property MaximumAllowed for more info.
        /// </summary>
        [ParseValue]
        public UInt32 MaximumAllowed
        {
            get { checkDeleteStatus(); return m_maximumallowed; }
            set { m_maximumallowed = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Share, property Name for more info.
        /// </summary>
        [ParseValue]
        public string Name
        {
            get { checkDeleteStatus(); return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Share, property Path for more info.
        /// </summary>
        [ParseValue]
        public string Path
        {
            get { checkDeleteStatus(); return m_path; }
            set { m_path = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Share, property Status for more info.
        /// </summary>
        [ParseValue]
        public string Status
        {
            get { checkDeleteStatus(); return m_status; }
            set { m_status = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Share, property Type for more info.
        /// </summary>
        [ParseValue]
        public ShareType Type
        {
            get { checkDeleteStatus(); return m_type; }
            set { m_type = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns 0 both when the call fails and when the mask really is 0, so callers cannot tell
        /// these two cases apart.
        /// </summary>
        public UInt32 GetAccessMask()
        {
            checkDeleteStatus();

            bool success = false;
            object result = this.InvokeMethod("GetAccessMask", null, out success);

            if (success && result != null)
            {
                // Unboxing requires the boxed value to be exactly UInt32. Any other boxed type
                // throws InvalidCastException.
                return (UInt32)result;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Only a Success result marks the instance as deleted. Any other status leaves it usable.
        /// </summary>
        public MethodStatus Delete()
        {
            checkDeleteStatus();

            bool success = false;
            object result = this.InvokeMethod("Delete", null, out success);

            // A failed invocation or a null result is reported as UnknownFailure, not as a
            // separate status.
            if (success && result != null)
            {
                if ((MethodStatus)result == MethodStatus.Success)
                {
                    m_hasBeenDeleted = true;
                }

                return (MethodStatus)result;
            }
            else
            {
                return MethodStatus.UnknownFailure;
            }
        }

        /// <summary>
        /// Tests against the share's own mask, read with GetAccessMask; when that fails it is 0,
        /// and the answer is false.
        /// </summary>
        public bool IsSupported(ShareAccessMask maskToCheck)
        {
            checkDeleteStatus();

            return IsSupported(GetAccessMask(), maskToCheck);
        }

        /// <summary>
        /// Returns true if any bit overlaps. Mask 0x3 with FileAddFile (0x2) gives true. For a
        /// combined maskToCheck, one matching bit is enough.
        /// </summary>
        public bool IsSupported(UInt32 accessMaskValue, ShareAccessMask maskToCheck)
        {
            // Although the overload only uses its arguments, it still throws after deletion.
            checkDeleteStatus();

            return ((accessMaskValue & (UInt32)maskToCheck) != 0);
        }

        public string GetShareTypeStr()
        {
            checkDeleteStatus();
            return GetShareTypeName(this.Type);
        }
        #endregion

        /// <summary>
        /// Guard shared by getters and methods. It throws InvalidOperationException after a
        /// successful Delete.
        /// </summary>
        private void checkDeleteStatus()
        {
            if (m_hasBeenDeleted)
            {
                throw new InvalidOperationException("Share has already been deleted.");
            }
        }
    }
}
