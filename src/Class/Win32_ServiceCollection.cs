using System;
using Sage.Instrumenting;
using Sage.Parser;
using System.Management;

namespace Sage.Instrumenting.Class
{
    /// <summary>
    /// Represents a collection of Win32_Service objects.
    /// </summary>
    /// <seealso cref="Sage.Instrumenting.Class.Win32_Service"/>
    public class Win32_ServiceCollection : BaseWmiObjectCollection<Win32_Service>
    {
        /// <summary>
        /// The WMI class queried by this collection.
        /// </summary>
        private const string m_wmiClassName = "Win32_Service";

        /// <summary>
        /// Gets the WmiInstance with the specified serviceName.
        /// </summary>
        /// <remarks>This is a case-insensitive function for querying
        /// service objects.</remarks>
        public Win32_Service this[string serviceName]
        {
            get
            {
                if (string.IsNullOrEmpty(serviceName))
                {
                    return null;
                }

                // Matching is case-insensitive by lower-casing both names; the first match in the
                // collection is returned.
                string targetName = serviceName.ToLower();

                // Searches only the objects already fetched and does not query WMI.
                foreach (Win32_Service svc in this)
                {
                    if (!string.IsNullOrEmpty(svc.Name) && svc.Name.ToLower() == targetName)
                    {
                        return svc;
                    }
                }

                return null;
            }
        }

        private string m_serviceName;

        /// <summary>
        /// Gets or sets the name of the windows service.
        /// </summary>
        /// <value>The name of the windows service.</value>
        public string WindowsServiceName
        {
            get { return m_serviceName; }
            set { m_serviceName = value; }
        }

        /// <summary>
        /// This is the where condition. It can include multiple where conditions if desired.
        /// </summary>
        protected override string ConditionClause
        {
            get
            {
                // Without a service name, null is returned, so no condition is applied.
                if (!String.IsNullOrEmpty(WindowsServiceName))
                {
                    //Name property of Win32_Service is the "Service Name"
                    //  not intuitive because although a service name
                    //  does exist, it is generally uninteresting, and even if
                    //  it is needed it is not displayed by the Services.msc (Services)
                    //  console and therefore intented to remain somewhat anonymous.
                    return String.Format("Name=\"{0}\"", WindowsServiceName);
                }

                return null;
            }
        }

        protected override string ClassName
        {
            get
            {
                return m_wmiClassName;
            }
        }

        public Win32_ServiceCollection()
            : base()
        {
        }
    }
}
