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
                // A double-quoted string, which a single quote in the path cannot end early.
                return string.Format("Path = \"{0}\"", m_fullPath);
            }
        }

        protected override string ClassName
        {
            get { return m_wmiClassName; }
        }

		private string m_fullPath;
        private string m_wmiClassName = "Win32_LogicalFileSecuritySetting";

        /// <summary>
        /// With this constructor the path stays null, so the condition becomes Path = "".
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
