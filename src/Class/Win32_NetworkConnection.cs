/*
 * Wraps one Win32_NetworkConnection instance as typed properties.
 * Win32_NetworkConnectionCollection's fill builds one for each object returned by SELECT * FROM
 * Win32_NetworkConnection and passes it to PropertyFuncts.RefreshProperties, with the
 * ManagementObject and the class's property names. Unlike the adapter wrapper, it declares no
 * enums and no WMI methods, so connection states and types arrive as strings.
 */
using System;
using Sage.Parser;
using System.Management;

namespace Sage.Instrumenting.Class
{
	/// <summary>
	/// Represents the WMI class Win32_NetworkConnection
	/// </summary>
	public class Win32_NetworkConnection : BaseWmiObject
	{

		#region Member Variables

		/// <summary>
		/// Until filled, the strings stay null, m_accessmask 0, m_persistent false and
		/// m_installdate DateTime.MinValue.
		/// </summary>
		private uint m_accessmask;
		private string m_caption;
		private string m_comment;
		private string m_connectionstate;
		private string m_connectiontype;
		private string m_description;
		private string m_displaytype;
		private DateTime m_installdate;
		private string m_localname;
		private string m_name;
		private bool m_persistent;
		private string m_providername;
		private string m_remotename;
		private string m_remotepath;
		private string m_resourcetype;
		private string m_status;
		private string m_username;

		#endregion Member Variables 

		#region Construction

		/// <summary>
		/// Kept public with a single ManagementObject parameter, because the collection builds
		/// instances through Activator.CreateInstance with exactly that argument list; null throws
		/// ArgumentNullException in the base.
		/// </summary>
		public Win32_NetworkConnection(ManagementObject mo) : base (mo)
		{}

		#endregion Construction



		#region ParseValue Properties

		/// <summary>
		/// A raw uint with no flags enum, so callers test its bits themselves.
		/// </summary>
		[ParseValue]
		public uint AccessMask
		{
			get {return m_accessmask;}
			set {m_accessmask = value;}
		}

		[ParseValue]
		public string Caption
		{
			get {return m_caption;}
			set {m_caption = value;}
		}

		[ParseValue]
		public string Comment
		{
			get {return m_comment;}
			set {m_comment = value;}
		}

		[ParseValue]
		public string ConnectionState
		{
			get {return m_connectionstate;}
			set {m_connectionstate = value;}
		}

		[ParseValue]
		public string ConnectionType
		{
			get {return m_connectiontype;}
			set {m_connectiontype = value;}
		}

		[ParseValue]
		public string Description
		{
			get {return m_description;}
			set {m_description = value;}
		}

		[ParseValue]
		public string DisplayType
		{
			get {return m_displaytype;}
			set {m_displaytype = value;}
		}

		[ParseValue]
		public DateTime InstallDate
		{
			get {return m_installdate;}
			set {m_installdate = value;}
		}

		[ParseValue]
		public string LocalName
		{
			get {return m_localname;}
			set {m_localname = value;}
		}

		[ParseValue]
		public string Name
		{
			get {return m_name;}
			set {m_name = value;}
		}

		/// <summary>
		/// An unfilled value reads false, the same as a real non-persistent connection.
		/// </summary>
		[ParseValue]
		public bool Persistent
		{
			get {return m_persistent;}
			set {m_persistent = value;}
		}

		[ParseValue]
		public string ProviderName
		{
			get {return m_providername;}
			set {m_providername = value;}
		}

		[ParseValue]
		public string RemoteName
		{
			get {return m_remotename;}
			set {m_remotename = value;}
		}

		[ParseValue]
		public string RemotePath
		{
			get {return m_remotepath;}
			set {m_remotepath = value;}
		}

		[ParseValue]
		public string ResourceType
		{
			get {return m_resourcetype;}
			set {m_resourcetype = value;}
		}

		[ParseValue]
		public string Status
		{
			get {return m_status;}
			set {m_status = value;}
		}

		[ParseValue]
		public string UserName
		{
			get {return m_username;}
			set {m_username = value;}
		}

		#endregion ParseValue Properties

	}
}
