using System;
using System.Management;

namespace Sage.Instrumenting.Class
{
    /// <summary>
    /// Managed InstanceFile is a file-based view of all files on all file systems accessible from an operating system. This class should not be directly deleted. Delete can fail if there are other classes associated to the instances of the class. The method DeleteInstance can be invoked to perform proper cleanup before deleting the instance.
    /// </summary>
    public class CIM_DataFile : BaseWmiObject
    {
        /// <summary>
        /// As in the adapter class, the reflection helpers map each ParseValue property to the WMI
        /// property of the same name.
        /// </summary>
        private uint m_accessmask;
        private bool m_archive;
        private string m_caption;
        private bool m_compressed;
        private string m_compressionmethod;
        private string m_creationclassname;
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
        private ulong m_filesize;
        private string m_filetype;
        private string m_fscreationclassname;
        private string m_fsname;
        private bool m_hidden;
        private DateTime m_installdate;
        private ulong m_inusecount;
        private DateTime m_lastaccessed;
        private DateTime m_lastmodified;
        private string m_manufacturer;
        private string m_name;
        private string m_path;
        private bool m_readable;
        private string m_status;
        private bool m_system;
        private string m_version;
        private bool m_writeable;

        public CIM_DataFile(ManagementObject mo) : base(mo) { }

