using System;
using Sage.Instrumenting;
using Sage.Parser;
using System.Management;

namespace Sage.Instrumenting.Class
{
    /// <summary>
    /// Represents the WMI Win32_Service class.
    /// </summary>
    /// <remarks>
    /// Previous implementations utilized 
    /// System.ServiceProcess.ServiceController,
    /// which is somewhat faster; however it occasionally
    /// (when services are inaccesible) would throw unhandled
    /// exceptions. In such a case, how do you know which
    /// one was causing a problem? Using WMI exclusively
    /// serves to eliminate that, plus WMI actually has MORE
    /// access to services that ServiceController does not.
    /// This allows Instrumentation to directly interrogate and modify 
    /// services on remote machines, without additional libraries or dependencies.
    /// It is always preferable to use .Net classes, which is why the more
    /// optimal ServiceController class was initially used. However, the exclusive
    /// use of WMI has proved to be more stable. Additionally, ServiceController
    /// does not offer the ability to query recovery options.
    /// </remarks>
    public class Win32_Service : BaseWmiObject
    {
        #region Service Start Mode Enumeration

        /// <summary>
        /// Mostly for publicity, so that other code only needs to reference this WMI class,
        /// and not something like System.ServiceProcess.ServiceStartMode as well
        /// (even with a "using" statement).
        /// </summary>
        public enum ServiceStartMode
        {
            /// <summary>
            /// The member names match the WMI StartMode strings, except Auto, which ChangeStartMode
            /// sends as "Automatic".
            /// </summary>
            Boot,
            System,
            Auto,
            Manual,
            Disabled
        }

        /// <summary>
        /// The order must follow the numeric return codes of the WMI service methods, because
        /// results are cast straight to this enum; inserting or reordering members changes every
        /// mapping.
        /// </summary>
        public enum ChangeServiceStatus
        {
            Success,
            NotSupported,
            AccessDenied,
            DependentServicesRunning,
            InvalidServiceControl,
            ServiceCannotAcceptControl,
            ServiceNotActive,
            SeviceRequestTimeout,
            UnknownFailure,
            PathNotFound,
            ServiceAlreadyRunning,
            ServiceDatabaseLocked,
            ServiceDependencyDeleted,
            ServiceDependencyFailure,
            ServiceDisabled,
            ServiceLogonFailure,
            ServiceMarkedForDeletion,
            ServiceNoThread,
            StatusCircularDependency,
            StatusDuplicateName,
            StatusInvalidName,
            StatusInvalidParameter,
            StatusInvalidServiceAccount,
            StatusServiceExists,
            ServiceAlreadyPaused
        }

        #endregion

        #region ServiceState enum

        /// <summary>
        /// State of the service.
        /// </summary>
        public enum ServiceState
        {
            /// <summary>   Service is Stopped.    </summary>
            Stopped,
            /// <summary>
            /// Pending states represent transitions; the start, stop and pause methods below treat
            /// them as already being in the target state.
            /// </summary>
            StartPending,
            StopPending,
            /// <summary>   Service is running.    </summary>
            Running,
            ContinuePending,
            PausePending,
            /// <summary>   Service is paused.    </summary>
            Paused,
            /// <summary>   Service state is unknown.    </summary>
            Unknown
        }
        #endregion

        #region Win32_Service Fields

        /// <summary>
        /// Indicates whether the service can be paused.
        /// </summary>
        private bool m_acceptpause;

        /// <summary>
        /// Indicates whether the service can be stopped.
        /// </summary>
        private bool m_acceptstop;
        /// <summary>
        /// The Caption property is a short textual description (one-line string)
        /// of the object.
        /// </summary>
        private string m_caption;

        /// <summary>
        /// When the service status is PAUSE_PENDING or STOP_PENDING,
        /// the CheckPoint property is incremented periodically to indicate that the operation is progressing.
        /// The time between checks should not be less than the wait hint value.
        /// </summary>
        private uint m_checkpoint;
        /// <summary>
        /// These fields are filled from the same-named WMI properties through their ParseValue
        /// properties.
        /// </summary>
        private string m_creationclassname;
        /// <summary>
        /// The Description property provides a textual description of the object.
        /// </summary>
        private string m_description;
        private bool m_desktopinteract;
        private string m_displayname;
        private string m_errorcontrol;

