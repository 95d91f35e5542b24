using System;
using System.Globalization;

namespace Sage.Parser
{
    /// <summary>
    /// A member marked with ParseValueAttribute, bound to the object that holds it.
    /// </summary>
    public abstract class ParseableBaseObj
    {
        #region Members
        private ParseValueAttribute m_associatedAttribute;
        private object m_target;
        #endregion Members

        #region Construction
        /// <summary>
        /// Binds the attribute to the object whose member it marks.
        /// </summary>
        protected ParseableBaseObj(ParseValueAttribute attribute, object target)
        {
            m_associatedAttribute = attribute;
            m_target = target;
        }
        #endregion Construction

        #region Properties
        /// <summary>
        /// The attribute that marks the member.
        /// </summary>
        public ParseValueAttribute AssociatedAttribute
        {
            get { return m_associatedAttribute; }
        }

        /// <summary>
        /// The object that holds the member.
        /// </summary>
        protected object Target
        {
            get { return m_target; }
        }

        /// <summary>
        /// The type of the member's value.
        /// </summary>
        public abstract Type PropertyType { get; }

        /// <summary>
        /// The member's value on the target. A value set is first converted to PropertyType.
        /// </summary>
        public abstract object Value { get; set; }
        #endregion Properties

        #region Protected Methods
        /// <summary>
        /// Converts a raw value to the given type: null, or a value already of that type, as it
        /// is; an enum from its number; an array element by element; anything else by
        /// conversion.
        /// </summary>
        protected static object ConvertValue(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, value);
            }
            if (type.IsArray && value is Array)
            {
                Array source = (Array)value;
                Type elementType = type.GetElementType();
                Array result = Array.CreateInstance(elementType, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    result.SetValue(ConvertValue(source.GetValue(i), elementType), i);
                }
                return result;
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
        #endregion Protected Methods
    }
}
