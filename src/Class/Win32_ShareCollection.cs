using System;
using System.Collections.Generic;
using System.Management;

namespace Sage.Instrumenting.Class
{
    /// <summary>
    /// Represents the class Win32_Share in WMI.
    /// </summary>
    public class Win32_ShareCollection : BaseWmiObjectCollection<Win32_Share>
    {
        /// <summary>
        /// Holds a share name, not a ready-made clause. It is turned into a WQL condition in
        /// ConditionClause.
        /// </summary>
        private string m_conditionClause;
        string m_wmiClassName = "Win32_Share";

        /// <summary>
        /// Constructor for a Win32_ShareCollection.
        /// </summary>
        public Win32_ShareCollection()
        {
        }

        /// <summary>
        /// The name restricts the collection to the share with that exact name.
        /// </summary>
        public Win32_ShareCollection(string shareName)
        {
            m_conditionClause = shareName;
        }

        protected override string ConditionClause
        {
            get
            {
                if (!string.IsNullOrEmpty(m_conditionClause))
                {
                    // A double-quoted string, so the name O'Brien becomes Name = "O'Brien".
                    return string.Format("Name = \"{0}\"", m_conditionClause);
                }

                // A null or empty name means no condition is supplied.
                return null;
            }
        }

        protected override string ClassName { get { return m_wmiClassName; } }

        /// <summary>
        /// Delete the shared resource represented by the given Win32_Share object.
        /// </summary>
        /// <param name="share">Win32_Share object representing the remote object to delete.</param>
        /// <returns>
        /// True on success, false on failure.
        /// </returns>
        public bool DeleteShare(Win32_Share share)
        {
            // Throws NullReferenceException for a null share. A share that was already deleted
            // throws InvalidOperationException from its own guard.
            if(share.Delete() == Win32_Share.MethodStatus.Success)
            {
                // The share is only removed from this collection when the remote delete succeeded.
                // A share the collection does not hold still returns true.
                if(this.Contains(share))
                {
                    this.Remove(share);
                }
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates a share and returns the newly create shared resource as a Win32_Share.
        /// </summary>
        /// <param name="name">The name of the share to be created.</param>
        /// <param name="description">The description of the share to be created.</param>
        /// <param name="path">The local device the share is on appended with the folder to create the share to be created, ex. c:\devel.</param>
        /// <returns>
        /// On error, NULL. On success, a Win32_Share object representing the remote, shared resource that was just created.
        /// </returns>
        public Win32_Share CreateShare(string name, string description, string path)
        {
            return CreateShare(name, description, path, Win32_Share.ShareType.DiskDrive);
        }

        /// <summary>
        /// Creates a share and returns the newly create shared resource as a Win32_Share.
        /// </summary>
        /// <param name="name">The name of the share to be created.</param>
        /// <param name="description">The description of the share to be created.</param>
        /// <param name="path">The local device the share is on appended with the folder to create the share to be created (ex. c:\devel).</param>
        /// <param name="shareType">The type of shared resource to be created.</param>
        /// <returns>
        /// On error, NULL. On success, a Win32_Share object representing the remote, shared resource that was just created.
        /// </returns>
        public Win32_Share CreateShare(string name, string description, string path, Win32_Share.ShareType shareType)
        {
            try
            {
                // Built for this collection's machine, where the share is made.
                ManagementClass win32Share = WmiClassBuilder.BuildManagementClass(NamespacePath, ClassName, MachineName);

                ManagementBaseObject inParams = win32Share.GetMethodParameters("Create");

                inParams["Description"] = description;
                inParams["Name"] = name;
                inParams["Path"] = path;
                // The cast keeps the high admin bit, for example DiskDriveAdmin becomes
                // 0x80000000.
                inParams["Type"] = (uint)shareType;

                ManagementBaseObject outParams = win32Share.InvokeMethod("Create",
                    inParams, null);

                // Unboxing ReturnValue assumes a UInt32. Any other type throws and is caught
                // below, which returns null.
                Win32_Share.MethodStatus status = (Win32_Share.MethodStatus)outParams.Properties["ReturnValue"].Value;

                if (status == Win32_Share.MethodStatus.Success)
                {
                    // create & grab from WMI instance
                    Win32_ShareCollection newShare = new Win32_ShareCollection(name);
                    newShare.MachineName = MachineName;
                    // The new share is queried back by name, so the returned object reflects what
                    // WMI actually created.
                    newShare.SafeFetch();

                    // The share can exist yet not be found by the query. In that case the method
                    // returns null even though the share was created.
                    if (newShare.Count > 0)
                    {
                        // Only the first match is added to this collection.
                        this.Add(newShare[0]);

                        return newShare[0];
                    }

                    return null;
                }
                else
                {
                    return null;
                }
            }
            catch(Exception)
            {
                // Every exception, including access and connection errors, becomes null. The cause
                // is not kept.
                return null;
            }
        }
    }
}
