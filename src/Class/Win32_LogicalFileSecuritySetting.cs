using System;
using Sage.Instrumenting;
using Sage.Parser;
using System.Management;

namespace Sage.Instrumenting.Class
{
  	/// <summary>
  	/// Wraps one instance of the WMI Win32_LogicalFileSecuritySetting class.
  	/// </summary>
  	public class Win32_LogicalFileSecuritySetting : BaseWmiObject
  	{
        public Win32_LogicalFileSecuritySetting(ManagementObject mo)
            : base(mo)
        {
        }

	     #region Properties
  		/// <summary>
        /// The Caption property is a short textual description (one-line string)
        /// of the object.
        /// </summary>
		private string m_caption;

		/// <summary>
		/// Holds the raw control-flag bits exactly as reported by WMI.
		/// </summary>
		private UInt32 m_controlflags;

        /// <summary>
        /// The Description property provides a textual description of the object,
        /// which provides information about the security setting.
        /// </summary>
		private string m_description;

		private bool m_ownerpermissions;

        /// <summary>
        /// The Path property indicates the path to which the permissions grant
        /// or deny permissions.
        /// </summary>
		private string m_path;

        /// <summary>
        /// The SettingID property specifies the identifier by which the SecuritySetting is known.
        /// </summary>
		private string m_settingid;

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
        [ParseValue()]
		public UInt32 ControlFlags 
        {
            get
            {
                return m_controlflags;
            }
            set
            {
                m_controlflags = value;
            }
        }

        /// <summary>
        /// The Description property provides a textual description of the object,
        /// which provides information about the security setting.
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
		public bool OwnerPermissions 
        {
            get
            {
                return m_ownerpermissions;
            }
            set
            {
                m_ownerpermissions = value;
            }
        }

        /// <summary>
        /// The Path property indicates the path to which the permissions grant
        /// or deny permissions.
        /// </summary>
        [ParseValue()]
		public string Path 
        {
            get
            {
                return m_path;
            }
            set
            {
                m_path = value;
            }
        }

        /// <summary>
        /// The SettingID property specifies the identifier by which the SecuritySetting is known.
        /// </summary>
        [ParseValue()]
		public string SettingID 
        {
            get
            {
                return m_settingid;
            }
            set
            {
                m_settingid = value;
            }
        }
        #endregion


        /// <summary>
        /// Returns true and sets the descriptor only when the WMI call hands one back; otherwise
        /// the descriptor stays null.
        /// </summary>
        public bool GetSecurityDescriptor(out ManagementBaseObject descriptor)
        {
            descriptor = null;
            bool success = false;

            // The method's one parameter, Descriptor, is an out parameter: its entry starts null
            // and the call writes the descriptor into it.
            object[] methodParams = new object[] { null };

            // The call returns ReturnValue; the descriptor is in the out parameter's entry.
            InvokeMethod("GetSecurityDescriptor", methodParams, out success);
            ManagementBaseObject outParams = methodParams[0] as ManagementBaseObject;

            if (outParams != null)
            {
                // The descriptor is an embedded WMI object.
                descriptor = outParams;
                return true;
            }
            else
            {
                return false;
            }
        }
	}
}
