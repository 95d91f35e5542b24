/*
 * Binds WMI management objects to the members of a BaseWmiObject that carry ParseValueAttribute.
 * FindWmiParseableDefs uses reflection to build a fresh ParseableCollection of wrappers for one
 * object instance, and every other method here starts from it. RefreshProperties copies values
 * from a ManagementObject into those members. UpdateWmiClass pushes values back to the
 * ManagementObject. BuildPropertyNameValueList turns the members into display strings through
 * GetPropertyValueString and WmiPropertyNameValuePair. The class keeps no state between calls
 * apart from the qualifier-name constants.
 */
using System;
using System.Management;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Reflection;
using Sage.Parser;

namespace Sage.Instrumenting
{
    class PropertyFuncts
    {
        /// <summary>
        /// Immutable name/value pair of strings used for display; both parts are fixed at
        /// construction.
        /// </summary>
        internal class WmiPropertyNameValuePair
        {
            private string m_name = "";
            private string m_value = "";

            public WmiPropertyNameValuePair(string name, string value)
            {
                m_name = name;
                m_value = value;
            }

            public string Name
            {
                get { return m_name; }
            }

            public string Value 
            {
                get { return m_value; }
            }

            public override string ToString()
            {
                // A value of "" prints as null, and GetPropertyValueString returns "" for a null
                // value. So a null member shows as "Caption = null", and a pair with no name shows
                // as "Undefined".
                if (!string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(Value))
                    return string.Format("{0} = {1}", Name, Value);
                else if (!string.IsNullOrEmpty(Name))
                    return string.Format("{0} = null", Name);
                else return "Undefined";
            }
        }

        #region private member variables
        /// <summary>
        /// Qualifier names are compared after lower-casing, so these constants must stay lower
        /// case.
        /// </summary>
        private const string m_writeableQualifierName = "write";
        private const string m_readableQualifierName = "read";
        private const string m_keyQualifierName = "key";
        #endregion

        #region public methods

        /// <summary>
        /// Returns the names of all wmi properties that are supported by a particular wmi class.
        /// </summary>
        internal static StringCollection GetWmiProperties(ManagementClass mgmtClass)
        {
            StringCollection wmiProperties = new StringCollection();

            // A null class yields an empty collection, and RefreshProperties given that collection
            // copies nothing.
            if (mgmtClass != null)
            {
                foreach (PropertyData propData in mgmtClass.Properties)
                {
                    wmiProperties.Add(propData.Name);
                }
            }

            return wmiProperties;
        }

        internal static void RefreshProperties(ManagementObject mo, BaseWmiObject wmiObject, StringCollection supportedPropNames)
        {
            if (mo == null) throw new ArgumentNullException("mo");
            if (wmiObject == null) throw new ArgumentNullException("wmiObject");

            // Each call reflects over the object again, so the wrappers read and write the members
            // of this exact instance.
            ParseableCollection parseableObjectCollection = FindWmiParseableDefs(wmiObject);

            string propertyName;
            PropertyData propData;
            foreach (ParseableBaseObj parseable in parseableObjectCollection)
            {
                propertyName = parseable.AssociatedAttribute.Name;

                // StringCollection.Contains compares strings with case sensitivity, so the
                // attribute name must match the WMI property name exactly.
                if (supportedPropNames.Contains(propertyName))
                {
                    // i'm using a try catch to make sure that if for some reason the mmo doesn't support this prop name 
                    // we don't error
                    try
                    {
                        propData = mo.Properties[propertyName];
                        if (propData != null)
                        {
                            // WMI returns datetimes as DMTF strings, which
                            // ManagementDateTimeConverter turns into a DateTime. A null datetime
                            // leaves the member at its previous value, such as DateTime.MinValue
                            // on a new object.
                            if (propData.Type == CimType.DateTime)
                            {
                                if (propData.Value != null)
                                {
                                    parseable.Value = ManagementDateTimeConverter.ToDateTime(propData.Value.ToString());
                                }
                            }
                            else
                            {
                                // Non-datetime values are assigned as WMI boxed them; the wrapper
                                // is responsible for fitting them to the member's type.
                                parseable.Value = propData.Value;
                            }
                        }
                    }
                    catch (Exception eIgnored)
                    {
                    }
                }
            }
        }

