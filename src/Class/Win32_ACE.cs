using System;
using System.Management;
using Sage.Parser;

namespace Sage.Instrumenting.Class
{
    /// <summary>
    /// Encapsulates the instrumenting class Win32_ACE from WMI.
    /// Represents an access control entry (ACE).
    /// </summary>
    public class Win32_ACE : BaseWmiObject
    {
        #region Enums
        /// <summary>
        /// Access Control Entry (ACE) flags.
        /// </summary>
        public enum ACEFlags
        {
            /// <summary>
            /// Bit flags, as WMI gives them in AceFlags.
            /// </summary>
            ObjectInheritACE = 0x01,
            ContainerInheritACE = 0x02,
            NoPropogateInheritACE = 0x04,
            InheritOnlyACE = 0x08,
            InheritACE = 0x10,
            SuccessfulAccessACEFlag = 0x40,
            FailedAccessACEFlag = 0x80
        }

        /// <summary>
        /// Win32_ACE constant representing the type of ACE.
        /// </summary>
        public enum ACEType
        {
            /// <summary>
            /// Takes 0, 1 and 2 in declaration order. Reordering the members changes their numbers.
            /// </summary>
            AccessAllowed,
            AccessDenied,
            Audit
        }

        /// <summary>
        /// Win32_ACE constant defining the access rights using this Ace.
        /// </summary>
        public enum ACEAccessMask
        {
            /// <summary>
            /// Names joined by an underscore share one bit because the same bit means different
            /// things for files and for directories.
            /// </summary>
            FileReadData_FileListDirectory = 0x00000001,
            FileWriteData_FileAddFile = 0x00000002,
            FileAppendData_FileAddSubdirectory = 0x00000004,
            FileReadEa = 0x00000008,
            FileWriteEa = 0x00000010,
            FileExecute_FileTraverse = 0x00000020,
            FileDeleteChild = 0x00000040,
            FileReadAttributes = 0x00000080,
            FileWriteAttributes = 0x00000100,
            Delete = 0x00010000,
            ReadControl = 0x00020000,
            WriteDAC = 0x00040000,
            WriteOwner = 0x00080000,
            Synchronize = 0x00100000
        }
        #endregion

        #region Member Variables
        private UInt32 m_accessmask;
        /// <summary>
        /// Stored as a raw UInt32 rather than ACEFlags. Callers compare numbers, not enum members.
        /// </summary>
        private UInt32 m_aceflags;
        /// <summary>
        /// Raw UInt32. Its numbers line up with ACEType only for 0 through 2.
        /// </summary>
        private UInt32 m_acetype;
        private string m_guidinheritedobjecttype;
        private string m_guidobjecttype;
        /// <summary>
        /// Typed as object because the WMI value is an embedded object. It is stored without
        /// conversion.
        /// </summary>
        private object m_trustee;
        #endregion

        /// <summary>
        /// Passes the WMI object straight to the base class.
        /// </summary>
        public Win32_ACE(ManagementObject mo) : base(mo) { }

        #region Properties
        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ACE, property AccessMask for more info.
        /// </summary>
        [ParseValue]
        public UInt32 AccessMask
        {
            get { return m_accessmask; }
            set { m_accessmask = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ACE, property AceFlags for more info.
        /// </summary>
        [ParseValue]
        public UInt32 AceFlags
        {
            get { return m_aceflags; }
            set { m_aceflags = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ACE, property AceType for more info.
        /// </summary>
        [ParseValue]
        public UInt32 AceType
        {
            get { return m_acetype; }
            set { m_acetype = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ACE, property GuidInheritedObjectType for more info.
        /// </summary>
        [ParseValue]
        public string GuidInheritedObjectType
        {
            get { return m_guidinheritedobjecttype; }
            set { m_guidinheritedobjecttype = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ACE, property GuidObjectType for more info.
        /// </summary>
        [ParseValue]
        public string GuidObjectType
        {
            get { return m_guidobjecttype; }
            set { m_guidobjecttype = value; }
        }

        /// <summary>
        /// See the MSDN entry on the WMI class Win32_ACE, property Trustee for more info.
        /// </summary>
        [ParseValue]
        public object Trustee
        {
            // Returns the stored reference without copying or conversion.
            get { return m_trustee; }
            set { m_trustee = value; }
        }
        #endregion
    }
}
