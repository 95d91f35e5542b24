// Stand-in for WMI (System.Management), used because WMI exists only on Windows.
// This file holds the host side (setting machines up) and the in-memory repository of
// machines, namespaces, classes and instances behind every other type of the stand-in.

using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;

namespace System.Management
{
    #region Host side

    /// <summary>
    /// Host side of the WMI stand-in, not part of WMI: tests and example programs use it to set
    /// up machines, namespaces, classes and instances in memory.
    /// </summary>
    public static class WmiHost
    {
        /// <summary>Host side: forgets every machine, class and instance, and stops every watcher.</summary>
        public static void Reset()
        {
            WmiStore.Reset();
        }

        /// <summary>
        /// Host side: a new class definition, not yet stored, for the machine and namespace of
        /// scopePath (such as \\.\root\CIMV2, \\OTHER\root\CIMV2 or root\CIMV2). Add properties
        /// and methods to it, then call Put.
        /// </summary>
        public static ManagementClass DefineClass(string scopePath, string className)
        {
            return new ManagementClass(new ManagementScope(scopePath), className);
        }
    }

    /// <summary>
    /// Host side of the WMI stand-in: the code run when a method is invoked. It gets the instance
    /// the method was called on (a fresh copy of the stored one; null for a static call) and an
    /// object holding every parameter (in values filled, out values to set), and returns
    /// ReturnValue.
    /// </summary>
    public delegate uint WmiMethodBody(ManagementObject instance, ManagementBaseObject parameters);

    /// <summary>Host side of the WMI stand-in: one parameter of a method added with AddMethod.</summary>
    public class WmiMethodParameter
    {
        /// <summary>Host side: a parameter of the given name and CIM type, in or out.</summary>
        public WmiMethodParameter(string name, CimType type, bool isOut)
        {
            Name = name;
            Type = type;
            IsOut = isOut;
        }

        internal string Name { get; private set; }
        internal CimType Type { get; private set; }
        internal bool IsOut { get; private set; }
    }

    #endregion Host side

    #region Definitions

    /// <summary>One property of a class definition.</summary>
    internal sealed class PropertyDef
    {
        internal string Name;
        internal CimType Type;
        internal bool IsArray;
        internal List<QualifierData> Qualifiers = new List<QualifierData>();

        internal PropertyDef Clone()
        {
            PropertyDef copy = new PropertyDef { Name = Name, Type = Type, IsArray = IsArray };
            copy.Qualifiers.AddRange(Qualifiers);
            return copy;
        }
    }

    /// <summary>One method of a class definition; never changed once made.</summary>
    internal sealed class MethodDef
    {
        internal string Name;
        internal WmiMethodBody Body;
        internal WmiMethodParameter[] Parameters;

        /// <summary>A __PARAMETERS object with the chosen parameters (all null), and ReturnValue if asked.</summary>
        internal ManagementBaseObject NewParameters(bool withIn, bool withOut, bool withReturnValue)
        {
            ClassDef definition = new ClassDef { Name = "__PARAMETERS" };
            foreach (WmiMethodParameter parameter in Parameters)
            {
                if (parameter.IsOut ? withOut : withIn)
                    definition.Add(parameter.Name, parameter.Type);
            }
            if (withReturnValue)
                definition.Add("ReturnValue", CimType.UInt32);
            return new ManagementBaseObject(definition, null, true);
        }
    }

    /// <summary>A class definition: name, properties in definition order, methods.</summary>
    internal sealed class ClassDef
    {
        internal string Name;
        internal List<PropertyDef> Properties = new List<PropertyDef>();
        internal List<MethodDef> Methods = new List<MethodDef>();

        internal ClassDef Add(string name, CimType type)
        {
            Properties.Add(new PropertyDef { Name = name, Type = type });
            return this;
        }

        internal PropertyDef FindProperty(string name)
        {
            return Properties.Find(p => WmiStore.SameName(p.Name, name));
        }

        internal MethodDef FindMethod(string name)
        {
            return Methods.Find(m => WmiStore.SameName(m.Name, name));
        }

        internal ClassDef Clone()
        {
            ClassDef copy = new ClassDef { Name = Name };
            Properties.ForEach(p => copy.Properties.Add(p.Clone()));
            copy.Methods.AddRange(Methods);
            return copy;
        }
    }

    #endregion Definitions

    #region Repository

    /// <summary>A stored instance: its identity and its values, replaced as a whole by each Put.</summary>
    internal sealed class InstanceRecord
    {
        internal long Id;
        internal Dictionary<string, object> Values;
    }

    /// <summary>A stored class: its definition (never changed in place) and its instances.</summary>
    internal sealed class ClassEntry
    {
        internal ClassDef Definition;
        internal List<InstanceRecord> Instances = new List<InstanceRecord>();

        internal InstanceRecord Find(long id)
        {
            return Instances.Find(r => id != 0 && r.Id == id);
        }
    }

    /// <summary>A namespace of a machine, by its full path such as root\CIMV2.</summary>
    internal sealed class NamespaceEntry
    {
        internal string Path;
        internal List<ClassEntry> Classes = new List<ClassEntry>();
    }

    /// <summary>A machine, by its canonical name.</summary>
    internal sealed class MachineEntry
    {
        internal string Name;
        internal List<NamespaceEntry> Namespaces = new List<NamespaceEntry>();
    }

