namespace Sage.Instrumenting.Class
{
	using System;
	using System.IO;
	
	/// <summary>
	/// Used internally to verify drive letters and whether or not they have
	/// volume separators. Necessary for this namespace because of some inconsistencies
	/// with formatting for the Win32_CDROMDrive and Win32_LogicalDisk classes.
	/// </summary>
	internal class InstrumentingIOFuncts
	{
		/// <summary>
		/// Verifies that the path starts with a proper drive letter (i.e not UNC) and 
		/// includes the volume separator. Used to format incoming paths for WMI usage
		/// i.e, if UNC, an exception will be thrown.
		/// Since GetDriveLetter(pathOrDriveLetter, true); is called, the
		/// volume separator will be added if not already present.
		/// </summary>
		/// <param name="pathOrDriveLetter">path or drive letter to "format"
		/// </param>
		/// <returns>String containing the required "normalized" path.</returns>
		internal static string GetDriveLetter(string pathOrDriveLetter)
		{
			// Adds the colon, the form that matches Win32_CDROMDrive Drive values.
			return GetDriveLetter(pathOrDriveLetter, true);
		}
		
		/// <summary>
		/// Verifies that the path starts with a proper drive letter (i.e not UNC) and 
		/// includes or excludes the volume separator. This method gives you control
		/// over whether or not the volume separator will be in the path.
		/// </summary>
		/// <param name="pathOrDriveLetter">path or drive letter to "format"
		/// </param>
		/// <param name="includeVolumeSeparator">whether or not to include the volume separator</param>
		/// <returns>String containing the required "normalized" path.</returns>
		internal static string GetDriveLetter(string pathOrDriveLetter, bool includeVolumeSeparator)
		{
			// Null or empty input comes back unchanged, never as an exception.
			if (!String.IsNullOrEmpty(pathOrDriveLetter))
			{
				// Input starting with a backslash is rejected as UNC; the "////" pattern matches
				// four forward slashes only.
				if (pathOrDriveLetter.StartsWith(@"////") || pathOrDriveLetter.StartsWith(@"\"))
				{
					throw new ArgumentException("UNC paths are not supported.");
				}
				// Keeps only the first two characters, e.g. "C:\\dir\\file" becomes "C:"; a
				// one-letter input such as "C" is left as it is.
				if (pathOrDriveLetter.Length > 2)
				{
					pathOrDriveLetter = pathOrDriveLetter.Substring(0, 2);
				}
				// Appends the colon only when missing, e.g. "C" becomes "C:".
				if (includeVolumeSeparator && !pathOrDriveLetter.EndsWith(":"))
				{
					pathOrDriveLetter = pathOrDriveLetter + ":";
				}
				// Strips a trailing colon, e.g. "C:" becomes "C"; a two-character input with no
				// colon is left untouched.
				if (!includeVolumeSeparator && pathOrDriveLetter.EndsWith(":"))
				{
					pathOrDriveLetter = pathOrDriveLetter.Substring(0, pathOrDriveLetter.Length - 1);
				}
			}
			return pathOrDriveLetter;
		}
	}
}