        /// <summary>
        /// The ExitCode property indicates the Win32 exit code that the service returns.
        /// </summary>
        private uint m_exitcode;

        private DateTime m_installdate;
        private string m_name;
        private string m_pathname;
        private uint m_processid;

        /// <summary>
        /// The ServiceSpecificExitCode is read when ExitCode returns ERROR_SERVICE_SPECIFIC_ERROR (1066).
        /// </summary>
        private uint m_servicespecificexitcode;
        private string m_servicetype;

        /// <summary>
        /// Specifies whether or not the service has been successfully started.
        /// </summary>
        private bool m_started;
        private string m_startname;
        /// <summary>
        /// The raw WMI string is parsed into this field and converted by the StartMode getter
        /// below.
        /// </summary>
        [ParseValue("StartMode")]
        private string m_startmode;
        /// <summary>
        /// The State property indicates the most recently obtained state of the service.
        /// </summary>
        [ParseValue("State")]
        private string m_state;
        private string m_status;
        private string m_systemcreationclassname;
        private string m_systemname;
        private uint m_tagid;

        /// <summary>
        /// The WaitHint property is used to determine the backoff when querying a service that changes state.
        /// In this case, the State property should return StartPending, PausePending, or one of the associated STOP
        /// states. You should access this property when calling the StartService and StopService methods.
        /// </summary>
        private uint m_waithint;
        #endregion



        #region Win32_Service Properties
        /// <summary>
        /// Indicates whether the service can be paused.
        /// </summary>
        [ParseValue()]
        public bool AcceptPause
        {
            get
            {
                return m_acceptpause;
            }
            set
            {
                m_acceptpause = value;
            }
        }

        /// <summary>
        /// Indicates whether the service can be stopped.
        /// </summary>
        [ParseValue()]
        public bool AcceptStop
        {
            get
            {
                return m_acceptstop;
            }
            set
            {
                m_acceptstop = value;
            }
        }

        /// <summary>
        /// The Caption property is a short textual description (one-line string)
        /// of the object.
        /// </summary>
        [ParseValue()]
        public string Caption
        {
            get
            {
                return m_caption;
            }
            set
            {
                m_caption = value;
            }
        }

        /// <summary>
        /// When the service status is PAUSE_PENDING or STOP_PENDING,
        /// the CheckPoint property is incremented periodically to indicate that the operation is progressing.
        /// The time between checks should not be less than the wait hint value.
        /// </summary>
        [ParseValue()]
        public uint CheckPoint
        {
            get
            {
                return m_checkpoint;
            }
            set
            {
                m_checkpoint = value;
            }
        }

        [ParseValue()]
        public string CreationClassName
        {
            get
            {
                return m_creationclassname;
            }
            set
            {
                m_creationclassname = value;
            }
        }

        /// <summary>
        /// The Description property provides a textual description of the object.
        /// </summary>
        [ParseValue()]
        public string Description
        {
            get
            {
                return m_description;
            }
            set
            {
                m_description = value;
            }
        }

        [ParseValue()]
        public bool DesktopInteract
        {
            get
            {
                return m_desktopinteract;
            }
            set
            {
                m_desktopinteract = value;
            }
        }

        [ParseValue()]
        public string DisplayName
        {
            get
            {
                return m_displayname;
            }
            set
            {
                m_displayname = value;
            }
        }

        [ParseValue()]
        public string ErrorControl
        {
            get
            {
                return m_errorcontrol;
            }
            set
            {
                m_errorcontrol = value;
            }
        }

        /// <summary>
        /// The ExitCode property indicates the Win32 exit code that the service returns.
        /// </summary>
        [ParseValue()]
        public uint ExitCode
        {
            get
            {
                return m_exitcode;
            }
            set
            {
                m_exitcode = value;
            }
        }

        [ParseValue()]
        public DateTime InstallDate
        {
            get
            {
                return m_installdate;
            }
            set
            {
                m_installdate = value;
            }
        }

        [ParseValue()]
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        [ParseValue()]
        public string PathName
        {
            get
            {
                return m_pathname;
            }
            set
            {
                m_pathname = value;
            }
        }

        [ParseValue()]
        public uint ProcessId
        {
            get
            {
                return m_processid;
            }
            set
            {
                m_processid = value;
            }
        }

