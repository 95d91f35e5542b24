// Stand-in for WMI (System.Management), used because WMI exists only on Windows.
// This file holds the objects: classes, instances, their properties, qualifiers and values.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace System.Management
{
    #region Enumerations and small types

    /// <summary>The CIM type of a property or parameter, with WMI's numeric values.</summary>
    public enum CimType
    {
        /// <summary>No type.</summary>
        None = 0,
        /// <summary>Signed 16-bit integer.</summary>
        SInt16 = 2,
        /// <summary>Signed 32-bit integer.</summary>
        SInt32 = 3,
        /// <summary>32-bit floating point.</summary>
        Real32 = 4,
        /// <summary>64-bit floating point.</summary>
        Real64 = 5,
        /// <summary>String.</summary>
        String = 8,
        /// <summary>Boolean.</summary>
        Boolean = 11,
        /// <summary>Embedded object.</summary>
        Object = 13,
        /// <summary>Signed 8-bit integer.</summary>
        SInt8 = 16,
        /// <summary>Unsigned 8-bit integer.</summary>
        UInt8 = 17,
        /// <summary>Unsigned 16-bit integer.</summary>
        UInt16 = 18,
        /// <summary>Unsigned 32-bit integer.</summary>
        UInt32 = 19,
        /// <summary>Signed 64-bit integer.</summary>
        SInt64 = 20,
        /// <summary>Unsigned 64-bit integer.</summary>
        UInt64 = 21,
        /// <summary>Date and time, kept as a DMTF string.</summary>
        DateTime = 101,
        /// <summary>Object path, kept as a string.</summary>
        Reference = 102,
        /// <summary>16-bit character.</summary>
        Char16 = 103,
    }

    /// <summary>An error as WMI reports it, such as "Not found" or "Invalid class".</summary>
    public class ManagementException : SystemException
    {
        /// <summary>An exception with the given message.</summary>
        public ManagementException(string message) : base(message)
        {
        }
    }

    /// <summary>Options of a method call; accepted and not used by this stand-in.</summary>
    public class InvokeMethodOptions
    {
    }

    #endregion Enumerations and small types

    #region Values

    /// <summary>Keeps values in the CLR type of their CIM type, and copies them.</summary>
    internal static class CimValues
    {
        private static readonly Dictionary<CimType, Type> m_clrTypes = new Dictionary<CimType, Type>
        {
            { CimType.SInt8, typeof(sbyte) }, { CimType.UInt8, typeof(byte) }, { CimType.SInt16, typeof(short) },
            { CimType.UInt16, typeof(ushort) }, { CimType.SInt32, typeof(int) }, { CimType.UInt32, typeof(uint) },
            { CimType.SInt64, typeof(long) }, { CimType.UInt64, typeof(ulong) }, { CimType.Real32, typeof(float) },
            { CimType.Real64, typeof(double) }, { CimType.Boolean, typeof(bool) }, { CimType.Char16, typeof(char) },
            { CimType.String, typeof(string) }, { CimType.DateTime, typeof(string) }, { CimType.Reference, typeof(string) },
            { CimType.Object, typeof(ManagementBaseObject) }, { CimType.None, typeof(object) },
        };

        /// <summary>
        /// Converts with Convert.ChangeType: arrays element by element into a typed array, a
        /// DateTime for a datetime into a DMTF string; null stays null.
        /// </summary>
        internal static object ToCimValue(object value, CimType type, bool isArray)
        {
            if (value == null || !isArray)
                return ToScalar(value, type);
            Array source = (Array)value;
            Array result = Array.CreateInstance(m_clrTypes[type], source.Length);
            for (int i = 0; i < source.Length; i++)
                result.SetValue(ToScalar(source.GetValue(i), type), i);
            return result;
        }

        private static object ToScalar(object value, CimType type)
        {
            if (value == null || type == CimType.None)
                return value;
            if (type == CimType.Object)
                return (ManagementBaseObject)value;
            if (type == CimType.DateTime && value is DateTime)
                return ManagementDateTimeConverter.ToDmtfDateTime((DateTime)value);
            return Convert.ChangeType(value, m_clrTypes[type], CultureInfo.InvariantCulture);
        }

        /// <summary>Copies a value; arrays and embedded objects are copied too.</summary>
        internal static object Copy(object value)
        {
            ManagementBaseObject embedded = value as ManagementBaseObject;
            if (embedded != null)
                return new ManagementBaseObject(embedded.Definition, CopyAll(embedded.Values), false);
            Array array = value as Array;
            if (array == null)
                return value;
            Array copy = (Array)array.Clone();
            for (int i = 0; copy is ManagementBaseObject[] && i < copy.Length; i++)
                copy.SetValue(Copy(copy.GetValue(i)), i);
            return copy;
        }

        internal static Dictionary<string, object> CopyAll(Dictionary<string, object> values)
        {
            Dictionary<string, object> copy = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, object> pair in values)
                copy[pair.Key] = Copy(pair.Value);
            return copy;
        }
    }

    #endregion Values

    #region ManagementBaseObject

    /// <summary>
    /// An object of some class (an instance, a class, a parameter object or an event), holding
    /// its values by property name.
    /// </summary>
    public class ManagementBaseObject
    {
        private ClassDef m_definition;
        private bool m_ownsDefinition;
        private Dictionary<string, object> m_values;

        internal ManagementBaseObject(ClassDef definition, Dictionary<string, object> values, bool ownsDefinition)
        {
            m_definition = definition;
            m_ownsDefinition = ownsDefinition;
            m_values = values ?? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>The properties of the object, in definition order.</summary>
        public PropertyDataCollection Properties { get { return new PropertyDataCollection(this); } }

        /// <summary>
        /// Gets or sets a property value; setting converts it to the property's CIM type. An
        /// unknown name throws ManagementException("Not found").
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                object value;
                m_values.TryGetValue(GetPropertyDef(propertyName).Name, out value);
                return value;
            }
            set
            {
                PropertyDef property = GetPropertyDef(propertyName);
                m_values[property.Name] = CimValues.ToCimValue(value, property.Type, property.IsArray);
            }
        }

        /// <summary>The class definition; a ManagementClass looks it up on first use.</summary>
        internal virtual ClassDef Definition { get { return m_definition; } }

        internal ClassDef RawDefinition { get { return m_definition; } }

        internal Dictionary<string, object> Values { get { return m_values; } set { m_values = value; } }

        internal void SetDefinition(ClassDef definition, bool owns)
        {
            m_definition = definition;
            m_ownsDefinition = owns;
        }

        /// <summary>Makes the definition this object's own, so editing it never changes a shared one.</summary>
        internal ClassDef OwnDefinition()
        {
            if (!m_ownsDefinition)
                SetDefinition(Definition.Clone(), true);
            return Definition;
        }

        internal PropertyDef GetPropertyDef(string name)
        {
            PropertyDef property = Definition.FindProperty(name);
            if (property == null)
                throw new ManagementException("Not found");
            return property;
        }

        /// <summary>False when the class has no such property; used by the query evaluator.</summary>
        internal bool TryGetValue(string name, out object value)
        {
            value = null;
            PropertyDef property = Definition.FindProperty(name);
            if (property == null)
                return false;
            m_values.TryGetValue(property.Name, out value);
            return true;
        }
    }

    #endregion ManagementBaseObject

    #region ManagementObject

    /// <summary>
    /// An instance of a class on a machine and namespace. Copies of a stored instance share its
    /// identity, so Get, Put, Delete and InvokeMethod reach the stored original.
    /// </summary>
    public class ManagementObject : ManagementBaseObject
    {
        private readonly ManagementPath m_path;
        private readonly ManagementScope m_scope;
        private long m_id;

        internal ManagementObject(ClassDef definition, Dictionary<string, object> values, ManagementPath path,
            ManagementScope scope, long id, bool ownsDefinition)
            : base(definition, values, ownsDefinition)
        {
            m_path = path;
            m_scope = scope;
            m_id = id;
        }

        /// <summary>Server, namespace and class of the object.</summary>
        public ManagementPath Path { get { return m_path; } }

        /// <summary>The scope the object was obtained through.</summary>
        public ManagementScope Scope { get { return m_scope; } }

        /// <summary>Re-reads the stored instance in place; one not stored throws "Not found".</summary>
        public void Get()
        {
            GetCore();
        }

        /// <summary>
        /// Stores the object: a new instance is inserted; one that came from the store replaces its
        /// stored original, a modification that started watchers are told of.
        /// </summary>
        public ManagementPath Put()
        {
            return PutCore();
        }

        /// <summary>Removes the stored instance; one not stored throws "Not found".</summary>
        public void Delete()
        {
            lock (WmiStore.SyncRoot)
            {
                ClassEntry entry = WmiStore.GetClass(m_path, out _, out _);
                if (!entry.Instances.Remove(entry.Find(m_id)))
                    throw new ManagementException("Not found");
            }
        }

        /// <summary>Sets a property value, as the indexer does.</summary>
        public void SetPropertyValue(string propertyName, object propertyValue)
        {
            this[propertyName] = propertyValue;
        }

        /// <summary>
        /// Runs a method on this object. args map by position to all the method's parameters, in
        /// and out, in declared order (args may be null or shorter); out values are written back
        /// into args. Returns ReturnValue as a boxed UInt32.
        /// </summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            ManagementObject target;
            MethodDef method = ResolveMethod(methodName, out target);
            ManagementBaseObject parameters = method.NewParameters(true, true, false);
            int count = args == null ? 0 : Math.Min(args.Length, method.Parameters.Length);
            for (int i = 0; i < count; i++)
            {
                if (!method.Parameters[i].IsOut)
                    parameters[method.Parameters[i].Name] = args[i];
            }
            uint returnValue = method.Body(target, parameters);
            for (int i = 0; i < count; i++)
            {
                if (method.Parameters[i].IsOut)
                    args[i] = parameters[method.Parameters[i].Name];
            }
            return returnValue;
        }

        internal virtual void GetCore()
        {
            lock (WmiStore.SyncRoot)
            {
                if (m_id == 0 && RawDefinition == WmiStore.NamespaceClass)
                {
                    // A __NAMESPACE object stands for a child namespace, which must still exist.
                    MachineEntry machine = WmiStore.GetMachine(m_path.Server, false);
                    WmiStore.GetNamespace(machine, m_path.NamespacePath + "\\" + this["Name"], false);
                    return;
                }
                ClassEntry entry = WmiStore.GetClass(m_path, out _, out _);
                InstanceRecord record = entry.Find(m_id);
                if (record == null)
                    throw new ManagementException("Not found");
                SetDefinition(entry.Definition, false);
                Values = CimValues.CopyAll(record.Values);
            }
        }

        internal virtual ManagementPath PutCore()
        {
            lock (WmiStore.SyncRoot)
            {
                ClassEntry entry = WmiStore.GetClass(m_path, out MachineEntry machine, out NamespaceEntry ns);
                Dictionary<string, object> values = CimValues.CopyAll(Values);
                InstanceRecord record = entry.Find(m_id);
                if (record == null)
                {
                    // New, or deleted since it was read: stored (again) as an insertion.
                    m_id = m_id == 0 ? WmiStore.NextId() : m_id;
                    entry.Instances.Add(new InstanceRecord { Id = m_id, Values = values });
                }
                else
                {
                    Dictionary<string, object> previous = record.Values;
                    record.Values = values;
                    WmiStore.RaiseModification(machine, ns, entry.Definition, previous, values);
                }
            }
            return m_path;
        }

        /// <summary>
        /// Finds the method in the stored class, and the instance for the body: a fresh copy of
        /// the stored original.
        /// </summary>
        internal virtual MethodDef ResolveMethod(string methodName, out ManagementObject target)
        {
            lock (WmiStore.SyncRoot)
            {
                ClassEntry entry = WmiStore.GetClass(m_path, out _, out _);
                MethodDef method = entry.Definition.FindMethod(methodName);
                if (method == null)
                    throw new ManagementException("Method not found");
                InstanceRecord record = entry.Find(m_id);
                if (record == null)
                    throw new ManagementException("Not found");
                target = new ManagementObject(entry.Definition, CimValues.CopyAll(record.Values),
                    ManagementPath.ForClass(m_path, m_path.ClassName), m_scope, m_id, false);
                return method;
            }
        }
    }

    #endregion ManagementObject

    #region ManagementClass

    /// <summary>
    /// A class. Made from a path, it is looked up on first use (Properties, method calls); made
    /// by WmiHost.DefineClass, it is a new definition that Put stores.
    /// </summary>
    public class ManagementClass : ManagementObject
    {
        /// <summary>
        /// The class at the path: Server (empty means this machine), NamespacePath (empty means
        /// root\cimv2) and ClassName. Nothing is looked up until the class is used.
        /// </summary>
        public ManagementClass(ManagementPath path)
            : base(null, null, path, new ManagementScope(path), 0, true)
        {
        }

        /// <summary>
        /// The class at a path such as \\server\root\cimv2:Win32_Share, root\cimv2:Win32_Share or
        /// Win32_Share (this machine, root\cimv2).
        /// </summary>
        public ManagementClass(string path)
            : this(new ManagementPath(path, true))
        {
        }

        /// <summary>A new definition, or (with a definition given) a class already looked up.</summary>
        internal ManagementClass(ClassDef definition, ManagementPath path, ManagementScope scope)
            : base(definition, null, path, scope, 0, true)
        {
        }

        internal ManagementClass(ManagementScope scope, string className)
            : this(new ClassDef { Name = className }, ManagementPath.ForClass(scope.Path, className), scope)
        {
        }

        /// <summary>
        /// An object holding the method's in parameters, all null, to fill and pass to
        /// InvokeMethod. An unknown method throws "Method not found".
        /// </summary>
        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            ManagementObject target;
            return ResolveMethod(methodName, out target).NewParameters(true, false, false);
        }

        /// <summary>
        /// Runs a static method (the body gets no instance) and returns an object holding its out
        /// parameters and ReturnValue (uint32).
        /// </summary>
        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            ManagementObject target;
            MethodDef method = ResolveMethod(methodName, out target);
            ManagementBaseObject parameters = method.NewParameters(true, true, false);
            foreach (WmiMethodParameter parameter in method.Parameters)
            {
                object value;
                if (!parameter.IsOut && inParameters != null && inParameters.TryGetValue(parameter.Name, out value))
                    parameters[parameter.Name] = value;
            }
            uint returnValue = method.Body(target, parameters);
            ManagementBaseObject result = method.NewParameters(false, true, true);
            foreach (PropertyDef property in result.Definition.Properties)
            {
                result[property.Name] = property.Name == "ReturnValue" ? returnValue : parameters[property.Name];
            }
            return result;
        }

        /// <summary>Host side of the WMI stand-in: adds (or replaces) a method of this class.</summary>
        public void AddMethod(string name, WmiMethodBody body, params WmiMethodParameter[] parameters)
        {
            ClassDef definition = OwnDefinition();
            definition.Methods.RemoveAll(m => WmiStore.SameName(m.Name, name));
            definition.Methods.Add(new MethodDef { Name = name, Body = body, Parameters = parameters });
        }

        /// <summary>
        /// Host side of the WMI stand-in: a new instance of this class, not stored, all values
        /// null; Put inserts it.
        /// </summary>
        public ManagementObject CreateInstance()
        {
            ClassDef definition = Definition.Clone();
            return new ManagementObject(definition, null, ManagementPath.ForClass(Path, definition.Name), Scope, 0, true);
        }

        internal override ClassDef Definition
        {
            get
            {
                if (RawDefinition == null)
                    GetCore();
                return RawDefinition;
            }
        }

        /// <summary>Looks the class up (again) in the store.</summary>
        internal override void GetCore()
        {
            lock (WmiStore.SyncRoot)
            {
                SetDefinition(WmiStore.GetClass(Path, out _, out _).Definition.Clone(), true);
            }
        }

        /// <summary>
        /// Stores the definition, making the machine and namespace as needed; a class that exists
        /// gets the new definition and keeps its instances.
        /// </summary>
        internal override ManagementPath PutCore()
        {
            ClassDef definition = Definition.Clone();
            lock (WmiStore.SyncRoot)
            {
                MachineEntry machine = WmiStore.GetMachine(Path.Server, true);
                NamespaceEntry ns = WmiStore.GetNamespace(machine, Path.NamespacePath, true);
                ClassEntry entry = WmiStore.FindClass(ns, definition.Name);
                if (entry == null)
                    ns.Classes.Add(new ClassEntry { Definition = definition });
                else
                    entry.Definition = definition;
            }
            return Path;
        }

        internal override MethodDef ResolveMethod(string methodName, out ManagementObject target)
        {
            target = null;
            MethodDef method = Definition.FindMethod(methodName);
            if (method == null)
                throw new ManagementException("Method not found");
            return method;
        }
    }

    #endregion ManagementClass

    #region Properties and qualifiers

    /// <summary>The properties of an object, by name (without regard to case) or in order.</summary>
    public class PropertyDataCollection : IEnumerable
    {
        private readonly ManagementBaseObject m_owner;

        internal PropertyDataCollection(ManagementBaseObject owner)
        {
            m_owner = owner;
        }

        /// <summary>The property of that name; an unknown name throws "Not found".</summary>
        public PropertyData this[string propertyName]
        {
            get { return new PropertyData(m_owner, m_owner.GetPropertyDef(propertyName).Name); }
        }

        /// <summary>
        /// Host side of the WMI stand-in, on a class being defined: adds a property (replacing one
        /// of the same name) and returns it.
        /// </summary>
        public PropertyData Add(string propertyName, CimType propertyType, bool isArray)
        {
            ClassDef definition = m_owner.OwnDefinition();
            definition.Properties.RemoveAll(p => WmiStore.SameName(p.Name, propertyName));
            definition.Properties.Add(new PropertyDef { Name = propertyName, Type = propertyType, IsArray = isArray });
            return new PropertyData(m_owner, propertyName);
        }

        /// <summary>Enumerates the properties in definition order.</summary>
        public IEnumerator GetEnumerator()
        {
            return m_owner.Definition.Properties.ConvertAll(p => new PropertyData(m_owner, p.Name)).GetEnumerator();
        }
    }

    /// <summary>One property of an object: its definition and its value in that object.</summary>
    public class PropertyData
    {
        private readonly ManagementBaseObject m_owner;
        private readonly string m_name;

        internal PropertyData(ManagementBaseObject owner, string name)
        {
            m_owner = owner;
            m_name = name;
        }

        /// <summary>The property name as defined.</summary>
        public string Name { get { return m_owner.GetPropertyDef(m_name).Name; } }

        /// <summary>The CIM type of the property.</summary>
        public CimType Type { get { return m_owner.GetPropertyDef(m_name).Type; } }

        /// <summary>Whether the property holds an array.</summary>
        public bool IsArray { get { return m_owner.GetPropertyDef(m_name).IsArray; } }

        /// <summary>The value in the owning object; setting converts it and writes it into that object.</summary>
        public object Value { get { return m_owner[m_name]; } set { m_owner[m_name] = value; } }

        /// <summary>The qualifiers of the property.</summary>
        public QualifierDataCollection Qualifiers { get { return new QualifierDataCollection(m_owner, m_name); } }
    }

    /// <summary>The qualifiers of one property.</summary>
    public class QualifierDataCollection : IEnumerable
    {
        private readonly ManagementBaseObject m_owner;
        private readonly string m_propertyName;

        internal QualifierDataCollection(ManagementBaseObject owner, string propertyName)
        {
            m_owner = owner;
            m_propertyName = propertyName;
        }

        /// <summary>Enumerates the qualifiers in the order they were added.</summary>
        public IEnumerator GetEnumerator()
        {
            return new List<QualifierData>(m_owner.GetPropertyDef(m_propertyName).Qualifiers).GetEnumerator();
        }
    }

    /// <summary>One qualifier: a name and a value.</summary>
    public class QualifierData
    {
        internal QualifierData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>The qualifier name.</summary>
        public string Name { get; private set; }

        /// <summary>The qualifier value.</summary>
        public object Value { get; private set; }
    }

    #endregion Properties and qualifiers
}
