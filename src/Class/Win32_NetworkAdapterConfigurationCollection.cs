namespace Sage.Instrumenting.Class
{
    /// <summary>
    /// Represents a collection of <see cref="Win32_NetworkAdapterConfiguration"/> instances.
    /// </summary>
    public class Win32_NetworkAdapterConfigurationCollection : BaseWmiObjectCollection<Win32_NetworkAdapterConfiguration>
    {
        #region private member variables
        /// <summary>
        /// This must match the WMI class name exactly, because it is used to build the query.
        /// </summary>
        private const string m_wmiClassName = "Win32_NetworkAdapterConfiguration";
        #endregion

        #region ctors
        /// <summary>
        /// Constructor that will create a collection of 'Win32_NetworkAdapterConfiguration' instances.
        /// </summary>
        /// <param name="limitToIp">True to only retrieve instances where IPEnabled is true.</param> 
        public Win32_NetworkAdapterConfigurationCollection(bool limitToIp)
        {
            // The flag is read on every query through ConditionClause. Changing it after
            // construction affects later queries only.
            m_limitToIp = limitToIp;
        }
        #endregion

        private bool m_limitToIp;

        /// <summary>
        /// A null clause means no WHERE filter, so every adapter configuration is returned,
        /// including ones with no IP binding.
        /// </summary>
        protected override string ConditionClause
        {
            get
            {
                if (m_limitToIp)
                    return "IPEnabled=True";
                else
                    return null;
            }
        }

        protected override string ClassName
        {
            get { return m_wmiClassName; }
        }
    }
}