        /// <summary>
        /// The ServiceSpecificExitCode is read when ExitCode returns ERROR_SERVICE_SPECIFIC_ERROR (1066).
        /// </summary>
        [ParseValue()]
        public uint ServiceSpecificExitCode
        {
            get
            {
                return m_servicespecificexitcode;
            }
            set
            {
                m_servicespecificexitcode = value;
            }
        }

        [ParseValue()]
        public string ServiceType
        {
            get
            {
                return m_servicetype;
            }
            set
            {
                m_servicetype = value;
            }
        }

        /// <summary>
        /// Read-only; use ChangeStartMode to change it. Null or unrecognised strings map to Auto.
        /// </summary>
        public ServiceStartMode StartMode
        {
            get
            {
                ServiceStartMode startMode = ServiceStartMode.Auto;

                switch (m_startmode)
                {
                    case "Boot":
                        startMode = ServiceStartMode.Boot;
                        break;
                    case "System":
                        startMode = ServiceStartMode.System;
                        break;
                    case "Auto":
                        startMode = ServiceStartMode.Auto;
                        break;
                    case "Manual":
                        startMode = ServiceStartMode.Manual;
                        break;
                    case "Disabled":
                        startMode = ServiceStartMode.Disabled;
                        break;
                }

                return startMode;
            }
        }

        /// <summary>
        /// Specifies whether or not the service has been successfully started.
        /// </summary>
        [ParseValue()]
        public bool Started
        {
            get
            {
                return m_started;
            }
            set
            {
                m_started = value;
            }
        }

        [ParseValue()]
        public string StartName
        {
            get
            {
                return m_startname;
            }
            set
            {
                m_startname = value;
            }
        }

        /// <summary>
        /// Maps the WMI state text, with its spaces, to the enum; null or unmatched text gives
        /// Unknown.
        /// </summary>
        public ServiceState State
        {
            get
            {
                ServiceState svcState = ServiceState.Unknown;

                switch (m_state)
                {
                    case "Stopped":
                        svcState = ServiceState.Stopped;
                        break;
                    case "Start Pending":
                        svcState = ServiceState.StartPending;
                        break;
                    case "Stop Pending":
                        svcState = ServiceState.StopPending;
                        break;
                    case "Running":
                        svcState = ServiceState.Running;
                        break;
                    case "Continue Pending":
                        svcState = ServiceState.ContinuePending;
                        break;
                    case "Paused":
                        svcState = ServiceState.Paused;
                        break;
                    case "Pause Pending":
                        svcState = ServiceState.PausePending;
                        break;
                    case "Unknown":
                        svcState = ServiceState.Unknown;
                        break;
                }

                return svcState;
            }
        }

        [ParseValue()]
        public string Status
        {
            get
            {
                return m_status;
            }
            set
            {
                m_status = value;
            }
        }

        [ParseValue()]
        public string SystemCreationClassName
        {
            get
            {
                return m_systemcreationclassname;
            }
            set
            {
                m_systemcreationclassname = value;
            }
        }

        [ParseValue()]
        public string SystemName
        {
            get
            {
                return m_systemname;
            }
            set
            {
                m_systemname = value;
            }
        }

        [ParseValue()]
        public uint TagId
        {
            get
            {
                return m_tagid;
            }
            set
            {
                m_tagid = value;
            }
        }

        /// <summary>
        /// The WaitHint property is used to determine the backoff when querying a service that changes state.
        /// In this case, the State property should return StartPending, PausePending, or one of the associated STOP
        /// states. You should access this property when calling the StartService and StopService methods.
        /// </summary>
        [ParseValue()]
        public uint WaitHint
        {
            get
            {
                return m_waithint;
            }
            set
            {
                m_waithint = value;
            }
        }
        #endregion

        #region Win32_Service Methods

        /// <summary>
        /// Changes the StartMode of the service.
        /// Refreshes the WMI object's properties.
        /// </summary>
        public ChangeServiceStatus ChangeStartMode(ServiceStartMode newStartMode)
        {
            // WMI expects "Automatic" rather than the enum name "Auto".
            string startModeStr = newStartMode.ToString();

            if (newStartMode == ServiceStartMode.Auto)
            {
                startModeStr = "Automatic";
            }

            bool success = false;
            object result = InvokeMethod("ChangeStartMode", new object[] { startModeStr }, out success);
            // The object is refreshed even when the call fails, so the properties reflect the
            // service's current state afterwards.
            Refresh();

            // Both a failed invocation and a missing return value are reported as UnknownFailure.
            if (!success || result == null)
            {
                return ChangeServiceStatus.UnknownFailure;
            }
            else
            {
                // The numeric WMI return code is cast directly to the enum, so 0 is Success.
                return (ChangeServiceStatus)(Convert.ToUInt32(result));
            }
        }

