/*
 * Holds the five fields of a WMI Win32_SecurityDescriptor, built from the ManagementObject handed
 * to BaseWmiObject. The control flags are a UInt32, while the access control lists, the owner and
 * the group are kept as untyped Objects; each property is marked Sage.Parser.ParseValue and has a
 * public getter and setter.
 */
using System;

namespace Sage.Instrumenting.Class
{
  public class Win32_SecurityDescriptor : BaseWmiObject
  {
    private UInt32 m_controlflags;
    private Object[] m_dacl;
    private Object m_group;
    private Object m_owner;
    private Object[] m_sacl;

    public Win32_SecurityDescriptor(System.Management.ManagementObject mo)
      : base(mo)
    {
    }
    
    [Sage.Parser.ParseValue]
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
    /// DACL and SACL store and return the array reference as given, with no copy, and are null
    /// until set.
    /// </summary>
    [Sage.Parser.ParseValue]
    public Object[] DACL
    {
      get
      {
        return m_dacl;
      }
      set
      {
        m_dacl = value;
      }
    }
    [Sage.Parser.ParseValue]
    public Object Group
    {
      get
      {
        return m_group;
      }
      set
      {
        m_group = value;
      }
    }
    [Sage.Parser.ParseValue]
    public Object Owner
    {
      get
      {
        return m_owner;
      }
      set
      {
        m_owner = value;
      }
    }
    [Sage.Parser.ParseValue]
    public Object[] SACL
    {
      get
      {
        return m_sacl;
      }
      set
      {
        m_sacl = value;
      }
    }
  }
}
