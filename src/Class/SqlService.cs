/*
 * Holds the properties of one SQL Server service as typed values, one backing field per property,
 * and passes the ManagementObject on to the BaseWmiObject constructor. Every property is marked
 * Sage.Parser.ParseValue and has a public getter and setter, so values can be set after
 * construction and are stored exactly as given. Numeric properties use UInt32, and State stays a
 * raw number that ServiceState can name.
 */
using System;

namespace Sage.Instrumenting.Class
{
	public class SqlService : BaseWmiObject
	{
        private bool m_acceptpause;
        private bool m_acceptstop;
        private string m_binarypath;
        private string[] m_dependencies;
        private string m_description;
        private string m_displayname;
        private UInt32 m_errorcontrol;
        private UInt32 m_exitcode;
        private string m_hostname;
        private UInt32 m_processid;
        private string m_servicename;
        private UInt32 m_sqlservicetype;
        private UInt32 m_startmode;
        private string m_startname;
        private UInt32 m_state;

		/// <summary>
		/// The constructor only hands mo to the base class; the fields here start at false, null or
		/// zero until they are set.
		/// </summary>
		public SqlService(System.Management.ManagementObject mo) : base (mo)
		{}
		
		[Sage.Parser.ParseValue]
		public bool AcceptPause
		{
			get {return m_acceptpause;}
			set {m_acceptpause = value;}
		}
        [Sage.Parser.ParseValue]
        public bool AcceptStop
        {
            get { return m_acceptstop; }
            set { m_acceptstop = value; }
        }
		[Sage.Parser.ParseValue]
		public string BinaryPath
		{
			get {return m_binarypath;}
			set {m_binarypath = value;}
		}
        /// <summary>
        /// Dependencies stores and returns the array reference itself, so changes to the array's
        /// elements are seen through this object; it is null until set.
        /// </summary>
        [Sage.Parser.ParseValue]
        public string[] Dependencies
        {
            get { return m_dependencies; }
            set { m_dependencies = value; }
        }
		[Sage.Parser.ParseValue]
		public string Description
		{
			get {return m_description;}
			set {m_description = value;}
		}
        [Sage.Parser.ParseValue]
        public string DisplayName
        {
            get { return m_displayname; }
            set { m_displayname = value; }
        }
		[Sage.Parser.ParseValue]
		public UInt32 ErrorControl
		{
			get {return m_errorcontrol;}
			set {m_errorcontrol = value;}
		}
        [Sage.Parser.ParseValue]
        public UInt32 ExitCode
        {
            get { return m_exitcode; }
            set { m_exitcode = value; }
        }
		[Sage.Parser.ParseValue]
		public string HostName
		{
            get { return m_hostname; }
            set { m_hostname = value; }
		}
        [Sage.Parser.ParseValue]
        public UInt32 ProcessId
        {
            get { return m_processid; }
            set { m_processid = value; }
        }
        [Sage.Parser.ParseValue]
        public string ServiceName
        {
            get { return m_servicename; }
            set { m_servicename = value; }
        }
        /// <summary>
        /// SQLServiceType is the value SqlServiceCollection filters on, keeping only services whose
        /// value is 1.
        /// </summary>
        [Sage.Parser.ParseValue]
        public UInt32 SQLServiceType
        {
            get { return m_sqlservicetype; }
            set { m_sqlservicetype = value; }
        }
        [Sage.Parser.ParseValue]
        public UInt32 StartMode
        {
            get { return m_startmode; }
            set { m_startmode = value; }
        }
        [Sage.Parser.ParseValue]
        public string StartName
        {
            get { return m_startname; }
            set { m_startname = value; }
        }
        /// <summary>
        /// State is typed as UInt32, not ServiceState, so a caller casts it, e.g.
        /// (ServiceState)service.State == ServiceState.Running is true when it holds 4.
        /// </summary>
        [Sage.Parser.ParseValue]
        public UInt32 State
        {
            get { return m_state; }
            set { m_state = value; }
        }

        /// <summary>
        /// The members are the consecutive values 1 through 7, one per service state, and are
        /// matched to State's raw number by a cast.
        /// </summary>
        [Flags]
        public enum ServiceState : uint
        {
            Stopped = 0x0001,
            StartPending = 0x0002,
            StopPending = 0x0003,
            Running = 0x0004,
            ContinuePending = 0x0005,
            PausePending = 0x0006,
            Paused = 0x0007
        }
    }
}
