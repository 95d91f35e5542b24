using System;
using System.Management;

namespace Sage.Instrumenting.Class
{
    /// <summary>
    /// Represents the 'Win32_NetworkAdapterConfiguration' type.
    /// </summary>
    public class Win32_NetworkAdapterConfiguration : BaseWmiObject
    {
        /// <summary>
        /// Each backing field holds the last value copied from WMI or set by a caller. Fields carry
        /// no ParseValue attribute, so reflection binds through the properties only.
        /// </summary>
        private bool m_arpalwayssourceroute;
        private bool m_arpuseethersnap;
        private string m_caption;
        private string m_databasepath;
        private bool m_deadgwdetectenabled;
        private string[] m_defaultipgateway;
        private byte m_defaulttos;
        private byte m_defaultttl;
        private string m_description;
        private bool m_dhcpenabled;
        private DateTime m_dhcpleaseexpires;
        private DateTime m_dhcpleaseobtained;
        private string m_dhcpserver;
        private string m_dnsdomain;
        private string[] m_dnsdomainsuffixsearchorder;
        private bool m_dnsenabledforwinsresolution;
        private string m_dnshostname;
        private string[] m_dnsserversearchorder;
        private bool m_domaindnsregistrationenabled;
        private uint m_forwardbuffermemory;
        private bool m_fulldnsregistrationenabled;
        private ushort[] m_gatewaycostmetric;
        private byte m_igmplevel;
        private uint m_index;
        private string[] m_ipaddress;
        private uint m_ipconnectionmetric;
        private bool m_ipenabled;
        private bool m_ipfiltersecurityenabled;
        private bool m_ipportsecurityenabled;
        private string[] m_ipsecpermitipprotocols;
        private string[] m_ipsecpermittcpports;
        private string[] m_ipsecpermitudpports;
        private string[] m_ipsubnet;
        private bool m_ipusezerobroadcast;
        private string m_ipxaddress;
        private bool m_ipxenabled;
        private uint[] m_ipxframetype;
        private uint m_ipxmediatype;
        private string[] m_ipxnetworknumber;
        private string m_ipxvirtualnetnumber;
        private uint m_keepaliveinterval;
        private uint m_keepalivetime;
        private string m_macaddress;
        private uint m_mtu;
        private uint m_numforwardpackets;
        private bool m_pmtubhdetectenabled;
        private bool m_pmtudiscoveryenabled;
        private string m_servicename;
        private string m_settingid;
        private uint m_tcpipnetbiosoptions;
        private uint m_tcpmaxconnectretransmissions;
        private uint m_tcpmaxdataretransmissions;
        private uint m_tcpnumconnections;
        private bool m_tcpuserfc1122urgentpointer;
        private ushort m_tcpwindowsize;
        private bool m_winsenablelmhostslookup;
        private string m_winshostlookupfile;
        private string m_winsprimaryserver;
        private string m_winsscopeid;
        private string m_winssecondaryserver;

        /// <summary>
        /// The wrapped management object is handed to the base class, which drives refresh and
        /// write-back through the ParseValue properties.
        /// </summary>
        public Win32_NetworkAdapterConfiguration(ManagementObject mo) : base(mo) {}

