using System;
using System.Management;
using Sage.Parser;

namespace Sage.Instrumenting.Class
{
    /// <summary>
    /// Encapsulates the instrumenting class Win32_Directory from WMI.
    /// Instrumentation class representing a directory entry on a Windows computer system.
    /// </summary>
    public class Win32_Directory : BaseWmiObject
    {
        #region Supporting classes
        /// <summary>
        /// Represents the types of access rights that the given object can have when accessed remotely via WMI.
        /// </summary>
        public enum AccessRightsMask : uint
        {
            /// <summary>
            /// Several names share one value, for example FileReadData and FileListDirectory are
            /// both 1. A value converted back to a name yields only one of them.
            /// </summary>
            FileReadData = 0x000001,
            FileListDirectory = 0x000001,
            /// <summary>
            /// Without [Flags], combined values print as plain numbers, but they can still be
            /// tested with bitwise AND.
            /// </summary>
            FileWriteData = 0x000002,
            FileAddFile = 0x000002,
            FileAppendData = 0x000004,
            FileAddSubDirectory = 0x000004,
            FileReadExtAttrs = 0x000008,
            FileWriteExtAttrs = 0x000010,
            FileExecute = 0x000020,
            DirectoryTraverse = 0x000020,
            FileDeleteChild = 0x000040,
            FileReadAttrs = 0x000080,
            FileWriteAttrs = 0x000100,
            Delete = 0x010000,
            ReadControl = 0x020000,
            WriteDAC = 0x040000, 
            WriteOwner = 0x080000,
            Synchronize = 0x100000,
            /// <summary>
            /// The right to read and change the object's system access control list.
            /// </summary>
            AAccessSystemSecurity = 0x1000000 
        }
        #endregion

        #region Member Variables
        /// <summary>
        /// Holds the raw mask in enum form. Bit combinations not named in the enum are still
        /// stored.
        /// </summary>
        private AccessRightsMask m_accessmask;
        private bool m_archive;
        private string m_caption;
        private bool m_compressed;
        private string m_compressionmethod;
        private string m_creationclassname;
        /// <summary>
        /// DateTime fields read as DateTime.MinValue until set.
        /// </summary>
        private DateTime m_creationdate;
        private string m_cscreationclassname;
        private string m_csname;
        private string m_description;
        private string m_drive;
        private string m_eightdotthreefilename;
        private bool m_encrypted;
        private string m_encryptionmethod;
        private string m_extension;
        private string m_filename;
        /// <summary>
        /// Unsigned, so the stored size is never negative.
        /// </summary>
        private UInt64 m_filesize;
        private string m_filetype;
        private string m_fscreationclassname;
        private string m_fsname;
        private bool m_hidden;
        private DateTime m_installdate;
        /// <summary>
        /// Unsigned 64-bit count, 0 until set.
        /// </summary>
        private UInt64 m_inusecount;
        private DateTime m_lastaccessed;
        private DateTime m_lastmodified;
        private string m_name;
        private string m_path;
        private bool m_readable;
        private string m_status;
        /// <summary>
        /// This field and the property System share their name with the System namespace. Inside
        /// this class, System refers to the property unless qualified with global::.
        /// </summary>
        private bool m_system;
        private bool m_writeable;
        #endregion

        /// <summary>
        /// Constructor for an instance of Win32_Directory using the specified ManagementObject.
        /// </summary>
        /// <param name="mo">ManagementObject representing the instrumenting class Win32_Directory from WMI</param>
        public Win32_Directory(ManagementObject mo) : base(mo) { }

