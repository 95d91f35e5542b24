using System;

namespace Sage.Parser
{
    /// <summary>
    /// Marks a property, field or method whose value is parsed from a named source value, such as
    /// the WMI property of the same name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method)]
    public class ParseValueAttribute : Attribute
    {
        #region Members
        private string m_name;
        private bool m_isReadOnly;
        #endregion Members

        #region Construction
        /// <summary>
        /// Leaves the name empty, so the caller may give it the member's own name.
        /// </summary>
        public ParseValueAttribute()
        {
        }

        /// <summary>
        /// Names the source value explicitly.
        /// </summary>
        /// <param name="name">Name of the source value.</param>
        public ParseValueAttribute(string name)
        {
            m_name = name;
        }
        #endregion Construction

        #region Properties
        /// <summary>
        /// Name of the source value; null until given.
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// True when the value is only read from its source and never written back.
        /// </summary>
        public bool IsReadOnly
        {
            get { return m_isReadOnly; }
            set { m_isReadOnly = value; }
        }
        #endregion Properties
    }
}
