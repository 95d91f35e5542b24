using System.Management;
using System.Runtime.Versioning;
using System.Security.Permissions;
using System.Security.Principal;

namespace Sage.Instrumenting
{
	/// <summary>
	/// Represents a collection of Win32_Trustee objects, that
	/// provide information about users and user groups.
	/// </summary>
	public class Win32_TrusteeCollection : BaseWmiObjectCollection<Win32_Trustee>
	{
		#region Class Constructors
		/// <summary>
		/// Instantiates a Win32_TrusteeCollection object and fills the set.
		/// </summary>
		public Win32_TrusteeCollection()
		{
		}
		#endregion
		
		#region Where Clause and Overrides
		
		/// <summary>
		/// WMI class to use to fill the collection.
		/// </summary>
		protected override string ClassName
		{
			// The base collection queries this class name; with no condition override the set
			// holds every trustee WMI returns.
			get
			{
				return m_wmiClassName;
			}
		}
		
		/// <summary>
		/// WMI class name that will be used to construct the
		/// collection.
		/// </summary>
		private string m_wmiClassName = "Win32_Trustee";
		
		#endregion
	}
}
