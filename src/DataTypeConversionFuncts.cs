/*
 * Maps WMI CIM property types to C# type names and to Type objects. The PropertyData overload
 * forwards the property's type and array flag to the CimType overload, which picks a name by
 * switch and appends "[]" for arrays. ConvertToType starts from that name and swaps C# keywords
 * for full framework names through m_keywordTypes, because Type.GetType cannot resolve keywords
 * such as "uint". InstrumentingSourceBuilder uses the string form to type the fields of the
 * classes it generates.
 */
using System;
using System.Collections.Generic;
using System.Management;
using Sage.Diagnostics;

namespace Sage.Instrumenting
{
	public class DataTypeConversionFuncts
	{
        /// <summary>
        /// The types that ConvertToString names by their C# keywords.
        /// </summary>
        private static readonly Dictionary<string, Type> m_keywordTypes = new Dictionary<string, Type>
        {
            { "bool", typeof(bool) }, { "char", typeof(char) }, { "object", typeof(object) },
            { "float", typeof(float) }, { "double", typeof(double) }, { "string", typeof(string) },
            { "short", typeof(short) }, { "int", typeof(int) }, { "long", typeof(long) }, { "sbyte", typeof(sbyte) },
            { "ushort", typeof(ushort) }, { "uint", typeof(uint) }, { "ulong", typeof(ulong) }, { "byte", typeof(byte) }
        };

        /// <summary>
        /// A null property gives an empty string, not "object".
        /// </summary>
        public static string ConvertToString(PropertyData pd)
        {
            if (pd != null)
            {
                return ConvertToString(pd.Type, pd.IsArray);
            }

            return string.Empty;
        }

        /// <summary>
        /// Takes a CimType enum and returns the C# data type it maps to.
        /// Information is from msdn.com/library/d/system.management.cimtype.
        /// </summary>
        public static string ConvertToString(CimType cimType, bool isArray)
        {
            // Starts as "object", so any CimType the switch does not list falls through the
            // default case to object.
            string dataType = "object";

            switch (cimType)
            {
                case CimType.Boolean:
                    dataType = "bool";
                    break;
                case CimType.Char16:
                    dataType = "char";
                    break;
                case CimType.DateTime:
                    // DateTime has no C# keyword, so the full name is used here. It is absent from
                    // m_keywordTypes, so ConvertToType passes it to Type.GetType unchanged.
                    dataType = "System.DateTime";
                    break;
                case CimType.None:
                    // A property of no given type can hold any value.
                    dataType = "object";
                    break;
                case CimType.Object:
                    dataType = "object";
                    break;
                case CimType.Real32:
                    dataType = "float";
                    break;
                case CimType.Real64:
                    dataType = "double";
                    break;
                case CimType.Reference:
                    // A reference property holds a WMI object path, so it is typed as its string
                    // form.
                    dataType = "string";
                    break;
                case CimType.SInt16:
                    dataType = "short";
                    break;
                case CimType.SInt32:
                    dataType = "int";
                    break;
                case CimType.SInt64:
                    dataType = "long";
                    break;
                case CimType.SInt8:
                    dataType = "sbyte";
                    break;
                case CimType.String:
                    dataType = "string";
                    break;
                case CimType.UInt16:
                    dataType = "ushort";
                    break;
                case CimType.UInt32:
                    dataType = "uint";
                    break;
                case CimType.UInt64:
                    dataType = "ulong";
                    break;
                case CimType.UInt8:
                    dataType = "byte";
                    break;
                default:
                    break;
            }

            if (isArray)
            {
                // Example: CimType.UInt32 with isArray true gives "uint[]".
                dataType += "[]";
            }

            return dataType;
        }

        /// <summary>
        /// Converts a cim type to its corresponding C# type.
        /// </summary>
        public static Type ConvertToType(CimType cimType, bool isArray)
        {
            // C# keywords such as "uint" are turned into their full names, such as "System.UInt32",
            // which Type.GetType finds.
            string typStr = ConvertToString(cimType, isArray);
            Type keywordType;
            // Looks up the non-array name so arrays resolve too. UInt32 array: "uint" maps to
            // System.UInt32, giving "System.UInt32[]".
            if (m_keywordTypes.TryGetValue(ConvertToString(cimType, false), out keywordType))
                typStr = keywordType.FullName + (isArray ? "[]" : string.Empty);
            // Stays typeof(object) only when Type.GetType throws. A name it cannot find makes it
            // return null instead.
            Type type = typeof(System.Object);

            try
            {
                type = Type.GetType(typStr);
            }
            catch (Exception e)
            {
                // The failure is traced with the CIM type and exception message, and the method
                // then returns typeof(object).
                ErrorTrace.WriteLine(null, string.Format("There was an error converting Cim type {0}: {1}", cimType.ToString(), e.Message));
            }

            return type;
        }
    }
}
