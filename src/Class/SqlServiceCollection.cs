/*
 * Queries the SQL Server ComputerManagement WMI namespace for SqlService instances, supplying the
 * namespace, class name and a filter through overrides of BaseWmiObjectCollection. The filter
 * always keeps SQLServiceType 1 and, once SqlServiceName is set, narrows the result to that one
 * service. The string indexer then searches the items already in the collection by name.
 */
using System;

namespace Sage.Instrumenting.Class
{
    /*
   * For SQL Server 2005: SQL Server Configuration Manager associated with the SQL Server Native Client
   * http://msdn2.microsoft.com/en-us/library/ms174212.aspx
   */
    public class SqlServiceCollection : BaseWmiObjectCollection<SqlService>
    {
        private const string m_wmiNamespace = @"root\Microsoft\SqlServer\ComputerManagement";
        private const string m_wmiClassName = "SqlService";
        private string m_sqlServiceName;

        public SqlServiceCollection()
            : base()
        {
        }

        protected override string NamespacePath
        {
            get { return m_wmiNamespace; }
        }

        protected override string ClassName
        {
            get { return m_wmiClassName; }
        }

        /// <summary>
        /// Compares lower-cased names, so "mssqlserver" finds MSSQLServer; it returns the first
        /// match in enumeration order, skips items with a null or empty ServiceName, and returns
        /// null for a null or empty key or when nothing matches.
        /// </summary>
        public SqlService this[string sqlServiceName]
        {
            get
            {
                if (String.IsNullOrEmpty(sqlServiceName))
                {
                    return null;
                }

                string serviceName = sqlServiceName.ToLower();

                foreach (SqlService sqlService in this)
                {
                    if (!String.IsNullOrEmpty(sqlService.ServiceName))
                    {
                        if (sqlService.ServiceName.ToLower() == serviceName)
                        {
                            return (sqlService);
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// SQL service name, e.g. MSSQLServer, MSSQL$SQLEXPRESS...
        /// </summary>
        public string SqlServiceName
        {
            get { return m_sqlServiceName; }
            set { m_sqlServiceName = value; }
        }

        /// <summary>
        /// Rebuilt on each read from m_sqlServiceName; backslashes are doubled for the WQL string,
        /// so a name of MSSQL\X yields SQLServiceType=1 AND ServiceName="MSSQL\\X".
        /// </summary>
        protected override string ConditionClause
        {
            get
            {
                string condition = "SQLServiceType=1";

                if (!String.IsNullOrEmpty(m_sqlServiceName))
                {
                    // A double-quoted string, so MSSQL$A'B becomes ServiceName="MSSQL$A'B".
                    condition += String.Format(" AND ServiceName=\"{0}\"", m_sqlServiceName.Replace("\\", "\\\\"));
                }

                return condition;
            }
        }
    }
}
