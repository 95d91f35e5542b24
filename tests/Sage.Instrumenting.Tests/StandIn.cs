using System;
using System.Management;

namespace Sage.Instrumenting.Tests
{
    /// <summary>
    /// Sets up the WMI stand-in's data for a test.
    /// </summary>
    internal static class StandIn
    {
        internal const string Cimv2 = @"root\CIMV2";

        /// <summary>
        /// Stores a class with the given properties; a name ending in "[]" is an array.
        /// </summary>
        internal static ManagementClass Define(string scopePath, string className, params (string Name, CimType Type)[] properties)
        {
            ManagementClass cls = WmiHost.DefineClass(scopePath, className);
            foreach ((string name, CimType type) in properties)
            {
                bool isArray = name.EndsWith("[]");
                cls.Properties.Add(isArray ? name.Substring(0, name.Length - 2) : name, type, isArray);
            }
            cls.Put();
            return cls;
        }

        /// <summary>
        /// Stores a new instance of the class with the given values.
        /// </summary>
        internal static ManagementObject Add(ManagementClass cls, params (string Name, object Value)[] values)
        {
            ManagementObject mo = cls.CreateInstance();
            foreach ((string name, object value) in values)
            {
                mo[name] = value;
            }
            mo.Put();
            return mo;
        }

        /// <summary>
        /// Reads the stored instances of a class as WMI gives them.
        /// </summary>
        internal static ManagementObjectCollection Query(string scopePath, string query)
        {
            return new ManagementObjectSearcher(new ManagementScope(scopePath), new ObjectQuery(query)).Get();
        }

        /// <summary>
        /// Changes one value of every stored instance the query finds.
        /// </summary>
        internal static void Change(string scopePath, string query, string name, object value)
        {
            foreach (ManagementObject mo in Query(scopePath, query))
            {
                mo[name] = value;
                mo.Put();
            }
        }
    }
}
