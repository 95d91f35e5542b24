using System.Management;

namespace Sage.Instrumenting
{
	/// <summary>
	/// Wraps a WMI namespace ManagementObject together with the path of
	/// its parent, so that the namespace name and parent path can be ascertained.
	/// </summary>
	public class WmiNamespaceObj
	{
		/// <summary>
		/// Initializes a new instance of a WmiNamespaceObj object from a namespace
		/// object and the path of its parent.
		/// </summary>
		/// <param name="namespaceManagementObj">the namespace object to wrap</param>
		/// <param name="parentPath">parent path of the namespace</param>
		public WmiNamespaceObj(ManagementObject namespaceManagementObj, string parentPath)
        {
        	// Either argument may be null; only GetNamespaceName and ToString check for a missing
        	// object.
        	m_namespaceManagementObj = namespaceManagementObj;
			m_parentPath = parentPath;
        }
		
		#region Class Properties
		
		/// <summary>
		/// Retrieves the ManagementObject that this instance wraps; may be null.
		/// </summary>
		public ManagementObject NamespaceMgmtObj
		{
			get
			{
				return m_namespaceManagementObj;
			}
		}
		
		/// <summary>
		/// Provides the parent path provided in the constructor.
		/// </summary>
		public string ParentPath
		{
			get
			{
				return m_parentPath;
			}
		}
		
		#endregion
		
		#region Public Methods
		
		/// <summary>
		/// Obtains the Name property of the wrapped <see cref="NamespaceMgmtObj"/>,
		/// or null if there is no wrapped object.
		/// </summary>
		public string GetNamespaceName()
		{
			// The cast assumes Name holds a string; any other type throws InvalidCastException.
			return NamespaceMgmtObj != null ? (string)NamespaceMgmtObj.Properties["Name"].Value : null;
		}
		
		/// <summary>
		/// Falls back to a fixed text so display never shows null for a missing object or name.
		/// </summary>
		public override string ToString()
		{
			string currValStr = GetNamespaceName();
			return currValStr != null ? currValStr : "Unknown namespace.";
		}
		#endregion
		
		#region Private Members
		
		private ManagementObject m_namespaceManagementObj;
		private string m_parentPath;
		#endregion
	}
}
