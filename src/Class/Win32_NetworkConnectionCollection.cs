namespace Sage.Instrumenting.Class
{
	/// <summary>
	/// Represents the WMI class Win32_NetworkConnection
	/// </summary>
	public class Win32_NetworkConnectionCollection : BaseWmiObjectCollection<Win32_NetworkConnection>
	{

		/// <summary>
		/// Used as the FROM part of the query and as the class name for the property list lookup.
		/// </summary>
		private const string m_wmiClassName = "Win32_NetworkConnection";

		public Win32_NetworkConnectionCollection() : base()
		{}

		/// <summary>
		/// Gets the WMI class name.
		/// </summary>
		protected override string ClassName
		{
			get
			{
				return m_wmiClassName;
			}
		}
	}
}
