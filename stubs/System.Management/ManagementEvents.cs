// Stand-in for WMI (System.Management), used because WMI exists only on Windows.
// This file holds event queries and the watcher, which is told of each modification made by
// Put and raises EventArrived on a thread of its own.

using System;
using System.Collections.Generic;
using System.Threading;

namespace System.Management
{
    /// <summary>An event query: event class, polling interval and condition.</summary>
    public class WqlEventQuery
    {
        /// <summary>The event class; this stand-in raises __InstanceModificationEvent.</summary>
        public string EventClassName { get; set; }

        /// <summary>The polling interval; accepted and not needed, as nothing is polled.</summary>
        public TimeSpan WithinInterval { get; set; }

        /// <summary>The condition an event must meet, such as TargetInstance ISA 'Win32_LogicalDisk'.</summary>
        public string Condition { get; set; }
    }

    /// <summary>Handles EventArrived of a ManagementEventWatcher.</summary>
    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    /// <summary>The data of EventArrived.</summary>
    public class EventArrivedEventArgs : EventArgs
    {
        internal EventArrivedEventArgs(ManagementBaseObject newEvent)
        {
            NewEvent = newEvent;
        }

        /// <summary>
        /// The event: an __InstanceModificationEvent with TargetInstance (the new state) and
        /// PreviousInstance (the old one).
        /// </summary>
        public ManagementBaseObject NewEvent { get; private set; }
    }

    /// <summary>
    /// Watches the machine and namespace of a scope. While started, it raises EventArrived on its
    /// own thread for each Put that modifies a stored instance there and meets the condition.
    /// </summary>
    public class ManagementEventWatcher : IDisposable
    {
        private readonly ManagementScope m_scope;
        private readonly WqlEventQuery m_query;
        private Delivery m_delivery;

        /// <summary>A watcher of the query in the scope; nothing is looked up until Start.</summary>
        public ManagementEventWatcher(ManagementScope scope, WqlEventQuery query)
        {
            m_scope = scope;
            m_query = query;
        }

        /// <summary>Raised on the watcher's own thread for each event.</summary>
        public event EventArrivedEventHandler EventArrived;

        /// <summary>
        /// Starts delivering events (when not started). An unknown machine throws the RPC
        /// COMException, an unknown namespace "Invalid namespace", a condition it cannot parse
        /// "Invalid query", an event class other than __InstanceModificationEvent "Invalid class".
        /// </summary>
        public void Start()
        {
            lock (WmiStore.SyncRoot)
            {
                if (m_delivery != null)
                    return;
                MachineEntry machine = WmiStore.GetMachine(m_scope.Path.Server, false);
                NamespaceEntry ns = WmiStore.GetNamespace(machine, m_scope.Path.NamespacePath, false);
                if (!WmiStore.SameName(m_query.EventClassName, WmiStore.ModificationEventName))
                    throw new ManagementException("Invalid class");
                Delivery delivery = new Delivery { Machine = machine.Name, Namespace = ns.Path };
                if (!string.IsNullOrEmpty(m_query.Condition))
                    delivery.Condition = WqlParser.ParseCondition(m_query.Condition);
                delivery.Thread = new Thread(() => Deliver(delivery));
                delivery.Thread.IsBackground = true;
                delivery.Thread.Start();
                m_delivery = delivery;
                WmiStore.SetWatching(this, true);
            }
        }

        /// <summary>
        /// Stops delivering events: once it returns, no event is raised (one being handled on the
        /// watcher's thread finishes first). Does nothing when not started.
        /// </summary>
        public void Stop()
        {
            Delivery delivery;
            lock (WmiStore.SyncRoot)
            {
                delivery = m_delivery;
                if (delivery == null)
                    return;
                m_delivery = null;
                WmiStore.SetWatching(this, false);
            }
            lock (delivery.Queue)
            {
                delivery.Running = false;
                Monitor.PulseAll(delivery.Queue);
            }
            // A handler that stops its own watcher cannot wait for itself.
            if (Thread.CurrentThread != delivery.Thread)
                delivery.Thread.Join();
        }

        /// <summary>Stops the watcher.</summary>
        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Called by Put under the repository lock: queues the event when the watcher is started on
        /// that machine and namespace and the condition holds.
        /// </summary>
        internal void Offer(string machine, string ns, ClassDef definition, Dictionary<string, object> previous,
            Dictionary<string, object> current)
        {
            Delivery delivery = m_delivery;
            if (delivery == null || !WmiStore.SameName(delivery.Machine, machine) || !WmiStore.SameName(delivery.Namespace, ns))
                return;
            ManagementBaseObject newEvent = new ManagementBaseObject(WmiStore.ModificationEventClass, null, false);
            newEvent["TargetInstance"] = new ManagementBaseObject(definition, CimValues.CopyAll(current), false);
            newEvent["PreviousInstance"] = new ManagementBaseObject(definition, CimValues.CopyAll(previous), false);
            if (delivery.Condition != null && !delivery.Condition.Evaluate(newEvent))
                return;
            lock (delivery.Queue)
            {
                delivery.Queue.Enqueue(newEvent);
                Monitor.Pulse(delivery.Queue);
            }
        }

        private void Deliver(Delivery delivery)
        {
            while (true)
            {
                ManagementBaseObject newEvent;
                lock (delivery.Queue)
                {
                    while (delivery.Running && delivery.Queue.Count == 0)
                        Monitor.Wait(delivery.Queue);
                    if (!delivery.Running)
                        return;
                    newEvent = delivery.Queue.Dequeue();
                }
                EventArrivedEventHandler handler = EventArrived;
                try
                {
                    if (handler != null)
                        handler(this, new EventArrivedEventArgs(newEvent));
                }
                catch (Exception)
                {
                    // A failing handler must end neither the delivery nor the process.
                }
            }
        }

        /// <summary>One started period of the watcher: its thread, queue and condition.</summary>
        private sealed class Delivery
        {
            internal string Machine;
            internal string Namespace;
            internal WqlExpression Condition;
            internal Thread Thread;
            internal bool Running = true;
            internal readonly Queue<ManagementBaseObject> Queue = new Queue<ManagementBaseObject>();
        }
    }
}
