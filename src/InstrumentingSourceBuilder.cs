using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Reflection;
using Sage.Parser;
using Sage.Instrumenting;
using Sage.CodeBuilder;
using Sage.Diagnostics;

namespace Sage.Instrumenting
{
	/// <summary>
	/// A tool that can generate an instrumenting class for a WMI class.
	/// </summary>
	public class InstrumentingSourceBuilder
	{
        /// <summary>
        /// Generate a C# WMI class, compile the source code, and collect the WMI objects into a data set.
        /// </summary>
        public static WmiDataSet BuildWmiRuntimeCollection(string wmiNamespace, string wmiClassName, string classNamespace)
        {
            WmiDataSet wmiSet = new WmiDataSet();

            // The generated source holds two classes, one named after the WMI class and one with
            // "Collection" appended, so the name built below must match that suffix.
            NamespaceUnit ns = InstrumentingSourceBuilder.BuildWmiClassSourceCode(classNamespace, wmiNamespace, wmiClassName);
            CSharpClassBuilder builder = new CSharpClassBuilder(ns);
            builder.AddAssemblyReference("Sage.Parser.dll");
            builder.AddAssemblyReference("Sage.Instrumenting.dll");
            builder.AddAssemblyReference("System.Management.dll");

            // Full type name of the generated collection class, for example
            // "MyNs.Win32_DiskCollection" for classNamespace "MyNs" and class "Win32_Disk".
            string collectionTypeName = string.Format("{0}.{1}Collection", classNamespace, wmiClassName);

            // A null result leaves the data set with only the collection row added below.
            object collectionObject = builder.BuildToObject("Sage.Temp", collectionTypeName);

            //add initial row to collection in data set
            WmiDataSet.WmiCollectionRow collRow = wmiSet.WmiCollection.AddWmiCollectionRow(wmiNamespace, wmiClassName);

            // Any exception during fetch or iteration is swallowed, so the caller receives
            // whatever rows were added before the failure.
            try
            {
                if (collectionObject != null)
                {
                    Type typObj = collectionObject.GetType();

                    //SafeFetch will fetch all the WMI objects in the collection
                    // so that we can iterate through them all.
                    typObj.InvokeMember("SafeFetch",
                        BindingFlags.InvokeMethod,
                        null, collectionObject, null);

                    // Zero-based index of each WMI object within this collection, stored on its
                    // object row.
                    int i = 0;

                    //cast collection of objects as an ICollection
                    //  so that it can be iterated
                    foreach (object obj in (collectionObject as ICollection))
                    {
                        //for each object, add a row to the data set of objects
                        WmiDataSet.WmiObjectRow objRow = wmiSet.WmiObject.AddWmiObjectRow(i++, collRow);

                        //from that object build the property name value pairs
                        //  note, the object must derive from BaseWmiObject or a 
                        //  runtime error occurs.
                        List<PropertyFuncts.WmiPropertyNameValuePair> propList
                            = PropertyFuncts.BuildPropertyNameValueList(obj as BaseWmiObject);

                        //for each property/value pair, add a row to the table
                        foreach (PropertyFuncts.WmiPropertyNameValuePair pair in propList)
                        {
                            // Each property row is linked to its object row, which in turn is
                            // linked to the single collection row.
                            wmiSet.WmiProperty.AddWmiPropertyRow(pair.Name, pair.Value, objRow);
                        }
                    }
                }
            }
            catch (Exception)
            {
                //eat it
            }

            return wmiSet;
        }