        #region propertyAccessorMethods
        /// <summary>
        /// Indicates that an Address Resolution Protocol (ARP) datagram will be sent with the source routing information, if source routing is used. 
        /// If not set, the ARP datagram will be sent without the source routing information, if source routing is used.
        /// </summary>
        [Parser.ParseValue]
        public bool ArpAlwaysSourceRoute
        {
            get { return m_arpalwayssourceroute; }
            set { m_arpalwayssourceroute = value; }
        }
        /// <summary>
        /// Indicates that Subnetwork Access Protocol (SNAP)-encoded frames will be used. 
        /// If not set, ARP frames conform to RFC 1042.
        /// </summary>
        [Parser.ParseValue]
        public bool ArpUseEtherSNAP
        {
            get { return m_arpuseethersnap; }
            set { m_arpuseethersnap = value; }
        }
        /// <summary>
        /// Short description of an object (a one-line string).
        /// </summary>
        [Parser.ParseValue]
        public string Caption
        {
            get { return m_caption; }
            set { m_caption = value; }
        }
        /// <summary>
        /// Fully qualified path for the directory that contains the IP database files. This directory cannot contain compressed files. Typically, this directory is the %SystemRoot%\System32\drivers\etc directory.
        /// </summary>
        [Parser.ParseValue]
        public string DatabasePath
        {
            get { return m_databasepath; }
            set { m_databasepath = value; }
        }
        /// <summary>
        /// Indicates that dead gateway detection is enabled. If enabled, TCP/IP will ask Dynamic Host Configuration Protocol (DHCP) to assign a new gateway if connectivity is determined to have failed using the current gateway.
        /// </summary>
        [Parser.ParseValue]
        public bool DeadGWDetectEnabled
        {
            get { return m_deadgwdetectenabled; }
            set { m_deadgwdetectenabled = value; }
        }
        /// <summary>
        /// Array of IP addresses of default gateways that the computer system uses. The order in the array specifies the sequence that gateway addresses are used. Addresses can be added to or deleted from the array.
        /// </summary>
        [Parser.ParseValue]
        public string[] DefaultIPGateway
        {
            // The array is kept as returned by WMI. It can be null when the adapter has no
            // gateway, and the getter hands out the same array instance.
            get { return m_defaultipgateway; }
            set { m_defaultipgateway = value; }
        }
        /// <summary>
        /// Datagram to send when starting the DHCP Type of Service (TOS) option. TOS typically is used to determine routing priority.
        /// </summary>
        [Parser.ParseValue]
        public byte DefaultTOS
        {
            get { return m_defaulttos; }
            set { m_defaulttos = value; }
        }
        /// <summary>
        /// Value inserted into the IP header Time-to-Live field of the IP header of outgoing datagrams when the local host generates the datagram.
        /// </summary>
        [Parser.ParseValue]
        public byte DefaultTTL
        {
            get { return m_defaultttl; }
            set { m_defaultttl = value; }
        }
        /// <summary>
        /// Description of an object.
        /// </summary>
        [Parser.ParseValue]
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }
        /// <summary>
        /// Indicates whether the adapter obtains its IP address automatically from a DHCP server. If true, the server obtains its IP address automatically.
        /// </summary>
        [Parser.ParseValue]
        public bool DHCPEnabled
        {
            get { return m_dhcpenabled; }
            set { m_dhcpenabled = value; }
        }
        /// <summary>
        /// Expiration date and time for a leased IP address that was assigned to the computer by the Dynamic Host Configuration Protocol (DHCP) server.
        /// </summary>
        [Parser.ParseValue]
        public DateTime DHCPLeaseExpires
        {
            // Lease dates arrive as WMI DMTF datetime strings and are converted on refresh. When
            // WMI reports no value, the field keeps its previous value, which is DateTime.MinValue
            // on a fresh instance.
            get { return m_dhcpleaseexpires; }
            set { m_dhcpleaseexpires = value; }
        }
        /// <summary>
        /// Date and time that the lease was obtained for the IP address assigned to the computer by the Dynamic Host Configuration Protocol (DHCP) server.
        /// </summary>
        [Parser.ParseValue]
        public DateTime DHCPLeaseObtained
        {
            get { return m_dhcpleaseobtained; }
            set { m_dhcpleaseobtained = value; }
        }
        /// <summary>
        /// IP address of the Dynamic Host Configuration Protocol (DHCP) server.
        /// </summary>
        [Parser.ParseValue]
        public string DHCPServer
        {
            get { return m_dhcpserver; }
            set { m_dhcpserver = value; }
        }
        /// <summary>
        /// Domain name to which the computer belongs, for example, microsoft.com.
        /// </summary>
        [Parser.ParseValue]
        public string DNSDomain
        {
            get { return m_dnsdomain; }
            set { m_dnsdomain = value; }
        }
        /// <summary>
        /// Array of DNS domain suffixes to be appended to the end of host names during name resolution. A client appends different suffixes depending upon the resolver algorithm in force. 
        /// Suffixes are listed in the order in which they are used to construct a name to be checked.
        /// </summary>
        [Parser.ParseValue]
        public string[] DNSDomainSuffixSearchOrder
        {
            get { return m_dnsdomainsuffixsearchorder; }
            set { m_dnsdomainsuffixsearchorder = value; }
        }
        /// <summary>
        /// Indicates that DNS resolution will be used to resolve this host name and TCP/IP name resolution is not performed first.
        /// If the host name cannot be resolved using DNS resolution, TCP/IP name resolution will be used to resolve this host name. 
        /// If not set, TCP/IP name resolution is performed using the configured Windows Internet Name Service (WINS) name servers.
        /// </summary>
        [Parser.ParseValue]
        public bool DNSEnabledForWINSResolution
        {
            get { return m_dnsenabledforwinsresolution; }
            set { m_dnsenabledforwinsresolution = value; }
        }
        /// <summary>
        /// Host name used to identify the local computer for authentication by some utilities.
        /// </summary>
        [Parser.ParseValue]
        public string DNSHostName
        {
            get { return m_dnshostname; }
            set { m_dnshostname = value; }
        }
        /// <summary>
        /// Array of server IP addresses to be used in querying for DNS servers.
        /// </summary>
        [Parser.ParseValue]
        public string[] DNSServerSearchOrder
        {
            get { return m_dnsserversearchorder; }
            set { m_dnsserversearchorder = value; }
        }
        /// <summary>
        /// Indicates that addresses of type dynamic DNS will be sent for this connection. 
        /// If not set, the addresses registered with DNS are not dynamic.
        /// </summary>
        [Parser.ParseValue]
        public bool DomainDNSRegistrationEnabled
        {
            get { return m_domaindnsregistrationenabled; }
            set { m_domaindnsregistrationenabled = value; }
        }
        /// <summary>
        /// Memory in kilobytes used by IP to buffer datagrams that are being forwarded.
        /// </summary>
        [Parser.ParseValue]
        public uint ForwardBufferMemory
        {
            get { return m_forwardbuffermemory; }
            set { m_forwardbuffermemory = value; }
        }
        /// <summary>
        /// Indicates that the Domain Name System (DNS) name of this connection will be registered with DNS along with adapter-specific host records (A records).
        /// If not set, this adapter will not be registered into DNS using the full DNS host name of the computer. In this case, only the primary domain name will be used.
        /// </summary>
        [Parser.ParseValue]
        public bool FullDNSRegistrationEnabled
        {
            get { return m_fulldnsregistrationenabled; }
            set { m_fulldnsregistrationenabled = value; }
        }
        /// <summary>
        /// List of gateway cost metrics.
        /// </summary>
        [Parser.ParseValue]
        public ushort[] GatewayCostMetric
        {
            get { return m_gatewaycostmetric; }
            set { m_gatewaycostmetric = value; }
        }
        /// <summary>
        /// Version of Internet Group Membership Protocol (IGMP) to be used. When congestion is noticed on the network, racing and querying intervals can be modified automatically 
        /// and adjusted accordingly by the system, to more advanced algorithms or standard versions of IGMP.
        /// </summary>
        [Parser.ParseValue]
        public byte IGMPLevel
        {
            get { return m_igmplevel; }
            set { m_igmplevel = value; }
        }
        /// <summary>
        /// Network connection's inclusive index. This index is independent of whether or not the connection is active.
        /// </summary>
        [Parser.ParseValue]
        public uint Index
        {
            get { return m_index; }
            set { m_index = value; }
        }
        /// <summary>
        /// Array of all of the IP addresses associated with the current Win32_NetworkAdapterConfiguration instance. Certain network adapters might have more than one IP address. 
        /// If so, the IP addresses attribute will contain all such applicable IP addresses. If the configuration is being used to represent network adapters that can be subnetted, this property is required.
        /// </summary>
        [Parser.ParseValue]
        public string[] IPAddress
        {
            // Entries line up by position with IPSubnet, so the two arrays are read as pairs.
            get { return m_ipaddress; }
            set { m_ipaddress = value; }
        }
        /// <summary>
        /// Determines in AppleTalk environments whether the packet is responded to from a local cache or routed.
        /// </summary>
        [Parser.ParseValue]
        public uint IPConnectionMetric
        {
            get { return m_ipconnectionmetric; }
            set { m_ipconnectionmetric = value; }
        }
        /// <summary>
        /// Indicates whether TCP/IP is bound and enabled on this network adapter. If it is true, the IP address for this adapter is enabled.
        /// </summary>
        [Parser.ParseValue]
        public bool IPEnabled
        {
            get { return m_ipenabled; }
            set { m_ipenabled = value; }
        }
        /// <summary>
        /// (Obsolete) Indicates that filtering is enabled for IP on this network adapter. If this property is true, 
        /// received IP packets that do not contain a protocol specified in the IP filter are not delivered to upper-level protocol drivers.
        /// This property is disabled (false) by default. If this property is false, 
        /// then any IP filters that are specified for the network adapter are ignored.
        /// </summary>
        [Parser.ParseValue]
        public bool IPFilterSecurityEnabled
        {
            get { return m_ipfiltersecurityenabled; }
            set { m_ipfiltersecurityenabled = value; }
        }
        /// <summary>
        /// Indicates whether IP port security is enabled, including TCP, User Datagram Protocol (UDP), and IP protocols 
        /// (Windows configures all three at the same time). If this property is false, port security is disabled and all ports are enabled
        /// for receiving all types of IP traffic. If this property is true, port security is enabled and only ports configured to receive certain
        /// types of IP traffic will receive it.
        /// </summary>
        [Parser.ParseValue]
        public bool IPPortSecurityEnabled
        {
            get { return m_ipportsecurityenabled; }
            set { m_ipportsecurityenabled = value; }
        }
        /// <summary>
        /// Identification of all enabled IP protocol numbers for the network connection.
        /// </summary>
        [Parser.ParseValue]
        public string[] IPSecPermitIPProtocols
        {
            get { return m_ipsecpermitipprotocols; }
            set { m_ipsecpermitipprotocols = value; }
        }
        /// <summary>
        /// Set of TCP ports for which traffic will be allowed to go through. Traffic for all other ports is discarded.
        /// </summary>
        [Parser.ParseValue]
        public string[] IPSecPermitTCPPorts
        {
            get { return m_ipsecpermittcpports; }
            set { m_ipsecpermittcpports = value; }
        }
        /// <summary>
        /// Set of UDP ports for which traffic is allowed to go through. Traffic for all other ports is discarded.
        /// </summary>
        [Parser.ParseValue]
        public string[] IPSecPermitUDPPorts
        {
            get { return m_ipsecpermitudpports; }
            set { m_ipsecpermitudpports = value; }
        }
        /// <summary>
        /// Array of all of the IP subnet masks for the configuration. Each mask corresponds to an IP address in the IP Addresses property for the configuration. 
        /// <b>SetGateways</b> method will add 1 to the subnet number of the configuration.
        /// </summary>
        [Parser.ParseValue]
        public string[] IPSubnet
        {
            // Entry i is the mask for IPAddress entry i.
            get { return m_ipsubnet; }
            set { m_ipsubnet = value; }
        }
        /// <summary>
        /// Indicates that the all-zeros broadcast is used on IP interface.
        /// </summary>
        [Parser.ParseValue]
        public bool IPUseZeroBroadcast
        {
            get { return m_ipusezerobroadcast; }
            set { m_ipusezerobroadcast = value; }
        }
        /// <summary>
        /// IPX address for this interface.
        /// </summary>
        [Parser.ParseValue]
        public string IPXAddress
        {
            get { return m_ipxaddress; }
            set { m_ipxaddress = value; }
        }
        /// <summary>
        /// Indicates whether the IPX protocol is enabled.
        /// </summary>
        [Parser.ParseValue]
        public bool IPXEnabled
        {
            get { return m_ipxenabled; }
            set { m_ipxenabled = value; }
        }
        /// <summary>
        /// Frame type code.
        /// </summary>
        [Parser.ParseValue]
        public uint[] IPXFrameType
        {
            get { return m_ipxframetype; }
            set { m_ipxframetype = value; }
        }
        /// <summary>
        /// Media type code.
        /// </summary>
        [Parser.ParseValue]
        public uint IPXMediaType
        {
            get { return m_ipxmediatype; }
            set { m_ipxmediatype = value; }
        }
        /// <summary>
        /// Array of IPX network numbers.
        /// </summary>
        [Parser.ParseValue]
        public string[] IPXNetworkNumber
        {
            get { return m_ipxnetworknumber; }
            set { m_ipxnetworknumber = value; }
        }
        /// <summary>
        /// IPX virtual net number.
        /// </summary>
        [Parser.ParseValue]
        public string IPXVirtualNetNumber
        {
            get { return m_ipxvirtualnetnumber; }
            set { m_ipxvirtualnetnumber = value; }
        }
        /// <summary>
        /// Frequency (in milliseconds) that the computer sends keepalive packets. 
        /// Keepalive packets are used to determine if a TCP connection is still valid.
        /// </summary>
        [Parser.ParseValue]
        public uint KeepAliveInterval
        {
            get { return m_keepaliveinterval; }
            set { m_keepaliveinterval = value; }
        }
        /// <summary>
        /// Interval (in milliseconds) between keepalive transmissions until a response is received. After a response is received, the interval becomes the corresponding value of the 
        /// <b>KeepAliveTime</b> attribute. If the <b>KeepAliveInterval</b> attribute has often been tripled, an application requests termination of the connection. 
        /// For Windows Vista and later, after TCP has sent <b>KeepCnt</b> keep-alives (where <b>KeepCnt</b> is the value of the attribute <b>TcpMaxDataRetransmissions</b>), 
        /// an application request is terminated.
        /// </summary>
        [Parser.ParseValue]
        public uint KeepAliveTime
        {
            get { return m_keepalivetime; }
            set { m_keepalivetime = value; }
        }
        /// <summary>
        /// Media Access Control (MAC) address of the network adapter.
        /// </summary>
        [Parser.ParseValue]
        public string MACAddress
        {
            get { return m_macaddress; }
            set { m_macaddress = value; }
        }
        /// <summary>
        /// Size (in bytes) of the maximum transmission unit (MTU) for TCP/IP connections over this network adapter.
        /// </summary>
        [Parser.ParseValue]
        public uint MTU
        {
            get { return m_mtu; }
            set { m_mtu = value; }
        }
        /// <summary>
        /// Number of routes with the same cost that will be stored in the route table.
        /// </summary>
        [Parser.ParseValue]
        public uint NumForwardPackets
        {
            get { return m_numforwardpackets; }
            set { m_numforwardpackets = value; }
        }
        /// <summary>
        /// Indicates that path MTU discovery will be done for each default gateway.
        /// </summary>
        [Parser.ParseValue]
        public bool PMTUBHDetectEnabled
        {
            get { return m_pmtubhdetectenabled; }
            set { m_pmtubhdetectenabled = value; }
        }
        /// <summary>
        /// Enables or disables Path MTU Discovery (PMTUD).
        /// </summary>
        [Parser.ParseValue]
        public bool PMTUDiscoveryEnabled
        {
            get { return m_pmtudiscoveryenabled; }
            set { m_pmtudiscoveryenabled = value; }
        }
        /// <summary>
        /// Service name of the network adapter for this configuration.
        /// </summary>
        [Parser.ParseValue]
        public string ServiceName
        {
            get { return m_servicename; }
            set { m_servicename = value; }
        }
        /// <summary>
        /// Globally unique identifier of a configuration if it corresponds to a physical network card. If the configuration is virtual, such as an AppleTalk configuration that does not correspond to an actual network card, this property is NULL.
        /// </summary>
        [Parser.ParseValue]
        public string SettingID
        {
            get { return m_settingid; }
            set { m_settingid = value; }
        }
        /// <summary>
        /// Indicates whether NetBIOS over TCP/IP (NetBT) is enabled for this connection, and indicates whether DHCP settings override the NetBIOS over TCP/IP name resolution setting. 
        /// NetBT is a networking application programming interface for the basic operating system services for local area networks.
        /// </summary>
        [Parser.ParseValue]
        public uint TcpipNetbiosOptions
        {
            get { return m_tcpipnetbiosoptions; }
            set { m_tcpipnetbiosoptions = value; }
        }
        /// <summary>
        /// Number of times to retransmit an attempted connection.
        /// </summary>
        [Parser.ParseValue]
        public uint TcpMaxConnectRetransmissions
        {
            get { return m_tcpmaxconnectretransmissions; }
            set { m_tcpmaxconnectretransmissions = value; }
        }
        /// <summary>
        /// Number of times to retransmit unacknowledged data. For Windows Vista and later, also the number of times to retransmit keep-alives 
        /// before application request for termination of connection.
        /// </summary>
        [Parser.ParseValue]
        public uint TcpMaxDataRetransmissions
        {
            get { return m_tcpmaxdataretransmissions; }
            set { m_tcpmaxdataretransmissions = value; }
        }
        /// <summary>
        /// Maximum number of sending connections for another TCP to support.
        /// </summary>
        [Parser.ParseValue]
        public uint TcpNumConnections
        {
            get { return m_tcpnumconnections; }
            set { m_tcpnumconnections = value; }
        }
        /// <summary>
        /// Indicates that TCP uses the RFC 1122 urgent pointer.
        /// </summary>
        [Parser.ParseValue]
        public bool TcpUseRFC1122UrgentPointer
        {
            get { return m_tcpuserfc1122urgentpointer; }
            set { m_tcpuserfc1122urgentpointer = value; }
        }
        /// <summary>
        /// Initial size of the TCP receive window (in kilobytes).
        /// </summary>
        [Parser.ParseValue]
        public ushort TcpWindowSize
        {
            get { return m_tcpwindowsize; }
            set { m_tcpwindowsize = value; }
        }
        /// <summary>
        /// Indicates that the Windows Internet Name Service (WINS) resolver will use the LMHOSTS file from the %SystemRoot%\System32\Drivers\Etc directory.
        /// </summary>
        [Parser.ParseValue]
        public bool WINSEnableLMHostsLookup
        {
            get { return m_winsenablelmhostslookup; }
            set { m_winsenablelmhostslookup = value; }
        }
        /// <summary>
        /// Path name of a customized LMHosts file used for WINS lookups.
        /// </summary>
        [Parser.ParseValue]
        public string WINSHostLookupFile
        {
            get { return m_winshostlookupfile; }
            set { m_winshostlookupfile = value; }
        }
        /// <summary>
        /// IP address of the server for WINS to use for this adapter.
        /// </summary>
        [Parser.ParseValue]
        public string WINSPrimaryServer
        {
            get { return m_winsprimaryserver; }
            set { m_winsprimaryserver = value; }
        }
        /// <summary>
        /// Computer's NetBIOS over TCP/IP for scope of Windows Internet Name Service (WINS) information for the network adapter. 
        /// A computer will only communicate with other computers using the same scope ID, which creates an isolated group of computers.
        /// </summary>
        [Parser.ParseValue]
        public string WINSScopeID
        {
            get { return m_winsscopeid; }
            set { m_winsscopeid = value; }
        }
        /// <summary>
        /// IP address of the server for WINS to use if the primary server cannot be reached, for this adapter.
        /// </summary>
        [Parser.ParseValue]
        public string WINSSecondaryServer
        {
            get { return m_winssecondaryserver; }
            set { m_winssecondaryserver = value; }
        }
        #endregion