        internal static void UpdateWmiClass(ManagementObject mo, BaseWmiObject wmiObject)
        {
            ParseableCollection parseableObjectCollection = FindWmiParseableDefs(wmiObject);

            PropertyData propData;
            foreach (ParseableBaseObj parseable in parseableObjectCollection)
            {
                // Members whose attribute is flagged read-only are never copied back to WMI.
                if (!parseable.AssociatedAttribute.IsReadOnly)
                {
                    try
                    {
                        propData = mo.Properties[parseable.AssociatedAttribute.Name];
                        // Only properties that pass IsReadOnlyProperty, that is, written with the
                        // write qualifier and not a key, take the member's value.
                        if (propData != null && !IsReadOnlyProperty(propData))
                        {
                            propData.Value = parseable.Value;
                        }
                        // SetPropertyValue runs for every property that is found, so a read-only
                        // one is set to the value it already held. Any exception skips just that
                        // member.
                        mo.SetPropertyValue(propData.Name, propData.Value);
                    }
                    catch (Exception eIgnored)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// A property counts as read-only unless it has the write qualifier and not the key
        /// qualifier. A property that is marked both read and write is writable.
        /// </summary>
        internal static bool IsReadOnlyProperty(PropertyData data)
        {
            bool isWriteable = false;
            bool isKey = false;
            string qName = "";
            foreach (QualifierData qualifier in data.Qualifiers)
            {
                // Lower-casing lets "Write" or "KEY" match as well. For example, qualifiers {key,
                // write} give read-only, {write} gives writable, and {read} alone gives read-only.
                qName = qualifier.Name.ToLower();
                if (qName == m_writeableQualifierName)
                {
                    isWriteable = true;
                }
                else if (qName == m_keyQualifierName)
                {
                    isKey = true;
                }
            }

            if (isKey == true || isWriteable == false)
                return true;
            else return false;
        }

        /// <summary>
        /// Generates a list of name value pairs representing a collection of WMI properties.
        /// </summary>
        internal static StringCollection BuildPropertyNameValuePairs(ManagementObject mo, BaseWmiObject wmiObject)
        {
            StringCollection wmiProperties = new StringCollection();

            List<WmiPropertyNameValuePair> nameValueCollection = new List<WmiPropertyNameValuePair>();

            // throw the string together
            foreach (WmiPropertyNameValuePair nvPair in nameValueCollection)
            {
                wmiProperties.Add(nvPair.ToString());
            }

            return wmiProperties;
        }

        internal static List<WmiPropertyNameValuePair> BuildPropertyNameValueList(BaseWmiObject wmiObject)
        {
            List<WmiPropertyNameValuePair> propertiesList = new List<WmiPropertyNameValuePair>();
            ParseableCollection parseableObjectCollection = FindWmiParseableDefs(wmiObject);

            string propertyValue = "";

            foreach (ParseableBaseObj parseable in parseableObjectCollection)
            {
                // Reset for each member so that a value from the previous iteration can never be
                // reused.
                propertyValue = "";
                try
                {
                    propertyValue = GetPropertyValueString(parseable, parseable.Value);

                    // If formatting throws, the catch below drops this member, so the list can
                    // hold fewer pairs than the collection has members.
                    propertiesList.Add(new WmiPropertyNameValuePair(parseable.AssociatedAttribute.Name, propertyValue));
                }
                catch (Exception eIgnored)
                {
                }
            }

            return propertiesList;
        }

        internal static string GetPropertyValueString(ParseableBaseObj parseableBaseObj, object propertyValue)
        {
            // A null value formats as "", which WmiPropertyNameValuePair.ToString then prints as
            // "null".
            if (parseableBaseObj == null || propertyValue == null)
                return "";

            string propertyValueStr = "";

            // The choice between the two forms rests on the member's declared type, not on the
            // runtime value.
            if (parseableBaseObj.PropertyType.IsArray)
            {
                Array arr = propertyValue as Array;
                if (arr.Length > 0)
                {
                    // Example: a uint[] of {1, 2, 3} becomes "{ 1,2,3 }", with a space inside each
                    // brace and no space after the commas. An empty array becomes "{}".
                    propertyValueStr = "{ ";

                    for (int i = 0; i < arr.Length; i++)
                    {
                        propertyValueStr += arr.GetValue(i).ToString();

                        // A comma is added only between elements, never after the last one.
                        if ((i + 1) < arr.Length)
                        {
                            propertyValueStr += ",";
                        }
                    }
                    propertyValueStr += " }";
                }
                else
                {
                    propertyValueStr = "{}";
                }
            }
            else
            {
                // Scalars use their own ToString. A DateTime therefore follows the current
                // culture's format.
                propertyValueStr = propertyValue.ToString();
            }

            return propertyValueStr;
        }

        /// <summary>
        /// Public instance and static properties, public and non-public instance fields and public
        /// methods are scanned. Only members carrying ParseValueAttribute become entries, and the
        /// order follows the reflection order.
        /// </summary>
        internal static ParseableCollection FindWmiParseableDefs(object wmiObject)
        {
            ParseableCollection parseableCollection = new ParseableCollection();
            // A null object yields an empty collection, so callers iterate nothing rather than
            // throw.
            if (wmiObject == null)
                return parseableCollection;

            Type type = wmiObject.GetType();
            PropertyInfo[] properties = type.GetProperties();
            // Public fields (as in MicrosoftIE_Summary) and private fields marked with ParseValue
            // are bound as well.
            FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            MethodInfo[] methods = type.GetMethods();

            // Properties come first, then fields, then methods. This sets the order of refresh,
            // update and display output.
            List<MemberInfo> combinedList = new List<MemberInfo>();
            if (properties != null && properties.Length > 0)
                combinedList.AddRange(properties);
            if (fields != null && fields.Length > 0)
                combinedList.AddRange(fields);
            if (methods != null && methods.Length > 0)
                combinedList.AddRange(methods);

            object[] customAttributes;
            ParseValueAttribute parseableAttribute;
            ParseableBaseObj parseableObj;
            foreach (MemberInfo memberInfo in combinedList)
            {
                // Passing false means attributes are read only from the member as declared on this
                // type's reflection result, without walking inherited declarations.
                customAttributes = memberInfo.GetCustomAttributes(false);
                if (customAttributes != null)
                {
                    parseableAttribute = FindParseableAttribute(customAttributes);
                    if (parseableAttribute != null)
                    {
                        parseableObj = CreateParseableObj(wmiObject, parseableAttribute, memberInfo);

                        if(parseableObj != null)
                            parseableCollection.Add(parseableObj);
                    }
                }
            }
            return parseableCollection;
        }

        internal static ParseValueAttribute FindParseableAttribute(object[] customAttributes)
        {
            foreach (Attribute attribute in customAttributes)
            {
                if (attribute is ParseValueAttribute)
                {
                    // Only the first ParseValueAttribute on a member is used.
                    return attribute as ParseValueAttribute;
                }
            }
            return null;
        }

        internal static ParseableBaseObj CreateParseableObj(object wmiObject, ParseValueAttribute parseableAttribute, MemberInfo memberInfo)
        {
            if (string.IsNullOrEmpty(parseableAttribute.Name))
            {
                // An unnamed attribute defaults to the member name. For example, the AccessMask
                // property binds to the WMI property "AccessMask". This assignment mutates the
                // attribute object that GetCustomAttributes returned.
                parseableAttribute.Name = memberInfo.Name;
            }

            ParseableBaseObj parseableObj = null;

            if (memberInfo is MethodInfo)
            {
                parseableObj = new ParseableMethodObj(parseableAttribute, wmiObject, (MethodInfo)memberInfo);
            }
            else if (memberInfo is PropertyInfo)
            {
                // Properties are wrapped in ParseableMethodObj, the same type used for methods,
                // while fields use ParseableFieldObj.
                parseableObj = new ParseableMethodObj(parseableAttribute, wmiObject, (PropertyInfo)memberInfo);
            }
            else if (memberInfo is FieldInfo)
            {
                parseableObj = new ParseableFieldObj(parseableAttribute, wmiObject, (FieldInfo)memberInfo);
            }

            // Any other member kind returns null, and FindWmiParseableDefs skips that null.
            return parseableObj;
        }
        #endregion
    }
}