    /// <summary>
    /// The in-memory repository. Every read and write of it happens under SyncRoot; method bodies
    /// and event handlers run outside it.
    /// </summary>
    internal static class WmiStore
    {
        internal const string NamespaceClassName = "__NAMESPACE";
        internal const string ModificationEventName = "__InstanceModificationEvent";
        internal static readonly object SyncRoot = new object();
        internal static readonly ClassDef NamespaceClass =
            new ClassDef { Name = NamespaceClassName }.Add("Name", CimType.String);
        internal static readonly ClassDef ModificationEventClass = new ClassDef { Name = ModificationEventName }
            .Add("TargetInstance", CimType.Object).Add("PreviousInstance", CimType.Object);

        private static readonly Dictionary<string, MachineEntry> m_machines =
            new Dictionary<string, MachineEntry>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<ManagementEventWatcher> m_watchers = new List<ManagementEventWatcher>();
        private static long m_lastId;

        internal static bool SameName(string first, string second)
        {
            return string.Equals(first, second, StringComparison.OrdinalIgnoreCase);
        }

        internal static void Reset()
        {
            List<ManagementEventWatcher> watchers;
            lock (SyncRoot)
                watchers = new List<ManagementEventWatcher>(m_watchers);
            // Stop waits for the delivery thread, so it is called outside the lock.
            watchers.ForEach(w => w.Stop());
            lock (SyncRoot)
                m_machines.Clear();
        }

        internal static long NextId()
        {
            return ++m_lastId;
        }

        /// <summary>Splits a path on '\' and '/', dropping empty parts.</summary>
        internal static List<string> SplitPath(string path)
        {
            return new List<string>((path ?? string.Empty).Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// The machine named by server: null, empty, ".", "localhost" and the host name mean this
        /// machine, which always exists; another exists once a class was put on it.
        /// </summary>
        internal static MachineEntry GetMachine(string server, bool create)
        {
            string name = server;
            if (string.IsNullOrEmpty(name) || name == "." || SameName(name, "localhost") || SameName(name, Dns.GetHostName()))
            {
                name = Dns.GetHostName();
                create = true;
            }
            MachineEntry machine;
            if (!m_machines.TryGetValue(name, out machine))
            {
                if (!create)
                    throw new COMException("The RPC server is unavailable. (Exception from HRESULT: 0x800706BA)", unchecked((int)0x800706BA));
                machine = new MachineEntry { Name = name };
                m_machines.Add(name, machine);
            }
            return machine;
        }

        /// <summary>
        /// The namespace with that path (empty means root\cimv2); with create, it and its parents
        /// are made as needed, otherwise an unknown one throws "Invalid namespace".
        /// </summary>
        internal static NamespaceEntry GetNamespace(MachineEntry machine, string path, bool create)
        {
            List<string> parts = SplitPath(path);
            if (parts.Count == 0)
                parts = SplitPath(@"root\cimv2");
            NamespaceEntry found = null;
            for (int count = create ? 1 : parts.Count; count <= parts.Count; count++)
            {
                string partial = string.Join("\\", parts.GetRange(0, count));
                found = machine.Namespaces.Find(n => SameName(n.Path, partial));
                if (found == null && !create)
                    throw new ManagementException("Invalid namespace");
                if (found == null)
                {
                    found = new NamespaceEntry { Path = partial };
                    machine.Namespaces.Add(found);
                }
            }
            return found;
        }

        /// <summary>The namespaces directly below the given one.</summary>
        internal static List<NamespaceEntry> ChildNamespaces(MachineEntry machine, NamespaceEntry parent)
        {
            int depth = SplitPath(parent.Path).Count + 1;
            return machine.Namespaces.FindAll(n => SplitPath(n.Path).Count == depth &&
                n.Path.StartsWith(parent.Path + "\\", StringComparison.OrdinalIgnoreCase));
        }

        internal static ClassEntry FindClass(NamespaceEntry ns, string className)
        {
            return ns.Classes.Find(c => SameName(c.Definition.Name, className));
        }

        /// <summary>The stored class; an unknown one throws "Invalid class".</summary>
        internal static ClassEntry GetClass(NamespaceEntry ns, string className)
        {
            ClassEntry entry = FindClass(ns, className);
            if (entry == null)
                throw new ManagementException("Invalid class");
            return entry;
        }

        /// <summary>Resolves machine, namespace and class of a path, throwing as WMI does.</summary>
        internal static ClassEntry GetClass(ManagementPath path, out MachineEntry machine, out NamespaceEntry ns)
        {
            machine = GetMachine(path.Server, false);
            ns = GetNamespace(machine, path.NamespacePath, false);
            return GetClass(ns, path.ClassName);
        }

        internal static void SetWatching(ManagementEventWatcher watcher, bool watching)
        {
            m_watchers.Remove(watcher);
            if (watching)
                m_watchers.Add(watcher);
        }

        /// <summary>Offers a modification made by Put to every started watcher.</summary>
        internal static void RaiseModification(MachineEntry machine, NamespaceEntry ns, ClassDef definition,
            Dictionary<string, object> previous, Dictionary<string, object> current)
        {
            m_watchers.ForEach(w => w.Offer(machine.Name, ns.Path, definition, previous, current));
        }
    }

    #endregion Repository
}
