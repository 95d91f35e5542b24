using Sage.Parser;

namespace Sage.Instrumenting
{
	/// <summary>
	/// Defines constants relating to WMI operations and default values.
	/// </summary>
	public class WmiDefs
	{
        /// <summary>
        /// Default WMI namespace used when no other namespace is given.
        /// </summary>
        private static string m_defaultNamespacePath = @"root\CIMV2";

        public static string DefaultNamespacePath
        {
            get { return m_defaultNamespacePath; }
        }
	}
}
