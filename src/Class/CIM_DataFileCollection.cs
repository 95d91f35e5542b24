using System;

namespace Sage.Instrumenting.Class
{
    /// <summary>
    /// Represents a collection of <see cref="CIM_DataFile"/> instances.
    /// </summary>
    public class CIM_DataFileCollection : BaseWmiObjectCollection<CIM_DataFile>
    {
        #region private member variables
        /// <summary>
        /// This is the full path matched against the WMI Name key. When it is null, the query
        /// condition becomes Name = '' and matches no file.
        /// </summary>
        private string m_fullPathToRemoteFile;
        #endregion

        #region ctors
        /// <summary>
        /// Default constructor that will create a collection of 'CIM_DataFile' instances.
        /// </summary>
        public CIM_DataFileCollection() { }
        /// <summary>
        /// Constructor that will create a collection of 'CIM_DataFile' instances.
        /// </summary>
        /// <param name="fullPathToRemoteFile"></param>
        public CIM_DataFileCollection(string fullPathToRemoteFile)
        {
            m_fullPathToRemoteFile = fullPathToRemoteFile;
        }
        #endregion

        #region private member variables
        private string m_wmiClassName = "CIM_DataFile";
        #endregion

        protected override string ConditionClause
        {
            get
            {
                // The path goes into a double-quoted WQL string, where a single quote needs no
                // escaping; a path cannot hold a double quote.
                return string.Format("Name = \"{0}\"", m_fullPathToRemoteFile);
            }
        }

        protected override string ClassName
        {
            get { return m_wmiClassName; }
        }
    }
}
