using Sage.Instrumenting.Class;

namespace Sage.Instrumenting.Interface
{
    /// <summary>
    /// Handles the DeviceChanged event of a logical disk or of a logical disk collection.
    /// </summary>
    public delegate void Win32_LogicalDiskChanged(object sender, LogicalDiskChangedEventArgs e);

    /// <summary>
    /// Handles the DeviceChanged event of a CD-ROM drive.
    /// </summary>
    public delegate void Win32_CDROMDriveChanged(object sender, CDROMDriveChangedEventArgs e);
}
