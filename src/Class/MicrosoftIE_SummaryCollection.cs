/*
 * Points BaseWmiObjectCollection at MicrosoftIE_Summary instances by overriding ClassName and
 * NamespacePath with static strings. It adds no ConditionClause of its own.
 */
using Sage.Instrumenting;
using Sage.Parser;
using System.Management;

namespace Sage.Instrumenting.Class
{
	public class MicrosoftIE_SummaryCollection : BaseWmiObjectCollection<MicrosoftIE_Summary>
    {
        public MicrosoftIE_SummaryCollection()
            : base()
        {
        }

        protected override string NamespacePath
        {
            get { return m_wmiNamespace; }
        }

        protected override string ClassName
        {
            get { return m_wmiClassName;  }
        }

		/// <summary>
		/// Verbatim string, so the backslashes in the namespace path stay literal.
		/// </summary>
		private static string m_wmiNamespace = @"root\CIMV2\Applications\MicrosoftIE";
        private static string m_wmiClassName = "MicrosoftIE_Summary";
	}
}
