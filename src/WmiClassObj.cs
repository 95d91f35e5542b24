using System.Management;

namespace Sage.Instrumenting
{
    /// <summary>
    /// A simple class to encapsulate a ManagementObject that represents a class.
    /// </summary>
    public class WmiClassObj
    {
        ManagementObject m_classManagementObj;

        /// <summary>
        /// Simple constructor that initializes the ClassManagementObj property.
        /// </summary>
        public WmiClassObj(ManagementObject classManagementObj)
        {
            m_classManagementObj = classManagementObj;
        }

        /// <summary>
        /// The ManagementObject that represents this instance of WmiClassObj
        /// </summary>
        public ManagementObject ClassManagementObj
        {
            get { return m_classManagementObj; }
        }

        public override string ToString()
        {
            if (ClassManagementObj != null)
            {
                // Only the class name is returned, not the full path, so two classes of the same
                // name in different namespaces print alike.
                return m_classManagementObj.Path.ClassName;
            }

            // Returned when no ManagementObject was supplied, so ToString never throws on a null
            // wrapper.
            return "Unknown class.";
        }
    }
}
