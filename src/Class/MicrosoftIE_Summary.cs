/*
 * Holds one instance of the WMI MicrosoftIE_Summary class. The ManagementObject is passed to the
 * BaseWmiObject constructor, and each value sits in a public field marked ParseValue with no
 * explicit name.
 */
using System;
using Sage.Instrumenting;
using Sage.Parser;
using System.Management;

namespace Sage.Instrumenting.Class
{
	public class MicrosoftIE_Summary : BaseWmiObject
  	{
        public MicrosoftIE_Summary(ManagementObject mo)
            : base(mo)
        {
        }

		[ParseValue()]
		public string ActivePrinter;

		[ParseValue()]
		public string Build;

		[ParseValue()]
		public string Caption;

		/// <summary>
		/// CipherStrength is the one numeric field (UInt32). Every other field is a string.
		/// </summary>
		[ParseValue()]
		public UInt32 CipherStrength;

		[ParseValue()]
		public string ContentAdvisor;

		[ParseValue()]
		public string Description;

		[ParseValue()]
		public string IEAKInstall;

		[ParseValue()]
		public string Language;

		[ParseValue()]
		public string Name;

		[ParseValue()]
		public string Path;

		[ParseValue()]
		public string ProductID;

		[ParseValue()]
		public string SettingID;

		[ParseValue()]
		public string Version;

	}
}