        /// <summary>
        /// Asks the service to report its current status and then refreshes this object.
        /// </summary>
        public ChangeServiceStatus InterrogateService()
        {
            bool success = false;
            object result = InvokeMethod("InterrogateService", null, out success);
            Refresh();

            if (!success || result == null)
            {
                return ChangeServiceStatus.UnknownFailure;
            }
            else
            {
                return (ChangeServiceStatus)(Convert.ToUInt32(result));
            }
        }

        public ChangeServiceStatus StartService()
        {
            // State is read from the last refresh, so the decision can be out of date.
            if (State == ServiceState.Running || State == ServiceState.StartPending)
            {
                //already started, no need to start
                return ChangeServiceStatus.Success;
            }
            else if (State == ServiceState.Stopped || State == ServiceState.StopPending)
            {
                bool success = false;
                object result = InvokeMethod("StartService", null, out success);
                Refresh();

                if (!success || result == null)
                {
                    return ChangeServiceStatus.UnknownFailure;
                }
                else
                {
                    return (ChangeServiceStatus)(Convert.ToUInt32(result));
                }
            }

            // Paused and other pending states are not started here; use ResumeService for a paused
            // service.
            return ChangeServiceStatus.UnknownFailure;
        }

        public ChangeServiceStatus StopService()
        {
            // Checked first, so a service that cannot be stopped reports NotSupported even when it
            // is already stopped.
            if (!this.AcceptStop)
            {
                return ChangeServiceStatus.NotSupported;
            }

            if (State == ServiceState.Stopped || State == ServiceState.StopPending)
            {
                //already stopped, no need to stop
                return ChangeServiceStatus.Success;
            }
            else if (State == ServiceState.Running || State == ServiceState.StartPending
                || State == ServiceState.Paused || State == ServiceState.PausePending)
            {
                bool success = false;
                object result = InvokeMethod("StopService", null, out success);
                Refresh();

                if (!success || result == null)
                {
                    return ChangeServiceStatus.UnknownFailure;
                }
                else
                {
                    return (ChangeServiceStatus)(Convert.ToUInt32(result));
                }
            }

            // Reached only for the states not listed above, such as Unknown or ContinuePending.
            return ChangeServiceStatus.UnknownFailure;
        }

        public ChangeServiceStatus PauseService()
        {
            // Checked before the state, so NotSupported wins even when the service is already
            // paused.
            if (!this.AcceptPause)
            {
                return ChangeServiceStatus.NotSupported;
            }

            if (State == ServiceState.Paused || State == ServiceState.PausePending)
            {
                //already paused, no need to pause
                return ChangeServiceStatus.Success;
            }
            else if (State == ServiceState.Running || State == ServiceState.StartPending)
            {
                bool success = false;
                object result = InvokeMethod("PauseService", null, out success);
                Refresh();

                if (!success || result == null)
                {
                    return ChangeServiceStatus.UnknownFailure;
                }
                else
                {
                    return (ChangeServiceStatus)(Convert.ToUInt32(result));
                }
            }

            return ChangeServiceStatus.UnknownFailure;
        }

        public ChangeServiceStatus ResumeService()
        {
            // Only a fully paused service is resumed; a pause still pending gives UnknownFailure.
            if (State == ServiceState.Paused)
            {
                bool success = false;
                object result = InvokeMethod("ResumeService", null, out success);
                Refresh();

                if (!success || result == null)
                {
                    return ChangeServiceStatus.UnknownFailure;
                }
                else
                {
                    return (ChangeServiceStatus)(Convert.ToUInt32(result));
                }
            }

            return ChangeServiceStatus.UnknownFailure;
        }
        #endregion

        public Win32_Service(ManagementObject mo)
            : base(mo)
        {
            // Sets the refresh delay to 2000 for every service object.
            this.SetRefreshDelay(2000);
        }
    }
}
