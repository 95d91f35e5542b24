namespace Sage.Instrumenting.Class
{
	/// <summary>
	/// Represents the WMI class Win32_NetworkAdapter
	/// </summary>
	public class Win32_NetworkAdapterCollection : BaseWmiObjectCollection<Win32_NetworkAdapter>
	{

		/// <summary>
		/// Used as the FROM part of the query and as the class name for the property list lookup.
		/// </summary>
		private const string m_wmiClassName = "Win32_NetworkAdapter";

		public Win32_NetworkAdapterCollection() : base()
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
