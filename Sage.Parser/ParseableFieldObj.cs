using System;
using System.Reflection;

namespace Sage.Parser
{
    /// <summary>
    /// A parseable field.
    /// </summary>
    public class ParseableFieldObj : ParseableBaseObj
    {
        #region Members
        private FieldInfo m_fieldInfo;
        #endregion Members

        #region Construction
        /// <summary>
        /// Binds a marked field.
        /// </summary>
        public ParseableFieldObj(ParseValueAttribute attribute, object target, FieldInfo fieldInfo)
            : base(attribute, target)
        {
            m_fieldInfo = fieldInfo;
        }
        #endregion Construction

        #region Properties
        /// <summary>
        /// The field's type.
        /// </summary>
        public override Type PropertyType
        {
            get { return m_fieldInfo.FieldType; }
        }

        /// <summary>
        /// Reads or writes the field.
        /// </summary>
        public override object Value
        {
            get { return m_fieldInfo.GetValue(Target); }
            set { m_fieldInfo.SetValue(Target, ConvertValue(value, PropertyType)); }
        }
        #endregion Properties
    }
}
