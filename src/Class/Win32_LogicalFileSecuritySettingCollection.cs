using System;
using Sage.Instrumenting;
using Sage.Parser;
using System.Management;

namespace Sage.Instrumenting.Class
{
	/// <summary>
	/// Queries the security setting for a single file or folder path.
	/// </summary>
	public class Win32_LogicalFileSecuritySettingCollection : BaseWmiObjectCollection<Win32_LogicalFileSecuritySetting>
    {

        protected override string ConditionClause
        {
            get
            {
                // Single quotes are escaped with a backslash so the path cannot end the WQL string
                // literal early.
                string escapedPath = m_fullPath == null ? null : m_fullPath.Replace("'", "\\'");
                return string.Format("Path = '{0}'", escapedPath);
            }
        }

        protected override string ClassName
        {
            get { return m_wmiClassName; }
        }

		private string m_fullPath;
        private string m_wmiClassName = "Win32_LogicalFileSecuritySetting";

        /// <summary>
        /// With this constructor the path stays null, so the condition becomes "Path = ''".
        /// </summary>
        public Win32_LogicalFileSecuritySettingCollection()
            : base()
        {
        }

        public Win32_LogicalFileSecuritySettingCollection(string path)
        {
            m_fullPath = path;
        }
	}
}
