// Stand-in for WMI (System.Management), used because WMI exists only on Windows.
// This file holds paths, scopes, connection options, object queries, the searcher and the
// DMTF date and time converter.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace System.Management
{
    #region Paths and scopes

    /// <summary>A path to a machine, namespace and class.</summary>
    public class ManagementPath
    {
        /// <summary>An empty path.</summary>
        public ManagementPath()
        {
            Server = NamespacePath = ClassName = string.Empty;
        }

        /// <summary>
        /// Parses a path: '\' and '/' both separate parts, and leading separators introduce the
        /// server. A class path has the class after ':', or is a bare class name.
        /// </summary>
        internal ManagementPath(string path, bool isClassPath) : this()
        {
            string location = path ?? string.Empty;
            int colon = location.IndexOf(':');
            if (isClassPath && colon >= 0)
            {
                ClassName = location.Substring(colon + 1);
                location = location.Substring(0, colon);
            }
            else if (isClassPath && location.IndexOfAny(new char[] { '\\', '/' }) < 0)
            {
                ClassName = location;
                location = string.Empty;
            }
            List<string> parts = WmiStore.SplitPath(location);
            if ((location.StartsWith("\\") || location.StartsWith("/")) && parts.Count > 0)
            {
                Server = parts[0];
                parts.RemoveAt(0);
            }
            NamespacePath = string.Join("\\", parts);
        }

        /// <summary>The machine name; empty means this machine.</summary>
        public string Server { get; set; }

        /// <summary>The namespace, such as root\CIMV2; empty means root\cimv2.</summary>
        public string NamespacePath { get; set; }

        /// <summary>The class name.</summary>
        public string ClassName { get; set; }

        /// <summary>A path with the same server and namespace and the given class.</summary>
        internal static ManagementPath ForClass(ManagementPath location, string className)
        {
            ManagementPath path = new ManagementPath();
            path.Server = location.Server;
            path.NamespacePath = location.NamespacePath;
            path.ClassName = className;
            return path;
        }
    }

    /// <summary>How impersonation is done; accepted and not used by this stand-in.</summary>
    public enum ImpersonationLevel
    {
        /// <summary>The server may impersonate the client.</summary>
        Impersonate = 3,
    }

    /// <summary>How authentication is done; accepted and not used by this stand-in.</summary>
    public enum AuthenticationLevel
    {
        /// <summary>The default authentication.</summary>
        Default = 0,
    }

    /// <summary>Credentials and settings of a connection, accepted as given (no authentication here).</summary>
    public class ConnectionOptions
    {
        /// <summary>Default options.</summary>
        public ConnectionOptions()
        {
            Impersonation = ImpersonationLevel.Impersonate;
            Authentication = AuthenticationLevel.Default;
        }

        /// <summary>The impersonation level.</summary>
        public ImpersonationLevel Impersonation { get; set; }

        /// <summary>The authentication level.</summary>
        public AuthenticationLevel Authentication { get; set; }

        /// <summary>The user name.</summary>
        public string Username { get; set; }

        /// <summary>The authority, such as NTLMdomain:DOMAIN.</summary>
        public string Authority { get; set; }

        /// <summary>The password; it can be set, not read, and is dropped: this stand-in does no authentication.</summary>
        public string Password { set { } }

        /// <summary>Whether privileges are enabled.</summary>
        public bool EnablePrivileges { get; set; }
    }

    /// <summary>
    /// A machine and namespace to work in. Making one never connects: an unknown machine or
    /// namespace shows on first use.
    /// </summary>
    public class ManagementScope
    {
        /// <summary>
        /// A scope from a path such as \\server\root\CIMV2 ('/' separates parts too) or root\CIMV2
        /// (this machine).
        /// </summary>
        public ManagementScope(string path)
        {
            Path = new ManagementPath(path, false);
            Options = new ConnectionOptions();
        }

        /// <summary>The scope of a class path's server and namespace.</summary>
        internal ManagementScope(ManagementPath path)
        {
            Path = ManagementPath.ForClass(path, string.Empty);
            Options = new ConnectionOptions();
        }

        /// <summary>The server and namespace of the scope.</summary>
        public ManagementPath Path { get; private set; }

        /// <summary>The connection options.</summary>
        public ConnectionOptions Options { get; set; }
    }

    #endregion Paths and scopes

    #region Queries and searcher

    /// <summary>A WQL query such as SELECT * FROM Win32_Share WHERE Name = 'x'.</summary>
    public class ObjectQuery
    {
        /// <summary>A query with the given text.</summary>
        public ObjectQuery(string query)
        {
            QueryString = query;
        }

        /// <summary>The query text.</summary>
        public string QueryString { get; set; }
    }

    /// <summary>Runs a query in a scope.</summary>
    public class ManagementObjectSearcher
    {
        private readonly ManagementScope m_scope;
        private readonly ObjectQuery m_query;

        /// <summary>A searcher for the query in the scope.</summary>
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            m_scope = scope;
            m_query = query;
        }

        /// <summary>
        /// Runs the query: copies of the stored instances that match. __NAMESPACE gives the child
        /// namespaces of the scope's namespace, meta_class the classes in it.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            List<ManagementObject> results = new List<ManagementObject>();
            lock (WmiStore.SyncRoot)
            {
                MachineEntry machine = WmiStore.GetMachine(m_scope.Path.Server, false);
                NamespaceEntry ns = WmiStore.GetNamespace(machine, m_scope.Path.NamespacePath, false);
                WqlSelect select = WqlParser.ParseSelect(m_query.QueryString);
                ManagementPath location = new ManagementPath();
                location.Server = machine.Name;
                location.NamespacePath = ns.Path;
                if (WmiStore.SameName(select.ClassName, WmiStore.NamespaceClassName))
                {
                    select.Validate(WmiStore.NamespaceClass);
                    foreach (NamespaceEntry child in WmiStore.ChildNamespaces(machine, ns))
                    {
                        ManagementObject item = new ManagementObject(WmiStore.NamespaceClass, null,
                            ManagementPath.ForClass(location, WmiStore.NamespaceClassName), m_scope, 0, false);
                        item["Name"] = child.Path.Substring(ns.Path.Length + 1);
                        if (select.Matches(item))
                            results.Add(item);
                    }
                }
                else if (WmiStore.SameName(select.ClassName, "meta_class"))
                {
                    foreach (ClassEntry entry in ns.Classes)
                    {
                        ManagementClass item = new ManagementClass(entry.Definition.Clone(),
                            ManagementPath.ForClass(location, entry.Definition.Name), m_scope);
                        if (select.Matches(item))
                            results.Add(item);
                    }
                }
                else
                {
                    ClassEntry entry = WmiStore.GetClass(ns, select.ClassName);
                    select.Validate(entry.Definition);
                    foreach (InstanceRecord record in entry.Instances)
                    {
                        // Tested on the stored values themselves; only the matches are copied.
                        if (select.Matches(new ManagementBaseObject(entry.Definition, record.Values, false)))
                        {
                            results.Add(new ManagementObject(entry.Definition, CimValues.CopyAll(record.Values),
                                ManagementPath.ForClass(location, entry.Definition.Name), m_scope, record.Id, false));
                        }
                    }
                }
            }
            return new ManagementObjectCollection(results);
        }
    }

    /// <summary>The objects a query returned.</summary>
    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> m_objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            m_objects = objects;
        }

        /// <summary>The number of objects.</summary>
        public int Count { get { return m_objects.Count; } }

        /// <summary>Enumerates the objects, each a ManagementObject.</summary>
        public IEnumerator GetEnumerator()
        {
            return m_objects.GetEnumerator();
        }
    }

    #endregion Queries and searcher

    #region Date and time

    /// <summary>Converts between DateTime and DMTF datetime strings (yyyymmddHHMMSS.mmmmmmsUUU).</summary>
    public static class ManagementDateTimeConverter
    {
        /// <summary>
        /// Parses a DMTF datetime, whose sUUU gives the offset from UTC in minutes, into local
        /// time (DateTimeKind.Local).
        /// </summary>
        public static DateTime ToDateTime(string dmtfDate)
        {
            if (dmtfDate == null || dmtfDate.Length != 25 || dmtfDate[14] != '.' || (dmtfDate[21] != '+' && dmtfDate[21] != '-'))
                throw new ArgumentOutOfRangeException("dmtfDate");
            try
            {
                DateTime stamp = new DateTime(Digits(dmtfDate, 0, 4), Digits(dmtfDate, 4, 2), Digits(dmtfDate, 6, 2),
                    Digits(dmtfDate, 8, 2), Digits(dmtfDate, 10, 2), Digits(dmtfDate, 12, 2), DateTimeKind.Utc);
                int offset = Digits(dmtfDate, 22, 3) * (dmtfDate[21] == '-' ? -1 : 1);
                return stamp.AddTicks(Digits(dmtfDate, 15, 6) * 10L).AddMinutes(-offset).ToLocalTime();
            }
            catch (FormatException)
            {
                throw new ArgumentOutOfRangeException("dmtfDate");
            }
        }

        /// <summary>
        /// Writes a DateTime as a DMTF datetime in local time with the local offset from UTC (a UTC
        /// DateTime is turned into local time first).
        /// </summary>
        public static string ToDmtfDateTime(DateTime date)
        {
            DateTime local = date.Kind == DateTimeKind.Utc ? date.ToLocalTime() : date;
            int minutes = (int)TimeZoneInfo.Local.GetUtcOffset(local).TotalMinutes;
            long microseconds = (local.Ticks % TimeSpan.TicksPerSecond) / 10;
            return string.Format(CultureInfo.InvariantCulture, "{0:yyyyMMddHHmmss}.{1:D6}{2}{3:D3}",
                local, microseconds, minutes < 0 ? "-" : "+", Math.Abs(minutes));
        }

        private static int Digits(string text, int start, int length)
        {
            return int.Parse(text.Substring(start, length), NumberStyles.None, CultureInfo.InvariantCulture);
        }
    }

    #endregion Date and time
}
