/*
 * Carries the Win32_CDROMDrive instance passed to the constructor as event data; ChangedCDROMDrive
 * returns that same reference and has no setter.
 */
using System;
using System.Management;

namespace Sage.Instrumenting.Class
{
    public class CDROMDriveChangedEventArgs : EventArgs
    {
        private Win32_CDROMDrive m_changedCDROMDrive;

        public CDROMDriveChangedEventArgs(Win32_CDROMDrive changedCDROMDrive)
        {
            m_changedCDROMDrive = changedCDROMDrive;
        }

        public Win32_CDROMDrive ChangedCDROMDrive
        {
            get { return m_changedCDROMDrive; }
        }
    }
}