        /// <summary>
        /// Releases the Dynamic Host Configuration Protocol (DHCP) IP address configuration for the specified adapter. 
        /// On Microsoft Windows NT 4.0 with Service Pack 4 (SP4) and Windows 2000, DHCP support must be installed, 
        /// and the adapter must be configured to obtain its IP address automatically from the DHCP service.
        /// </summary>
        public bool ReleaseDHCPLease()
        {
            // The DHCP lease methods are only invoked when the cached DHCPEnabled value is true.
            // That value comes from the last refresh, so a stale object can skip or attempt the
            // call wrongly.
            if (DHCPEnabled == true)
            {
                bool success = false;
                // The WMI method takes no input parameters, so null is passed as the argument
                // list.
                object returnCode = InvokeMethod("ReleaseDHCPLease", null, out success);
                if (success)
                {
                    // Refresh reloads the lease fields, such as DHCPLeaseExpires and IPAddress,
                    // after the call.
                    Refresh();
                    // WMI methods return 0 for success. Negating the converted code maps 0 to true
                    // and any nonzero error code to false.
                    return !Convert.ToBoolean(returnCode); 
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // if use DHCP is not enabled then return false
                return false;
            }
        }
        /// <summary>
        /// Renews Dynamic Host Configuration Protocol (DHCP) on the specified adapter. 
        /// For Windows NT 4.0 with Service Pack 4 (SP4) and Windows 2000, DHCP support is installed, 
        /// and the adapter is configured to obtain its IP address automatically from the DHCP service.
        /// </summary>
        public bool RenewDHCPLease()
        {
            // This has the same guard and result mapping as ReleaseDHCPLease.
            if (DHCPEnabled == true)
            {
                bool success = false;
                object returnCode = InvokeMethod("RenewDHCPLease", null, out success);
                if (success)
                {
                    Refresh();
                    // A zero return code converts to false, so the method returns true on success.
                    // A code such as 1 returns false.
                    return !Convert.ToBoolean(returnCode); 
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // if use DHCP is not enabled then return false
                return false;
            }
        }
    }
}
