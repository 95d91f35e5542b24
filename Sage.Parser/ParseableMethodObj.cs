using System;
using System.Reflection;

namespace Sage.Parser
{
    /// <summary>
    /// A parseable property, or a method that takes the value as its one argument and returns it
    /// when called without one.
    /// </summary>
    public class ParseableMethodObj : ParseableBaseObj
    {
        #region Members
        private PropertyInfo m_propertyInfo;
        private MethodInfo m_methodInfo;
        #endregion Members

        #region Construction
        /// <summary>
        /// Binds a marked method.
        /// </summary>
        public ParseableMethodObj(ParseValueAttribute attribute, object target, MethodInfo methodInfo)
            : base(attribute, target)
        {
            m_methodInfo = methodInfo;
        }

        /// <summary>
        /// Binds a marked property.
        /// </summary>
        public ParseableMethodObj(ParseValueAttribute attribute, object target, PropertyInfo propertyInfo)
            : base(attribute, target)
        {
            m_propertyInfo = propertyInfo;
        }
        #endregion Construction

        #region Properties
        /// <summary>
        /// The property's type; for a method, the type of its one parameter, else its return type.
        /// </summary>
        public override Type PropertyType
        {
            get
            {
                if (m_propertyInfo != null)
                {
                    return m_propertyInfo.PropertyType;
                }
                ParameterInfo[] parameters = m_methodInfo.GetParameters();
                return parameters.Length == 1 ? parameters[0].ParameterType : m_methodInfo.ReturnType;
            }
        }

        /// <summary>
        /// Reads or writes the property, or calls the method without or with the value.
        /// </summary>
        public override object Value
        {
            get
            {
                if (m_propertyInfo != null)
                {
                    return m_propertyInfo.GetValue(Target, null);
                }
                return m_methodInfo.Invoke(Target, null);
            }
            set
            {
                object converted = ConvertValue(value, PropertyType);
                if (m_propertyInfo != null)
                {
                    m_propertyInfo.SetValue(Target, converted, null);
                }
                else
                {
                    m_methodInfo.Invoke(Target, new object[] { converted });
                }
            }
        }
        #endregion Properties
    }
}
