using System.Management;

namespace Sage.Instrumenting.Class
{
    /// <summary>
    /// Represents the class Win32_ACE in WMI.
    /// </summary>
    public class Win32_ACECollection : BaseWmiObjectCollection<Win32_ACE>
    {
        /// <summary>
        /// WMI class name used by the base collection for its query.
        /// </summary>
        string m_wmiClassName = "Win32_ACE";

        /// <summary>
        /// Constructor for a Win32_ACECollection.
        /// </summary>
        public Win32_ACECollection()
        {}

        /// <summary>
        /// Returns the instance field, which is the same for every instance.
        /// </summary>
        protected override string ClassName { get { return m_wmiClassName; } }
    }
}