        /// <summary>
        /// Automatically build a class that handles the given namespace and wmi class.
        /// </summary>
        public static NamespaceUnit BuildWmiClassSourceCode(string classNamespace, string wmiNamespace, string csClassName)
        {
            NamespaceUnit ns = new NamespaceUnit(classNamespace);

            ns.AddUsingStatement("using System;");
            ns.AddUsingStatement("using System.Collections.Generic;");
            ns.AddUsingStatement("using System.Text;");
            ns.AddUsingStatement("using System.Management;");
            ns.AddUsingStatement("using Sage.Parser;");
            ns.AddUsingStatement("using Sage.Instrumenting;");

            // The C# class name is the WMI class name, so the WMI class name must also be a valid
            // C# identifier.
            ClassElement wmiClass = ns.CreateClass(AccessModifier.Public, csClassName);

            wmiClass.Comment.AddSummaryLine(string.Format("An object that encapsulates the WMI {0} class.", csClassName));

            wmiClass.AddInheritanceType(typeof(BaseWmiObject));

            // The generated constructor takes the ManagementObject and passes it to the
            // BaseWmiObject constructor.
            wmiClass.DefaultConstructor.Parameters.Add(new DataType(typeof(ManagementObject)), "mo");
            wmiClass.DefaultConstructor.AddDerivedBaseParameter("mo");

            // The class schema is read from WMI at generation time, so the generated properties
            // reflect the machine this runs on.
            ManagementClass mc = WmiClassBuilder.BuildManagementClass(wmiNamespace, csClassName);
            AddWmiProperties(mc, wmiClass);

            string csCollectionName = csClassName + "Collection";

            ClassElement wmiCollClass = ns.CreateClass(AccessModifier.Public, csCollectionName);
            // The base type is given as a string because the generic argument is the class being
            // generated, which does not exist yet.
            wmiCollClass.AddInheritanceType("Sage.Instrumenting.BaseWmiObjectCollection<" + csClassName + ">");

            wmiCollClass.DefaultConstructor.Comment.AddSummaryLine("Constructor");
            wmiCollClass.DefaultConstructor.Comment.AddExceptionLine("System.Management.ManagementException", "Throws an exception when the WMI command//query is invalid.");
            wmiCollClass.DefaultConstructor.Comment.AddExceptionLine("System.Runtime.InteropServices.COMException", "Throws an exception when WMI cannot find the specified machine name, or due to security issues.");

            FieldElement field = new FieldElement("m_wmiClassName", AccessModifier.Private, DataType.StringDataType);
            // The value is emitted as a quoted C# string literal, for example "Win32_Service" in
            // quotes.
            field.SetAssignmentExpression(string.Format("\"{0}\"", csClassName));
            wmiCollClass.Fields.Add(field);

            PropertyElement prop = new PropertyElement("ClassName", AccessModifier.Protected, DataType.StringDataType);
            prop.SetIsOverriding();
            prop.GetterBlock.AddSourceExpressionLine("get { return m_wmiClassName; }");
            wmiCollClass.Properties.Add(prop);

            // The collection queries the namespace the schema was read from, as a verbatim string.
            FieldElement nsField = new FieldElement("m_wmiNamespace", AccessModifier.Private, DataType.StringDataType);
            nsField.SetAssignmentExpression(string.Format("@\"{0}\"", wmiNamespace));
            wmiCollClass.Fields.Add(nsField);

            PropertyElement nsProp = new PropertyElement("NamespacePath", AccessModifier.Protected, DataType.StringDataType);
            nsProp.SetIsOverriding();
            nsProp.GetterBlock.AddSourceExpressionLine("get { return m_wmiNamespace; }");
            wmiCollClass.Properties.Add(nsProp);

            return ns;
        }

        /// <summary>
        /// For example, a WMI property "ProcessId" becomes the field "m_processid".
        /// </summary>
        internal static string CreateFieldName(PropertyData pd)
        {
            // Two WMI properties whose names differ only in case would map to the same field name.
            return string.Format("m_{0}", pd.Name.ToLower());
        }

        internal static void AddWmiProperties(ManagementClass mgmtClass, ClassElement wmiClass)
        {
            // A null class or schema adds no members.
            if (mgmtClass == null || wmiClass == null)
            {
                return;
            }

            foreach (PropertyData pd in mgmtClass.Properties)
            {
                // Each field's C# type comes from the property's CIM type, with "[]" appended for
                // arrays.
                string typeStr = DataTypeConversionFuncts.ConvertToString(pd);

                FieldElement fe = new FieldElement(CreateFieldName(pd), AccessModifier.Private, new DataType(typeStr));
                wmiClass.Fields.Add(fe);

                PropertyElement pe = new PropertyElement(pd.Name, AccessModifier.Public, fe, PropertyAccessorType.GetAndSet);
                pe.Attributes.Add("ParseValue");
                wmiClass.Properties.Add(pe);
            }
        }
	}
}
