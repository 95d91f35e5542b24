/*
 * Checks the Win32_Service wrapper, which looks at a service's State, AcceptStop and AcceptPause
 * before calling a control method and maps the method's return code to ChangeServiceStatus. It
 * also checks lookup by name in Win32_ServiceCollection and SqlServiceCollection. The constructor
 * stores a Win32_Service class whose delegates set State or StartMode and log each call in
 * m_calls, so a test can tell which calls really reached WMI. Fetch narrows the collection by
 * WindowsServiceName and asserts exactly one match.
 */
using System.Collections.Generic;
using System.Management;
using Sage.Instrumenting.Class;
using Xunit;

namespace Sage.Instrumenting.Tests
{
    /// <summary>
    /// Windows services found by name and controlled; SQL Server services.
    /// </summary>
    public class ServiceTests
    {
        private readonly ManagementClass m_service;
        /// <summary>
        /// Every method delegate appends to this list, so an empty list proves the wrapper answered
        /// without calling WMI.
        /// </summary>
        private readonly List<string> m_calls = new List<string>();

        public ServiceTests()
        {
            WmiHost.Reset();
            m_service = StandIn.Define(StandIn.Cimv2, "Win32_Service", ("Name", CimType.String), ("State", CimType.String),
                ("StartMode", CimType.String), ("AcceptStop", CimType.Boolean), ("AcceptPause", CimType.Boolean));
            AddStateMethod("StartService", "Running");
            AddStateMethod("StopService", "Stopped");
            AddStateMethod("PauseService", "Paused");
            AddStateMethod("ResumeService", "Running");
            m_service.AddMethod("ChangeStartMode", (instance, parameters) =>
            {
                m_calls.Add("ChangeStartMode " + parameters["StartMode"]);
                // The parameter arrives as Automatic but is stored as Auto, so the test checks
                // that ChangeStartMode(Auto) is sent as Automatic and that StartMode still reads
                // Auto afterwards.
                instance["StartMode"] = (string)parameters["StartMode"] == "Automatic" ? "Auto" : parameters["StartMode"];
                instance.Put();
                return 0;
            }, new WmiMethodParameter("StartMode", CimType.String, false));
            m_service.Put();
            StandIn.Add(m_service, ("Name", "Spooler"), ("State", "Stopped"), ("StartMode", "Manual"), ("AcceptStop", true), ("AcceptPause", true));
            // This is a running service that accepts neither stop nor pause, and its name has an
            // apostrophe and capitals to exercise name matching.
            StandIn.Add(m_service, ("Name", "Bob's Time"), ("State", "Running"), ("StartMode", "Manual"), ("AcceptStop", false), ("AcceptPause", false));
        }

        /// <summary>
        /// Registers a control method that logs its name and sets State, so after each call the
        /// wrapper's State shows the new value.
        /// </summary>
        private void AddStateMethod(string name, string newState)
        {
            m_service.AddMethod(name, (instance, parameters) =>
            {
                m_calls.Add(name);
                instance["State"] = newState;
                instance.Put();
                return 0;
            });
        }

        private Win32_Service Fetch(string serviceName)
        {
            Win32_ServiceCollection services = new Win32_ServiceCollection();
            services.WindowsServiceName = serviceName;
            services.Fetch();
            return Assert.Single(services);
        }

