/*
 * Carries the Win32_LogicalDisk instance given to the constructor as event data;
 * ChangedLogicalDisk returns that same reference and has no setter, so handlers can only read it.
 */
using System;
using System.Management;

namespace Sage.Instrumenting.Class
{
    public class LogicalDiskChangedEventArgs : EventArgs
    {
        private Win32_LogicalDisk m_changedLogicalDisk;

        public LogicalDiskChangedEventArgs(Win32_LogicalDisk changedLogicalDisk)
        {
            m_changedLogicalDisk = changedLogicalDisk;
        }

        public Win32_LogicalDisk ChangedLogicalDisk
        {
            get { return m_changedLogicalDisk; }
        }
    }
}