        #region propertyAccessorMethods
        /// <summary>
        /// Specific actions that can be performed on the file.
        /// </summary>
        [Parser.ParseValue]
        public uint AccessMask
        {
            get { return m_accessmask; }
            set { m_accessmask = value; }
        }
        /// <summary>
        /// Boolean to indicate whether the file has been archived (backed up) since it was last modified.
        /// </summary>
        [Parser.ParseValue]
        public bool Archive
        {
            get { return m_archive; }
            set { m_archive = value; }
        }
        /// <summary>
        /// Short description of an object (a one-line string).
        /// </summary>
        [Parser.ParseValue]
        public string Caption
        {
            get { return m_caption; }
            set { m_caption = value; }
        }
        /// <summary>
        /// Boolean to indicate whether the file or directory is compressed.
        /// </summary>
        [Parser.ParseValue]
        public bool Compressed
        {
            get { return m_compressed; }
            set { m_compressed = value; }
        }
        /// <summary>
        /// Compression algorithm ("Copy" means no compression is applied).
        /// </summary>
        [Parser.ParseValue]
        public string CompressionMethod
        {
            get { return m_compressionmethod; }
            set { m_compressionmethod = value; }
        }
        /// <summary>
        /// Name of the first concrete class that appears in the inheritance chain used to create an instance. When used with the other key properties of the class, the property allows all instances of this class and its subclasses to be identified uniquely.
        /// </summary>
        [Parser.ParseValue]
        public string CreationClassName
        {
            get { return m_creationclassname; }
            set { m_creationclassname = value; }
        }
        /// <summary>
        /// Date and time of the creation of the file.
        /// </summary>
        [Parser.ParseValue]
        public DateTime CreationDate
        {
            // The WMI DMTF datetime is converted to local DateTime on refresh. A missing value
            // leaves the field unchanged.
            get { return m_creationdate; }
            set { m_creationdate = value; }
        }
        /// <summary>
        /// Creation classname of the scoping operating system.
        /// </summary>
        [Parser.ParseValue]
        public string CSCreationClassName
        {
            get { return m_cscreationclassname; }
            set { m_cscreationclassname = value; }
        }
        /// <summary>
        /// Name of the scoping system.
        /// </summary>
        [Parser.ParseValue]
        public string CSName
        {
            get { return m_csname; }
            set { m_csname = value; }
        }
        /// <summary>
        /// Description of an object.
        /// </summary>
        [Parser.ParseValue]
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }
        /// <summary>
        /// Name of the drive where the file is located (for example, C:)
        /// </summary>
        [Parser.ParseValue]
        public string Drive
        {
            get { return m_drive; }
            set { m_drive = value; }
        }
        /// <summary>
        /// Eight-dot-three (8.3) representation of the file name. For example, 'Program Files' would be represented as 'PROGRAMFILES'. We disallow this '/\:*?&quot;&lt;&gt;|' character in the string.
        /// </summary>
        [Parser.ParseValue]
        public string EightDotThreeFileName
        {
            get { return m_eightdotthreefilename; }
            set { m_eightdotthreefilename = value; }
        }
        /// <summary>
        /// Boolean to indicate whether the file or directory is encrypted. Note that this does not indicate file-based encryption (EFS), but it does indicate the encrypted attribute.
        /// </summary>
        [Parser.ParseValue]
        public bool Encrypted
        {
            get { return m_encrypted; }
            set { m_encrypted = value; }
        }
        /// <summary>
        /// Algorithm used to encrypt the file or directory. If EFS encryption is used on the file, this property will be "EFS", otherwise this property will default to "NTFS".
        /// </summary>
        [Parser.ParseValue]
        public string EncryptionMethod
        {
            get { return m_encryptionmethod; }
            set { m_encryptionmethod = value; }
        }
        /// <summary>
        /// File name extension.
        /// </summary>
        [Parser.ParseValue]
        public string Extension
        {
            get { return m_extension; }
            set { m_extension = value; }
        }
        /// <summary>
        /// Short name of the file that is a string. For example, CONFIG, where "sys" is the extension, and "config" is the file name.
        /// </summary>
        [Parser.ParseValue]
        public string FileName
        {
            get { return m_filename; }
            set { m_filename = value; }
        }
        /// <summary>
        /// Size (in bytes) of the file.
        /// </summary>
        [Parser.ParseValue]
        public ulong FileSize
        {
            // This is ulong because file sizes above 4 GB exceed uint.
            get { return m_filesize; }
            set { m_filesize = value; }
        }
        /// <summary>
        /// String containing the operating-system-specific or product-specific description of a file's format or intended use.
        /// </summary>
        [Parser.ParseValue]
        public string FileType
        {
            get { return m_filetype; }
            set { m_filetype = value; }
        }
        /// <summary>
        /// Creation class of the file and directory's logical file system.
        /// </summary>
        [Parser.ParseValue]
        public string FSCreationClassName
        {
            get { return m_fscreationclassname; }
            set { m_fscreationclassname = value; }
        }
        /// <summary>
        /// Name of the directory and file system on the computer system on which the file or directory resides.
        /// </summary>
        [Parser.ParseValue]
        public string FSName
        {
            get { return m_fsname; }
            set { m_fsname = value; }
        }
        /// <summary>
        /// Boolean to indicate whether the file or directory is hidden.
        /// </summary>
        [Parser.ParseValue]
        public bool Hidden
        {
            get { return m_hidden; }
            set { m_hidden = value; }
        }
        /// <summary>
        /// Installation date of the file. When used in the CIM_DataFile Instance, this property is inherited from the CIM_ManagedElement object for a CIM-compliant system.
        /// </summary>
        [Parser.ParseValue]
        public DateTime InstallDate
        {
            get { return m_installdate; }
            set { m_installdate = value; }
        }
        /// <summary>
        /// Integer indicating how many of the values in the 'System Handle Id' property are currently valid (for example, how many of them are currently being used to access the file or directory).
        /// </summary>
        [Parser.ParseValue]
        public ulong InUseCount
        {
            get { return m_inusecount; }
            set { m_inusecount = value; }
        }
        /// <summary>
        /// Date and time of the last file access. Empty string indicates no access.
        /// </summary>
        [Parser.ParseValue]
        public DateTime LastAccessed
        {
            // A WMI null date leaves DateTime.MinValue here rather than an empty string.
            get { return m_lastaccessed; }
            set { m_lastaccessed = value; }
        }
        /// <summary>
        /// Date and time of the last modification.
        /// </summary>
        [Parser.ParseValue]
        public DateTime LastModified
        {
            get { return m_lastmodified; }
            set { m_lastmodified = value; }
        }
        /// <summary>
        /// Company/author that created the file.
        /// </summary>
        [Parser.ParseValue]
        public string Manufacturer
        {
            get { return m_manufacturer; }
            set { m_manufacturer = value; }
        }
        /// <summary>
        /// : Label by which the object is known. As part of the key of CIM_DataFile, the property defines the complete name (including path) of the file.
        /// </summary>
        [Parser.ParseValue]
        public string Name
        {
            // Name is the full path and is the key used by CIM_DataFileCollection to select a
            // file.
            get { return m_name; }
            set { m_name = value; }
        }
        /// <summary>
        /// Absolute path to the file or directory.
        /// </summary>
        [Parser.ParseValue]
        public string Path
        {
            get { return m_path; }
            set { m_path = value; }
        }
        /// <summary>
        /// Boolean to indicate whether the file is readable.
        /// </summary>
        [Parser.ParseValue]
        public bool Readable
        {
            get { return m_readable; }
            set { m_readable = value; }
        }
        /// <summary>
        /// Current status of an object. Examples of 'Status' are OK, Error, Degraded, and Unknown. Enumerated values included in a revision greater than 2.2 are "Pred Fail", "Starting", "Stopping", and "Service". "Stressed", "NonRecover", "No Contact", and "Lost Comm" were deprecated and replaced by "Degraded", "Error", and "Unknown". Also, deprecated was "Dormant", which is a LogicalDevice enabled state, not a status.
        /// </summary>
        [Parser.ParseValue]
        public string Status
        {
            get { return m_status; }
            set { m_status = value; }
        }
        /// <summary>
        /// Boolean to indicate whether the file or directory is a system file.
        /// </summary>
        [Parser.ParseValue]
        public bool System
        {
            // This property shadows the System namespace inside this class, so types from that
            // namespace need full qualification here.
            get { return m_system; }
            set { m_system = value; }
        }
        /// <summary>
        /// String that indicates the version of the file.
        /// </summary>
        [Parser.ParseValue]
        public string Version
        {
            get { return m_version; }
            set { m_version = value; }
        }
        /// <summary>
        /// Boolean to indicate whether the file is writeable.
        /// </summary>
        [Parser.ParseValue]
        public bool Writeable
        {
            get { return m_writeable; }
            set { m_writeable = value; }
        }
        #endregion
    }
}
