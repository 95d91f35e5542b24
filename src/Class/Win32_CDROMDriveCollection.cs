using System;
using System.Text;
using System.Management;
using System.Runtime.Versioning;

namespace Sage.Instrumenting.Class
{	      
	/// <summary>
	/// Filled with Win32_CDROMDrive instances, optionally narrowed to one drive by
	/// SelectedDriveLetter.
	/// </summary>
	public class Win32_CDROMDriveCollection : BaseWmiObjectCollection<Win32_CDROMDrive>
	{
		/// <summary>
		/// Allows the accessing of a particular CDROM drive instance by its drive 
		/// letter or path, but will throw an exception if the path is invalid.
		/// </summary>
		public Win32_CDROMDrive this[string pathOrDriveLetter]
		{
			get
			{
				// Null or empty input returns null before GetDriveLetter runs, so it never throws
				// for those.
				if (string.IsNullOrEmpty(pathOrDriveLetter))
				{
					return null;
				}
				// Normalizes to the letter plus colon, e.g. "d:\\music\\a.mp3" becomes "d:", to
				// compare with each drive's Drive; UNC paths throw ArgumentException here.
				pathOrDriveLetter = InstrumentingIOFuncts.GetDriveLetter(pathOrDriveLetter);
				
				foreach (Win32_CDROMDrive drive in this)
				{
					// The match ignores case, so "d:" finds the drive whose Drive is "D:".
					if (!string.IsNullOrEmpty(drive.Drive) && drive.Drive.ToLower() == pathOrDriveLetter.ToLower())
					{
						return drive;
					}
				}
				
				return null;
			}
		}
		
		/// <summary>
		/// Determines whether or not the specified path maps to a
		/// CDROM drive, provided it exists (disk must be in drive)
		/// </summary>
		/// <param name="fullPath">path of file or folder to evaluate</param>
		/// <returns>true if it's in a CDROM drive, false otherwise</returns>
		/// <exception cref="System.ArgumentException">Occurs when the path is a UNC path.</exception>
		public bool DoesPathMapToCDROMDevice(string fullPath)
		{
			// An ArgumentException from the indexer for a UNC path passes through to the caller.
			return (this[fullPath] != null);
		}
		
		/// <summary>
		/// Used in the ConditionClause to match on a particular drive letter,
		/// will allow WMI to perform the match rather than .NET doing it manually.
		/// Must be set to a valid drive letter.
		/// </summary>
		public string SelectedDriveLetter
		{
			get
			{
				return m_selectedDriveLetter;
			}
			set
			{
				// Stored already normalized with a colon, e.g. "E:\\setup" is kept as "E:".
				m_selectedDriveLetter = InstrumentingIOFuncts.GetDriveLetter(value);
			}
		}
		
		#region Class Constructor
		/// <summary>
		/// Instantiates a Win32_CDROMDriveCollection object and fills the set.
		/// </summary>
		public Win32_CDROMDriveCollection()
		{
		}
		#endregion

		#region Where Clause and Overrides
		
		private string m_selectedDriveLetter;

		/// <summary>
		/// WMI class to use to fill the collection.
		/// </summary>
		protected override string ClassName
		{
			get
			{
				return m_wmiClassName;
			}
		}
		
		/// <summary>
		/// Instantiates a Win32_CDROMDriveCollection object based upon the drive
		/// of the provided path (file, folder).
		/// </summary>
		/// <param name="pathOrDriveLetter">any type of path; the drive letter will be used.</param>
		public Win32_CDROMDriveCollection(string pathOrDriveLetter)
		{
			// Any path is accepted; only its first two characters are kept as the selected drive.
			this.SelectedDriveLetter = pathOrDriveLetter;
		}
		
		/// <summary>
		/// Provides the WMI class name that will be used to construct the
		/// collection... do not modify this value or you may not be able to 
		/// specify a CDROMDrive by path.
		/// </summary>
		private string m_wmiClassName = "Win32_CDROMDrive";
		
		/// <summary>
		/// Query expression to use with the ManagementObjectSearcher object.
		/// If left empty, will fill the collection with ALL of the CDROM drives
		/// attached to the local machine. Otherwise, it will only select the drive
		/// with the selected drive letter.
		/// </summary>
		protected override string ConditionClause
		{
			get
			{
				StringBuilder whereClause = new StringBuilder();
				
				// An empty condition leaves the query unfiltered, so every CD-ROM drive is
				// returned.
				if (!String.IsNullOrEmpty(this.SelectedDriveLetter))
				{
					// Backslashes and single quotes are escaped so the letter is kept as one WQL
					// string literal, e.g. "D:" gives Drive='D:'.
					whereClause.Append(String.Format("Drive='{0}'", SelectedDriveLetter.Replace("\\", "\\\\").Replace("'", "\\'")));
				}
				
				return whereClause.ToString();
			}
		}
		
		#endregion
		
	}

}
