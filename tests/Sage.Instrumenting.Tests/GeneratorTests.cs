/*
 * Checks that InstrumentingSourceBuilder emits C# source for a WMI class, with a BaseWmiObject
 * wrapper and a matching BaseWmiObjectCollection. It also checks that BuildWmiRuntimeCollection
 * reads every instance into a WmiDataSet. In that data set, one WmiCollection row links to
 * WmiObject rows, and each of those links to WmiProperty rows. When the generated source does not
 * compile, the data set keeps only the collection row, and the compiler errors go to Trace.
 */
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using Xunit;

namespace Sage.Instrumenting.Tests
{
    /// <summary>
    /// The C# source of a wrapper for any WMI class; any WMI class read into a data set through
    /// a wrapper generated and compiled at run time.
    /// </summary>
    public class GeneratorTests
    {
        public GeneratorTests()
        {
            WmiHost.Reset();
        }

        [Fact]
        public void SourceHoldsTheWrapperAndItsCollection()
        {
            // Four properties of four CIM types: string, uint32, string array and datetime. The
            // expected fields are string, uint, string[] and System.DateTime.
            StandIn.Define(@"root\Gadgets", "Gadget_Info", ("Name", CimType.String), ("Size", CimType.UInt32),
                ("Tags[]", CimType.String), ("Installed", CimType.DateTime));

            // The arguments are the C# namespace to emit, then the WMI namespace and class.
            string source = InstrumentingSourceBuilder.BuildWmiClassSourceCode("Generated", @"root\Gadgets", "Gadget_Info").ToString();

            string[] expected =
            {
                "using Sage.Parser;", "namespace Generated",
                "public class Gadget_Info : Sage.Instrumenting.BaseWmiObject",
                "private string m_name;", "private uint m_size;", "private string[] m_tags;", "private System.DateTime m_installed;",
                "public Gadget_Info(System.Management.ManagementObject mo)", ": base(mo)",
                "[ParseValue]", "public uint Size", "get { return m_size; }", "set { m_size = value; }",
                "public class Gadget_InfoCollection : Sage.Instrumenting.BaseWmiObjectCollection<Gadget_Info>",
                "private string m_wmiClassName = \"Gadget_Info\";", "protected override string ClassName",
                "private string m_wmiNamespace = @\"root\\Gadgets\";", "protected override string NamespacePath",
                "get { return m_wmiNamespace; }",
            };
            foreach (string line in expected)
            {
                Assert.Contains(line, source);
            }
            // Splitting on the marker gives one more piece than there are markers, so four means
            // one [ParseValue] per property.
            Assert.Equal(4, source.Split("[ParseValue]").Length - 1);
        }

        [Fact]
        public void RuntimeCollectionReadsEveryInstanceIntoTheDataSet()
        {
            ManagementClass gadget = StandIn.Define(@"root\Gadgets", "Gadget_Info",
                ("Name", CimType.String), ("Size", CimType.UInt32), ("Tags[]", CimType.String));
            StandIn.Add(gadget, ("Name", "alpha"), ("Size", 12), ("Tags", new[] { "a", "b" }));
            StandIn.Add(gadget, ("Name", "beta"), ("Size", 7));

            WmiDataSet set = InstrumentingSourceBuilder.BuildWmiRuntimeCollection(@"root\Gadgets", "Gadget_Info", "Generated");

            // Exactly one collection row. Its object rows are reached through the
            // WmiCollection_WmiObject relation, and their properties through
            // WmiObject_WmiProperty.
            DataRow collection = Assert.Single(set.WmiCollection.Rows.Cast<DataRow>());
            Assert.Equal(@"root\Gadgets", collection["Namespace"]);
            Assert.Equal("Gadget_Info", collection["ClassName"]);
            DataRow[] objects = collection.GetChildRows("WmiCollection_WmiObject");
            // Index numbers the instances from 0 in the order they were added.
            Assert.Equal(new[] { 0, 1 }, objects.Select(row => (int)row["Index"]));
            // Each object's properties are sorted as text, so the checks do not depend on the
            // order the rows were written.
            string[][] properties = objects.Select(row => row.GetChildRows("WmiObject_WmiProperty")
                .Select(property => property["Name"] + "=" + property["Value"]).OrderBy(text => text).ToArray()).ToArray();
            // A string array is written as "{ a,b }". For beta, the unset array still has a
            // property row, and its value prints as nothing.
            Assert.Equal(new[] { "Name=alpha", "Size=12", "Tags={ a,b }" }, properties[0]);
            Assert.Equal(new[] { "Name=beta", "Size=7", "Tags=" }, properties[1]);
        }

        [Fact]
        public void SourceThatDoesNotCompileLeavesOnlyTheCollectionRow()
        {
            // A property named as its class: C# gives no member its enclosing type's name.
            ManagementClass gadget = StandIn.Define(StandIn.Cimv2, "Gadget_Odd", ("Name", CimType.String), ("Gadget_Odd", CimType.String));
            StandIn.Add(gadget, ("Name", "alpha"));
            StringWriter trace = new StringWriter();
            // Compiler errors are reported through Trace, so a listener captures them into the
            // StringWriter.
            TextWriterTraceListener listener = new TextWriterTraceListener(trace);
            Trace.Listeners.Add(listener);
            try
            {
                WmiDataSet set = InstrumentingSourceBuilder.BuildWmiRuntimeCollection(StandIn.Cimv2, "Gadget_Odd", "Generated");

                // A failed compile throws nothing: the collection row is still added, but no
                // object or property rows are.
                Assert.Single(set.WmiCollection.Rows);
                Assert.Empty(set.WmiObject.Rows);
                Assert.Empty(set.WmiProperty.Rows);
            }
            finally
            {
                // Removed in finally so later tests do not write into this test's trace.
                Trace.Listeners.Remove(listener);
            }
            // C# compiler diagnostics carry the "error CS" prefix.
            Assert.Contains("error CS", trace.ToString());
        }
    }
}
