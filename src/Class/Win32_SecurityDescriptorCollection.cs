/*
 * Collects Win32_SecurityDescriptor objects by overriding only ClassName, so the namespace path
 * and any filter are whatever BaseWmiObjectCollection supplies by default.
 */
using System.Management;

namespace Sage.Instrumenting.Class
{
  public class Win32_SecurityDescriptorCollection : BaseWmiObjectCollection<Win32_SecurityDescriptor>
  {
      private string m_wmiClassName = "Win32_SecurityDescriptor";

      public Win32_SecurityDescriptorCollection()
          : base()
      {
      }

      protected override string ClassName
      {
          get { return m_wmiClassName; }
      }
  }
}
