using System.Management;

namespace Sage.Instrumenting.Class
{
    /// <summary>
    /// A strongly-typed collection of Win32_ComputerSystem objects from WMI (Windows Management Instrumentation).
    /// Win32_ComputerSystem represents a computer system running on a Windows operating system.
    /// </summary>

    public class Win32_ComputerSystemCollection : BaseWmiObjectCollection<Win32_ComputerSystem>
    {
        #region Member Variables
        /// <summary>
        /// WMI class name handed to the base collection through ClassName. It must match the WMI
        /// class exactly, or the query targets another class.
        /// </summary>
        private const string m_wmiClassName = "Win32_ComputerSystem";
        #endregion

        /// <summary>
        /// Constructor for a Win32_ComputerSystemCollection.
        /// </summary>
        public Win32_ComputerSystemCollection() { }

        /// <summary>
        /// The value is const, so every instance reports the same class.
        /// </summary>
        protected override string ClassName { get { return m_wmiClassName; } }
    }
}