        #region Properties
        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property AccessMask for more info.
        /// </summary>
        [ParseValue]
        public AccessRightsMask AccessMask
        {
            // Plain pass-through accessors with no validation. The pattern repeats for every
            // property below.
            get { return m_accessmask; }
            set { m_accessmask = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property Archive for more info.
        /// </summary>
        [ParseValue]
        public bool Archive
        {
            get { return m_archive; }
            set { m_archive = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property Caption for more info.
        /// </summary>
        [ParseValue]
        public string Caption
        {
            get { return m_caption; }
            set { m_caption = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property Compressed for more info.
        /// </summary>
        [ParseValue]
        public bool Compressed
        {
            get { return m_compressed; }
            set { m_compressed = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property CompressionMethod for more info.
        /// </summary>
        [ParseValue]
        public string CompressionMethod
        {
            get { return m_compressionmethod; }
            set { m_compressionmethod = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property CreationClassName for more info.
        /// </summary>
        [ParseValue]
        public string CreationClassName
        {
            get { return m_creationclassname; }
            set { m_creationclassname = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property CreationDate for more info.
        /// </summary>
        [ParseValue]
        public DateTime CreationDate
        {
            get { return m_creationdate; }
            set { m_creationdate = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property CSCreationClassName for more info.
        /// </summary>
        [ParseValue]
        public string CSCreationClassName
        {
            get { return m_cscreationclassname; }
            set { m_cscreationclassname = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property CSName for more info.
        /// </summary>
        [ParseValue]
        public string CSName
        {
            get { return m_csname; }
            set { m_csname = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property Description for more info.
        /// </summary>
        [ParseValue]
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property Drive for more info.
        /// </summary>
        [ParseValue]
        public string Drive
        {
            get { return m_drive; }
            set { m_drive = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property EightDotThreeFileName for more info.
        /// </summary>
        [ParseValue]
        public string EightDotThreeFileName
        {
            get { return m_eightdotthreefilename; }
            set { m_eightdotthreefilename = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property Encrypted for more info.
        /// </summary>
        [ParseValue]
        public bool Encrypted
        {
            get { return m_encrypted; }
            set { m_encrypted = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property EncryptionMethod for more info.
        /// </summary>
        [ParseValue]
        public string EncryptionMethod
        {
            get { return m_encryptionmethod; }
            set { m_encryptionmethod = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property Extension for more info.
        /// </summary>
        [ParseValue]
        public string Extension
        {
            get { return m_extension; }
            set { m_extension = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property FileName for more info.
        /// </summary>
        [ParseValue]
        public string FileName
        {
            get { return m_filename; }
            set { m_filename = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property FileSize for more info.
        /// </summary>
        [ParseValue]
        public UInt64 FileSize
        {
            get { return m_filesize; }
            set { m_filesize = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property FileType for more info.
        /// </summary>
        [ParseValue]
        public string FileType
        {
            get { return m_filetype; }
            set { m_filetype = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property FSCreationClassName for more info.
        /// </summary>
        [ParseValue]
        public string FSCreationClassName
        {
            get { return m_fscreationclassname; }
            set { m_fscreationclassname = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property FSName for more info.
        /// </summary>
        [ParseValue]
        public string FSName
        {
            get { return m_fsname; }
            set { m_fsname = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property Hidden for more info.
        /// </summary>
        [ParseValue]
        public bool Hidden
        {
            get { return m_hidden; }
            set { m_hidden = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property InstallDate for more info.
        /// </summary>
        [ParseValue]
        public DateTime InstallDate
        {
            get { return m_installdate; }
            set { m_installdate = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property InUseCount for more info.
        /// </summary>
        [ParseValue]
        public UInt64 InUseCount
        {
            get { return m_inusecount; }
            set { m_inusecount = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property LastAccessed for more info.
        /// </summary>
        [ParseValue]
        public DateTime LastAccessed
        {
            get { return m_lastaccessed; }
            set { m_lastaccessed = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property LastModified for more info.
        /// </summary>
        [ParseValue]
        public DateTime LastModified
        {
            get { return m_lastmodified; }
            set { m_lastmodified = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property Name for more info.
        /// </summary>
        [ParseValue]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property Path for more info.
        /// </summary>
        [ParseValue]
        public string Path
        {
            get { return m_path; }
            set { m_path = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property Readable for more info.
        /// </summary>
        [ParseValue]
        public bool Readable
        {
            get { return m_readable; }
            set { m_readable = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property Status for more info.
        /// </summary>
        [ParseValue]
        public string Status
        {
            get { return m_status; }
            set { m_status = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property System for more info.
        /// </summary>
        [ParseValue]
        public bool System
        {
            get { return m_system; }
            set { m_system = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_Directory, property Writeable for more info.
        /// </summary>
        [ParseValue]
        public bool Writeable
        {
            get { return m_writeable; }
            set { m_writeable = value; }
        }
        #endregion
    }
}
