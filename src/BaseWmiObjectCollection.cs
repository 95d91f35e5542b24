using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Management;
using System.Text;

namespace Sage.Instrumenting
{
    /// <summary>
    /// Base WMI Object Collection used for Wmi Data.
    /// </summary>
    public abstract class BaseWmiObjectCollection<T>
                                                        : Collection<T>
                                                    where T : BaseWmiObject
    {
        #region Member Variables
        private string m_machineName;

        /// <summary>
        /// Shared with every item created by this collection and filled only once, on the first
        /// fetch.
        /// </summary>
        protected StringCollection m_supportedPropNames =
                                            new StringCollection();
        /// <summary>
        /// Messages pile up across fetches until GetErrors is called.
        /// </summary>
        private StringCollection m_errors =
                                            new StringCollection();
        #endregion Member Variables


        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseWmiObjectCollection{T}"/> class.
        /// </summary>
        public BaseWmiObjectCollection()
        {
        }
        #endregion Construction

        #region Verify Methods

        /// <summary>
        /// Joins every stored message with a newline after each one, then empties the list, so a
        /// second call without a new fetch returns an empty string.
        /// </summary>
        public string GetErrors()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string str in m_errors)
            {
                sb.Append(str);
                sb.Append(Environment.NewLine);
            }
            m_errors.Clear();
            return sb.ToString();
        }
        #endregion Fill Methods

        #region Virtual Members
        /// <summary>
        /// PATH PROPERTY should be overridden by class members.
        /// </summary>
        protected virtual string NamespacePath
        {
            // Used both for the property list lookup and for the query scope, so both read the
            // same namespace.
            get { return WmiDefs.DefaultNamespacePath; }
        }

        /// <summary>
        /// CONDITION PROPERTY should be overridden by class members.
        /// </summary>
        protected virtual string ConditionClause
        {
            // Null or empty means the query selects every instance of the class.
            get { return null; }
        }
        #endregion Virtual Members

        #region Abstract Methods
        /// <summary>
        /// CLASSNAME PROPERTY should be overridden by class members.
        /// </summary>
        protected abstract string ClassName { get; }
        #endregion Abstract Methods

        #region Public Properties

        /// <summary>
        /// Null or empty is passed on to the scope and class builders as it stands.
        /// </summary>
        public string MachineName
        {
            get { return m_machineName; }
            set { m_machineName = value; }
        }
        #endregion Public Properties


        #region Fill Methods

        /// <summary>
        /// Execute a FETCH to grab the associated WMI data and store 
        /// in the collection
        /// </summary>
        public void Fetch()
        {
            fillCollection(false);
        }

        /// <summary>
        /// Unlike Fetch, this passes true, so failures are recorded for GetErrors and not
        /// rethrown.
        /// </summary>
        public void SafeFetch()
        {
        	try
        	{
                fillCollection(true);
            }
            catch
        	{
        	}
        }

        private void fillCollection(bool shouldCatchExceptions)
        {
            // Old items are removed even when the new query later fails, leaving the collection
            // empty.
            Clear();
            string queryString = String.Format("SELECT * FROM {0}", ClassName);
            if (string.IsNullOrEmpty(ConditionClause) == false)
            {
                string condClause = ConditionClause;
                // First turning doubled backslashes into single ones and then doubling all of them
                // keeps the result the same whether the clause came escaped or not: a\\b and a\b
                // both become a\\b.
                condClause = condClause.Replace(@"\\", @"\");
                condClause = condClause.Replace(@"\", @"\\");
                string lowrClause = condClause.ToLower();
                // A clause that already starts with where, in any case and with at most one
                // leading space, is appended as given; otherwise WHERE is added.
                if (lowrClause.StartsWith("where") ||
                    lowrClause.StartsWith(" where") )
                {
                    queryString += String.Format(" {0}", condClause);
                }
                else
                {
                    queryString += String.Format(" WHERE {0}", condClause);
                }
            }

            try
            {
                // A failure reading the class is recorded and handled as a failed query is.
                fillPropertyNames();
                ObjectQuery query = new ObjectQuery(queryString);
                ManagementScope scope = 
                    WmiScopeBuilder.CreateScope(
                                                    this.MachineName,
                                                    this.NamespacePath
                                                );
                ManagementObjectSearcher searcher = 
                    new ManagementObjectSearcher(scope, query);

                if (searcher != null)
                {
                    ManagementObjectCollection moc = searcher.Get();
                    assignWmiPropertyToFields(moc);
                }
            }
            catch (Exception e)
            {
                // The message is kept for GetErrors whether or not the exception is then rethrown.
                m_errors.Add(e.Message);
                if (!shouldCatchExceptions)
                    throw e;
            }
        }

        /// <summary>
        /// Fill Wmi Property names for the associated class
        /// </summary>
        private void fillPropertyNames()
        {
            // only execute when m_supportedPropNames is empty
            if (m_supportedPropNames.Count > 0)
                return;

            ManagementClass mc =
                WmiClassBuilder.BuildManagementClass(
                                                        NamespacePath,
                                                        ClassName,
                                                        MachineName
                                                    );

            m_supportedPropNames =
                PropertyFuncts.GetWmiProperties(mc);

        }

        
        #endregion Populate Property Names Methods

        // helper function to assign wmi properties to object fields
        private void assignWmiPropertyToFields(ManagementObjectCollection moc)
        {
            // An empty result adds nothing and records no error.
            if (moc == null || moc.Count == 0)
                return;

            // interate thru the collection and assign
            // the values to their respective fields
            foreach (ManagementObject mo in moc)
            {
                Type t = typeof(T);
                object o;
                BaseWmiObject bwo;

                try
                {
                    // T must have a public constructor taking a single ManagementObject, or
                    // creation throws and only the message is kept.
                    o = Activator.CreateInstance(t, new object[] {mo});
                    if (o != null)
                    {
                        bwo = o as BaseWmiObject;
                        bwo.SetPropertyNames(m_supportedPropNames);
                        PropertyFuncts.RefreshProperties(
                                                            mo,
                                                            bwo,
                                                            m_supportedPropNames
                                                         );
                        // An item that fails to fill is left out, and the remaining items are
                        // still processed.
                        this.Add((T) o);
                    }
                }
                catch (Exception e)
                {
                    m_errors.Add(e.Message);
                }
            }   // for
        }   // assignWmiPropertyToFields
    }
}
