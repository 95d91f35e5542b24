/*
 * Queries and holds Win32_LogicalDisk instances, optionally narrowed by drive type and drive
 * letter through the WQL condition the base collection asks for. The indexers look up a disk by
 * letter or path without regard to case. ListenForChange subscribes to matching disks and starts
 * their watchers, and their DeviceChanged events are re-raised from the collection with the
 * collection as sender.
 */
using System;
using System.Management;
using System.Text;
using Sage.Instrumenting.Interface;

namespace Sage.Instrumenting.Class
{
    public class Win32_LogicalDiskCollection : BaseWmiObjectCollection<Win32_LogicalDisk>
    {
		/// <summary>
		/// Left at Unknown (0) by the parameterless constructor, which ConditionClause treats as
		/// "any drive type".
		/// </summary>
		private Win32_LogicalDisk.WmiDriveType m_selectedDriveType;
		private string m_selectedDriveLetter;

		public event Win32_LogicalDiskChanged DeviceChanged;

		public Win32_LogicalDiskCollection()
		{
		}

		public Win32_LogicalDiskCollection(Win32_LogicalDisk.WmiDriveType selectedDriveType)
			: this(selectedDriveType, null)
		{
		}

		public Win32_LogicalDiskCollection(Win32_LogicalDisk.WmiDriveType selectedDriveType, string pathOrDriveLetter)
		{
			m_selectedDriveType = selectedDriveType;
			this.SelectedDriveLetter = pathOrDriveLetter;
		}

		public Win32_LogicalDisk.WmiDriveType SelectedDriveType
		{
			get { return m_selectedDriveType; }
			set { m_selectedDriveType = value; }
		}

		public string SelectedDriveLetter
		{
			get { return m_selectedDriveLetter; }
			// Normalises whatever path or letter is given into the form the indexer and
			// ConditionClause use.
			set { m_selectedDriveLetter = InstrumentingIOFuncts.GetDriveLetter(value); }
		}

		public Win32_LogicalDisk this[char driveLetter]
		{
			get
			{
				// Builds "D:" from 'D' and uses the string indexer.
				return this[string.Format("{0}:", driveLetter)];
			}
		}

		public Win32_LogicalDisk this[string pathOrDriveLetter]
		{
			get
			{
				if (string.IsNullOrEmpty(pathOrDriveLetter))
				{
					return null;
				}
				else
				{
					// Normalising first lets a full path find its disk; the lowercase comparison
					// makes "d:" and "D:" match, and the first match is returned.
					pathOrDriveLetter = InstrumentingIOFuncts.GetDriveLetter(pathOrDriveLetter);
					foreach (Win32_LogicalDisk ld in this)
					{
						if (!string.IsNullOrEmpty(ld.Name) && ld.Name.ToLower() == pathOrDriveLetter.ToLower())
						{
							return ld;
						}
					}
					return null;
				}
			}
		}

		public Win32_LogicalDisk GetCurrentLogicalDisk()
		{
			// SystemDrive is normally a value such as "C:"; if the variable is missing, the null
			// reaches the indexer and null is returned.
			return (this[Environment.GetEnvironmentVariable("SystemDrive")]);
		}

		private static string m_wmiClassName = "Win32_LogicalDisk";
		protected override string ClassName
		{
			get { return m_wmiClassName; }
		}

		protected override string ConditionClause
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				if (m_selectedDriveType != Win32_LogicalDisk.WmiDriveType.Unknown)
				{
					// With CompactDisc and a letter of D: the clause becomes "DriveType='5' AND
					// Name='D:'"; with neither set it is empty.
					sb.Append(string.Format("DriveType='{0}'",
						(uint)m_selectedDriveType));
				}
				if (!string.IsNullOrEmpty(this.SelectedDriveLetter))
				{
					if (sb.Length > 0)
						sb.Append(" AND ");
					sb.Append(string.Format("Name='{0}'",
						SelectedDriveLetter.Replace("\\", "\\\\").Replace("'", "\\'")));
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// Only disks already in the collection are hooked. Calling this again adds the handler a
		/// second time, so each change is raised twice, although no second watcher is started.
		/// </summary>
		public void ListenForChange(Win32_LogicalDisk.WmiDriveType driveType)
		{
			foreach (Win32_LogicalDisk ld in this)
			{
				if (ld.DriveType == driveType)
				{
					ld.DeviceChanged += new Win32_LogicalDiskChanged(Disk_DeviceChanged);
					ld.StartChangeListener();
				}
			}
		}

		public void ListenForCDROMChanges()
		{
			ListenForChange(Win32_LogicalDisk.WmiDriveType.CompactDisc);
		}

		/// <summary>
		/// Re-raises a disk's change from the collection, so subscribers see the collection as
		/// sender and the disk in the event arguments.
		/// </summary>
		private void Disk_DeviceChanged(object sender, LogicalDiskChangedEventArgs e)
		{
			this.FireDeviceChanged(e.ChangedLogicalDisk);
		}

		internal void FireDeviceChanged(Win32_LogicalDisk logicalDisk)
		{
			if (logicalDisk != null && DeviceChanged != null)
				DeviceChanged(this, new LogicalDiskChangedEventArgs(logicalDisk));
		}

	}
}