        [Fact]
        public void ServiceIsFoundByNameAndControlled()
        {
            Win32_ServiceCollection all = new Win32_ServiceCollection();
            all.Fetch();
            Assert.Equal(2, all.Count);
            // The indexer ignores case, so a lower-case key finds the service, and an unknown name
            // gives null instead of throwing.
            Assert.Equal("Bob's Time", all["bob's time"].Name);
            Assert.Null(all["Nope"]);

            Win32_Service spooler = Fetch("Spooler");
            Assert.Equal(Win32_Service.ChangeServiceStatus.Success, spooler.StartService());
            Assert.Equal(Win32_Service.ServiceState.Running, spooler.State);
            Assert.Equal(Win32_Service.ChangeServiceStatus.Success, spooler.PauseService());
            Assert.Equal(Win32_Service.ServiceState.Paused, spooler.State);
            Assert.Equal(Win32_Service.ChangeServiceStatus.Success, spooler.ResumeService());
            // State changes only in the stored instance here, so Pause Pending shows on the
            // wrapper only after Refresh re-reads it.
            StandIn.Change(StandIn.Cimv2, "SELECT * FROM Win32_Service WHERE Name = 'Spooler'", "State", "Pause Pending");
            spooler.Refresh();
            Assert.Equal(Win32_Service.ServiceState.PausePending, spooler.State);
            // The wrapper still calls StopService from Pause Pending, as m_calls shows below.
            Assert.Equal(Win32_Service.ChangeServiceStatus.Success, spooler.StopService());
            Assert.Equal(Win32_Service.ServiceState.Stopped, spooler.State);
            Assert.Equal(Win32_Service.ChangeServiceStatus.Success, spooler.ChangeStartMode(Win32_Service.ServiceStartMode.Auto));
            Assert.Equal(Win32_Service.ServiceStartMode.Auto, spooler.StartMode);
            Assert.Equal(new[] { "StartService", "PauseService", "ResumeService", "StopService", "ChangeStartMode Automatic" }, m_calls);
        }

        [Fact]
        public void ServiceControlChecksStateAndSupportBeforeCalling()
        {
            Win32_Service spooler = Fetch("Spooler");
            Win32_Service time = Fetch("Bob's Time");

            // Already in the asked state, or not able to: nothing is called.
            Assert.Equal(Win32_Service.ChangeServiceStatus.Success, time.StartService());
            Assert.Equal(Win32_Service.ChangeServiceStatus.Success, spooler.StopService());
            Assert.Equal(Win32_Service.ChangeServiceStatus.NotSupported, time.StopService());
            Assert.Equal(Win32_Service.ChangeServiceStatus.NotSupported, time.PauseService());
            Assert.Equal(Win32_Service.ChangeServiceStatus.UnknownFailure, time.ResumeService());
            Assert.Empty(m_calls);

            // A call that fails is UnknownFailure; a code WMI returns maps to its status.
            Assert.Equal(Win32_Service.ChangeServiceStatus.UnknownFailure, time.InterrogateService());
            m_service.AddMethod("InterrogateService", (instance, parameters) => 2);
            m_service.Put();
            Assert.Equal(Win32_Service.ChangeServiceStatus.AccessDenied, time.InterrogateService());
        }

        [Fact]
        public void SqlServicesAreReadFromTheirNamespace()
        {
            ManagementClass sql = StandIn.Define(@"root\Microsoft\SqlServer\ComputerManagement", "SqlService",
                ("ServiceName", CimType.String), ("SQLServiceType", CimType.UInt32), ("State", CimType.UInt32), ("Dependencies[]", CimType.String));
            // By default only SQLServiceType 1 entries are read, so the agent with type 2 is
            // missing from engines, which holds two services.
            StandIn.Add(sql, ("ServiceName", "MSSQLSERVER"), ("SQLServiceType", 1), ("State", 4), ("Dependencies", new[] { "RpcSs" }));
            StandIn.Add(sql, ("ServiceName", "SQLSERVERAGENT"), ("SQLServiceType", 2), ("State", 4));
            StandIn.Add(sql, ("ServiceName", @"MSSQL$O'NEIL"), ("SQLServiceType", 1), ("State", 1));

            SqlServiceCollection engines = new SqlServiceCollection();
            engines.Fetch();
            Assert.Equal(2, engines.Count);
            Assert.Equal(4u, engines["mssqlserver"].State);
            Assert.Equal(new[] { "RpcSs" }, engines["MSSQLSERVER"].Dependencies);
            Assert.Null(engines["SQLSERVERAGENT"]);

            SqlServiceCollection express = new SqlServiceCollection();
            // Setting SqlServiceName narrows the fetch to one service whose name contains $ and an
            // apostrophe.
            express.SqlServiceName = @"MSSQL$O'NEIL";
            express.Fetch();
            Assert.Equal(1u, Assert.Single(express).State);
        }
    }
}
