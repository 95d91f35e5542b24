using System;
using System.Data;

namespace Sage.Instrumenting
{
    /// <summary>
    /// Typed data set of WMI objects read at run time: one WmiCollection row per WMI class read,
    /// one WmiObject row per instance, one WmiProperty row per property value.
    /// </summary>
    public class WmiDataSet : DataSet
    {
        #region Members
        private WmiCollectionDataTable m_wmiCollection = new WmiCollectionDataTable();
        private WmiObjectDataTable m_wmiObject = new WmiObjectDataTable();
        private WmiPropertyDataTable m_wmiProperty = new WmiPropertyDataTable();
        #endregion Members

        #region Construction
        /// <summary>
        /// Creates the three tables and relates each child row to its parent by the parent's Id.
        /// </summary>
        public WmiDataSet()
        {
            DataSetName = "WmiDataSet";
            Tables.Add(m_wmiCollection);
            Tables.Add(m_wmiObject);
            Tables.Add(m_wmiProperty);
            Relations.Add("WmiCollection_WmiObject", m_wmiCollection.Columns["Id"], m_wmiObject.Columns["CollectionId"]);
            Relations.Add("WmiObject_WmiProperty", m_wmiObject.Columns["Id"], m_wmiProperty.Columns["ObjectId"]);
        }
        #endregion Construction

        #region Properties
        /// <summary>
        /// The WMI classes read, by namespace and class name.
        /// </summary>
        public WmiCollectionDataTable WmiCollection
        {
            get { return m_wmiCollection; }
        }

        /// <summary>
        /// The instances read, by their index within their collection.
        /// </summary>
        public WmiObjectDataTable WmiObject
        {
            get { return m_wmiObject; }
        }

        /// <summary>
        /// The property values of each instance, by name.
        /// </summary>
        public WmiPropertyDataTable WmiProperty
        {
            get { return m_wmiProperty; }
        }
        #endregion Properties

        #region Tables
        /// <summary>
        /// Columns Id (numbered automatically), Namespace and ClassName.
        /// </summary>
        public class WmiCollectionDataTable : DataTable
        {
            public WmiCollectionDataTable() : base("WmiCollection")
            {
                AddIdColumn(this);
                Columns.Add("Namespace", typeof(string));
                Columns.Add("ClassName", typeof(string));
            }

            public WmiCollectionRow AddWmiCollectionRow(string wmiNamespace, string className)
            {
                WmiCollectionRow row = (WmiCollectionRow)NewRow();
                row["Namespace"] = wmiNamespace;
                row["ClassName"] = className;
                Rows.Add(row);
                return row;
            }

            protected override Type GetRowType()
            {
                return typeof(WmiCollectionRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new WmiCollectionRow(builder);
            }
        }

        /// <summary>
        /// Columns Id (numbered automatically), Index and CollectionId.
        /// </summary>
        public class WmiObjectDataTable : DataTable
        {
            public WmiObjectDataTable() : base("WmiObject")
            {
                AddIdColumn(this);
                Columns.Add("Index", typeof(int));
                Columns.Add("CollectionId", typeof(int));
            }

            public WmiObjectRow AddWmiObjectRow(int index, WmiCollectionRow parentCollection)
            {
                WmiObjectRow row = (WmiObjectRow)NewRow();
                row["Index"] = index;
                row["CollectionId"] = parentCollection["Id"];
                Rows.Add(row);
                return row;
            }

            protected override Type GetRowType()
            {
                return typeof(WmiObjectRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new WmiObjectRow(builder);
            }
        }

        /// <summary>
        /// Columns Name, Value and ObjectId.
        /// </summary>
        public class WmiPropertyDataTable : DataTable
        {
            public WmiPropertyDataTable() : base("WmiProperty")
            {
                Columns.Add("Name", typeof(string));
                Columns.Add("Value", typeof(string));
                Columns.Add("ObjectId", typeof(int));
            }

            public DataRow AddWmiPropertyRow(string name, string value, WmiObjectRow parentObject)
            {
                return Rows.Add(name, value, parentObject["Id"]);
            }
        }
        #endregion Tables

        #region Rows
        /// <summary>
        /// A row of the WmiCollection table.
        /// </summary>
        public class WmiCollectionRow : DataRow
        {
            internal WmiCollectionRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>
        /// A row of the WmiObject table.
        /// </summary>
        public class WmiObjectRow : DataRow
        {
            internal WmiObjectRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
        #endregion Rows

        private static void AddIdColumn(DataTable table)
        {
            DataColumn id = table.Columns.Add("Id", typeof(int));
            id.AutoIncrement = true;
            id.AllowDBNull = false;
            table.PrimaryKey = new DataColumn[] { id };
        }
    }
}
