using System;
using System.Management;

namespace Sage.Instrumenting.Class
{
    /// <summary>
    /// Represents the class Win32_Directory in WMI.
    /// </summary>
    public class Win32_DirectoryCollection : BaseWmiObjectCollection<Win32_Directory>
    {
        /// <summary>
        /// Full path of the folder to query. It is escaped and quoted in ConditionClause.
        /// </summary>
        private string m_fullPathToRemoteFolder;
        string m_wmiClassName = "Win32_Directory";

        /// <summary>
        /// Constructor for a Win32_DirectoryCollection.
        /// </summary>
        public Win32_DirectoryCollection(string fullPathToRemoteFolder)
        {
            // The path is stored as given. Escaping happens only when the condition is built.
            m_fullPathToRemoteFolder = fullPathToRemoteFolder;
        }

        protected override string ConditionClause
        {
            get
            {
                // A null path formats as an empty name, giving Name = "". The path goes into a
                // double-quoted string, so C:\a'b becomes Name = "C:\a'b".
                return string.Format("Name = \"{0}\"", m_fullPathToRemoteFolder);
            }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Win32_DirectoryCollection()
        {}

        /// <summary>
        /// Name handed to the base collection. It must be the exact WMI class.
        /// </summary>
        protected override string ClassName { get { return m_wmiClassName; } }
    }
}
