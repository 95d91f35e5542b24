using System.Management;
using System.Net;
using System.IO;

namespace Sage.Instrumenting
{
    /// <summary>
    /// Builds ManagementScope paths of the form \\machine\namespace, with optional explicit
    /// credentials.
    /// </summary>
    public class WmiScopeBuilder
    {
        /// <summary>
        /// Create a WMI scope that targets the local machine
        /// </summary>
        public static ManagementScope CreateScope()
        {
            // Resolves to the host name, not ".", so the path points at the local machine through
            // its network name.
            string machineName = Dns.GetHostName();
            return CreateScope(machineName);
        }

        /// <summary>
        /// Create a WMI scope that targets the machine name or IP address provided.
        /// </summary>
        public static ManagementScope CreateScope(string machineName)
        {
            return CreateScope(machineName, WmiDefs.DefaultNamespacePath);
        }

        /// <summary>
        /// Create a WMI scope that targets the machine and WMI namespace provided.
        /// </summary>
        public static ManagementScope CreateScope(string machineName, string namespaceName)
        {
            return CreateScope(machineName, namespaceName, null, null, null);
        }

        /// <summary>
        /// Create a WMI scope that targets the machine and WMI namespace provided.
        /// </summary>
        public static ManagementScope CreateScope(string machineName, string namespaceName, string domainName, string login, string password)
        {
            // A null or empty machine falls back to the local host name, and an empty namespace
            // falls back to the default path.
            if (string.IsNullOrEmpty(machineName))
                machineName = Dns.GetHostName();

            if (string.IsNullOrEmpty(namespaceName))
                namespaceName = WmiDefs.DefaultNamespacePath;

            // Path.Combine joins with a backslash. For example "\\" plus "srv1" gives "\\srv1",
            // and adding "root\cimv2" gives "\\srv1\root\cimv2".
            string path = Path.Combine(@"\\", machineName);
            path = Path.Combine(path, namespaceName);
            ManagementScope scope = new ManagementScope(path);
            // Credentials are only set when both login and password are non-empty. Otherwise the
            // scope connects as the current user.
            if (!string.IsNullOrEmpty(login) && !string.IsNullOrEmpty(password))
            {
                ConnectionOptions co = new ConnectionOptions();
                co.Impersonation = ImpersonationLevel.Impersonate;
                co.Authentication = AuthenticationLevel.Default;
                
                // If the domain name is empty, assume it is is a local name; otherwise, form the fully qualified domain name.
                if (string.IsNullOrEmpty(domainName))
                {
                    // With no domain given, the account is treated as local to the target machine
                    // and written as machine\login.
                    co.Username = machineName + @"\" + login;
                    co.Authority = null;
                }
                else
                {
                    co.Username = login;
                    // With a domain given, the user name stays bare and the domain goes into
                    // Authority in the NTLMdomain: form.
                    co.Authority = "NTLMdomain:" + domainName;
                }
            
                co.Password = password;
                co.EnablePrivileges = true;
                // The options are set again after being assigned to the scope. The values match
                // the ones already set on co.
                scope.Options = co;
                scope.Options.EnablePrivileges = true;
                scope.Options.Impersonation = ImpersonationLevel.Impersonate;
            }

            return scope;
        }
    }
}
