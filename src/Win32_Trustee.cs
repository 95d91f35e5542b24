namespace Sage.Instrumenting
{
	using System.Management;
	using System.Security.Permissions;
	using System.Security.Principal;
	
	using Sage.Parser;
	
	/// <summary>
	/// Represents an instance of the WMI Win32_Trustee class which provides
	/// information about users and user groups. You may find the
	/// <see cref="Sage.Instrumenting.Win32_TrusteeCollection"> collection class</see>
	/// object useful in accessing the users and user groups.
	/// </summary>
	public class Win32_Trustee : BaseWmiObject
	{
		#region Class Member Declarations

		private string m_domain;
		private string m_name;
		/// <summary>
		/// Raw SID bytes; SIDString holds the same SID as text and SidLength its byte count, as
		/// reported by WMI.
		/// </summary>
		private byte[] m_sid;
		private uint m_sidlength;
		private string m_sidstring;
		
		#endregion
		
		#region Class Constructors
		
		/// <summary>
		/// Instantiates a Win32_Trustee and allocates member variables based upon
		/// the values of the ManagementObject provided. 
		/// </summary>
		/// <param name="mo">System.Management.ManagementObject that contains the
		/// WMI Trustee data.</param>
		public Win32_Trustee(ManagementObject mo) : base(mo) {}
		
		#endregion
		
		#region Class Properties
		
		/// <summary>
		/// ParseValue marks each property as one filled from the WMI object, so names must match
		/// the WMI property names.
		/// </summary>
		[ParseValue]
		public string Domain
		{
			get
			{
				return m_domain;
			}
			set
			{
				m_domain = value;
			}
		}
		
		[ParseValue]
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}
		
		[ParseValue]
		public byte[] SID
		{
			get
			{
				return m_sid;
			}
			set
			{
				m_sid = value;
			}
		}
		
		[ParseValue]
		public uint SidLength
		{
			get
			{
				return m_sidlength;
			}
			set
			{
				m_sidlength = value;
			}
		}
		
		[ParseValue]
		public string SIDString
		{
			get
			{
				return m_sidstring;
			}
			set
			{
				m_sidstring = value;
			}
		}

		#endregion
	}
}
