using System.Management;
using System.Net;

namespace Sage.Instrumenting
{
    /// <summary>
    /// Has only static factory methods. Building a ManagementClass object does not connect to WMI.
    /// The connection happens when the object is first used.
    /// </summary>
    public class WmiClassBuilder
    {
        /// <summary>
        /// Builds a ManagementClass for the specified namespace and class name for the local machine.
        /// </summary>
        /// <param name="wmiClassNamespace">The namespace the WMI class belongs to.</param>
        /// <param name="wmiClassName">The WMI class name in its namespace.</param>
        /// <returns>ManagementClass</returns>
        public static ManagementClass BuildManagementClass(string wmiClassNamespace, string wmiClassName)
        {
            // Uses the DNS host name of this machine, so the resulting path names the server
            // explicitly rather than using the implicit local path.
            return BuildManagementClass(wmiClassNamespace, wmiClassName, Dns.GetHostName());
        }

        /// <summary>
        /// Builds a ManagementClass for the specified namespace and class name.
        /// </summary>
        /// <param name="wmiClassNamespace">The namespace the WMI class belongs to.</param>
        /// <param name="wmiClassName">The WMI class name in its namespace.</param>
        /// <param name="server">The name of the machine that class resides upon.</param>
        /// <returns>ManagementClass</returns>
        public static ManagementClass BuildManagementClass(string wmiClassNamespace, string wmiClassName, string server)
        {
            // Server, namespace and class are set separately. A null or empty namespace or class
            // name is passed through without checks.
            ManagementPath managementPath = new ManagementPath();
            managementPath.Server = server;
            managementPath.NamespacePath = wmiClassNamespace;
            managementPath.ClassName = wmiClassName;

            // No connection is made here. A bad server, namespace or class surfaces later as an
            // exception when the class is used.
            return new ManagementClass(managementPath);
        }
    }
}
