using System;
using System.Collections.Specialized;
using System.Management;
using System.Threading;
using Sage.Parser;

namespace Sage.Instrumenting
{
	/// <summary>
	/// Class created as the primary object the all wmi objects that get auto-generated from the
	/// dictionary file.
	/// </summary>
	public class BaseWmiObject
	{
		#region Members

		/// <summary>
		/// Null until the collection assigns the shared name list; Refresh passes it on as it
		/// stands.
		/// </summary>
		private ManagementObject m_managementObject = null;
        private StringCollection m_propertyNames = null;
        /// <summary>
        /// Milliseconds to sleep before each refresh; zero or negative means no wait.
        /// </summary>
        private int m_delay = 0;
		#endregion Members



		#region Construction

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="mo">ManagementObject instance.</param>
        public BaseWmiObject(ManagementObject mo)
        {
            // Every instance must wrap a live object, so MachineName and InvokeMethod can rely on
            // it being set.
            if (mo == null)
            {
                throw new ArgumentNullException("mo");
            }
			m_managementObject = mo;
		}
        #endregion Construction


        #region Internal Methods
        internal void SetPropertyNames(StringCollection propertyNames)
        {
            m_propertyNames = propertyNames;
        }

        #endregion Internal Methods

        #region Properties
        /// <summary>
		/// Gets the name of the machine.  This is the WMI namespace.  If this instance's
		/// ManagementObject has been initialized, then this gets its Path.Server.  If it is not
		/// initialized, then this returns null.
		/// </summary>
		public string MachineName
		{
			get
			{
				if (m_managementObject != null)
				{
					return m_managementObject.Path.Server;
				}
				return null;
			}
		}
		#endregion Properties


		#region Public Methods
        /// <summary>
		/// Refreshes the values of all public fields of this WmiObject.
		/// </summary>
        public void Refresh()
        {
            // The wait comes before the re-read so the next values are taken after the delay.
            if (m_delay > 0)
                Thread.Sleep(m_delay);

            if (m_managementObject != null)
            {
                // Get re-reads the instance from the provider; properties are copied only after
                // this returns.
                m_managementObject.Get();
            }
            PropertyFuncts.RefreshProperties(m_managementObject, this, m_propertyNames);
        }
		#endregion Public Methods


		#region Protected Methods
		/// <summary>
		/// Call this function to set the refresh delay.  Base on WMI performance information point,
		/// this could be usefull to provide optimal query performance.
		/// </summary>
		/// <param name="delay">Amout of time in millis to delay refresh.</param>
		protected void SetRefreshDelay(int delay)
		{
			m_delay = delay;
		}

		protected ManagementObject WmiManagementObj
		{
			get {return m_managementObject;}
		}

		/// <summary>
		/// Finds a method on the class and executes it.  Use the "out" parameter "result" to see if
		/// the call was successful or not.
		/// </summary>
		protected object InvokeMethod(string methodName, object[] args, out bool result)
		{
			// The flag stays false unless the call returns, so a null return value is told apart
			// from a failed call.
			result = false;
			if (m_managementObject != null)
			{
				try
				{
					// Any exception from the provider is swallowed; callers see only result being
					// false and a null return.
					object results = m_managementObject.InvokeMethod(methodName, args);
					result = true;
					return results;
				}
				catch (Exception)
				{
					// do nothing
				}
			}
			return null;
		}
		#endregion Protected Methods
	}
}
