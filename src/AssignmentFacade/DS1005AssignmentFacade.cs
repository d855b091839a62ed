/*
 * Exposes DS1005 interface-assignment settings to automation clients through explicit
 * IPmDS1005Assignment members, each forwarding to a member inherited from PhsAssignmentFacade.
 * Every accessor first asks the shared m_STAInvoker whether InvokeRequired. If so, it builds a
 * delegate to itself from its full interface-qualified name and passes it, with any argument, to
 * the invoker's Call. Otherwise it does the work on the current thread inside a using
 * AutomationFlag(true) scope. Only the setters read the AppDomain slot ConfigurationAllowed, which
 * can make them throw InvalidOperationException before anything is written; getters and
 * SupportsAssignmentMode never read it.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.Common.Automation;
using torneTec.PlatformAdapterObjects;

namespace torneTec.PhsExperimentAdapter.AssignmentFacade
{
    /// <summary>
    /// Implements the IPmDS1005Assignment interface which provides access to the features of interface assignments for PHS Experiment systems.
    /// </summary>
    /// <seealso cref="torneTec.PlatformManagement.Automation.IPmDS1005Assignment"/>
    [
      ComVisible(true),
      ComDefaultInterface(typeof(IPmDS1005Assignment)),
      TypeConverter(typeof(ExpandableObjectConverter))
    ]
    public class DS1005AssignmentFacade : PhsAssignmentFacade, IPmDS1005Assignment
    {

        #region private members

        /// <summary>
        /// One invoker per facade instance, shared by every accessor below. As a field initializer
        /// it runs before the base constructor, so it is already set while the base constructor
        /// executes.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        #endregion
      

        #region constructor

      /// <summary>
      /// The two delegates and the parent go to the base constructor unchanged; this type adds only
      /// the platform tag.
      /// </summary>
      public DS1005AssignmentFacade(IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated, ExtensionNGBase parent)
          :
          base(isDisconnected,isAutomated,parent)
      {
          // This runs after the base constructor returns, so code in the base constructor still
          // sees the PlatformType that assignmentInfo held before. DS1005 applies only from this
          // point on.
          assignmentInfo.PlatformType = PlatformType.DS1005;
      }

      #endregion

      #region IPmDS1005Assignment
        /// <summary>
        /// Specifies the port address for the interface.
        /// </summary>
        int IPmDS1005Assignment.PortAddress
        {
          // Reads are never gated by ConfigurationAllowed; only the setters check that slot.
          get
          {
            // On a redirect, CreateDelegate binds to this very accessor by name. The string must
            // exactly match the interface namespace, interface name and accessor, or
            // CreateDelegate throws ArgumentException at run time. The redirected call re-enters
            // this getter and takes the direct path only if InvokeRequired is false there.
            if (m_STAInvoker.InvokeRequired)
              return m_STAInvoker.Call<int>((STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmDS1005Assignment.get_PortAddress"));
            // The flag is disposed when the using block exits, including when the read throws.
            using (new AutomationFlag(true))
              return this.PortAddress;
          }
          set
          {
            if (m_STAInvoker.InvokeRequired)
            {
              // The new value is passed along with the void wrapper, so the re-entered setter
              // receives the same number. Nothing is returned to the caller.
              m_STAInvoker.Call<int>((STAInvoker.STACallWrapperVoid<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<int>), this, "torneTec.PlatformManagement.Automation.IPmDS1005Assignment.set_PortAddress"), value);
            }
            else
            {
              // The flag covers both the permission check and the write, so it is disposed even
              // when the check throws.
              using (AutomationFlag automationFlag = new AutomationFlag(true))
              {
                // The slot is read on every write, so its current value decides each call.
                // Anything that is not an object[], including an unset slot, becomes null and lets
                // the write through.
                object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                // The write is blocked only when the array has exactly two elements and the first
                // is a boxed bool false. Example: {false, "locked"} throws with message "locked".
                // Writes go through for {true, "x"}, for {"false", "x"} (a string, not a bool) and
                // for any three-element array.
                if (configurationAllowed != null && configurationAllowed.Length == 2 && (configurationAllowed[0] is bool && !((bool)configurationAllowed[0]))) 
                {
                    string reason = configurationAllowed[1] as string;
                    // A false flag with a non-string second element, such as {false, null} or
                    // {false, 5}, raises nothing, and the write below still runs.
                    if (reason != null)
                    throw new InvalidOperationException(reason);
                }
                // this.PortAddress resolves to the class member, not to this explicit property,
                // which is reachable only through an IPmDS1005Assignment reference. The call
                // therefore does not recurse.
                this.PortAddress = value;
              }
            }
          }
        }

        /// <summary>
        /// Specifies the name of the interface.
        /// </summary>
        string IPmDS1005Assignment.BoardName
        {
          get
          {
            // The name string here ends in get_BoardName and must track any rename of this
            // property.
            if (m_STAInvoker.InvokeRequired)
              return m_STAInvoker.Call<string>((STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this, "torneTec.PlatformManagement.Automation.IPmDS1005Assignment.get_BoardName"));
            // The read goes straight to the inherited BoardName.
            using (new AutomationFlag(true))
              return base.BoardName;
          }
          set
          {
            if (m_STAInvoker.InvokeRequired)
            {
              m_STAInvoker.Call<string>((STAInvoker.STACallWrapperVoid<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<string>), this, "torneTec.PlatformManagement.Automation.IPmDS1005Assignment.set_BoardName"), value);
            }
            else
            {
              using (AutomationFlag automationFlag = new AutomationFlag(true))
              {
                // This is the same gate as the PortAddress setter: a two-element array whose first
                // element is false and whose second is a string stops the write.
                object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                if (configurationAllowed != null && configurationAllowed.Length == 2 && (configurationAllowed[0] is bool && !((bool)configurationAllowed[0]))) 
                {
                    string reason = configurationAllowed[1] as string;
                    if (reason != null)
                    throw new InvalidOperationException(reason);
                }
                // base.BoardName targets the inherited member explicitly, so the write cannot
                // reach this interface property again.
                base.BoardName = value;
              }
            }
          }
        }

        /// <summary>
        /// Specifies the serial number of the interface.
        /// </summary>
        int IPmDS1005Assignment.SerialNumber
        {
          get
          {
            // When no redirect is needed, the serial number is read on the current thread.
            if (m_STAInvoker.InvokeRequired)
              return m_STAInvoker.Call<int>((STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmDS1005Assignment.get_SerialNumber"));
            using (new AutomationFlag(true))
              return this.SerialNumber;
          }
          set
          {
            if (m_STAInvoker.InvokeRequired)
            {
              // The int value is forwarded unchanged to the re-entered setter.
              m_STAInvoker.Call<int>((STAInvoker.STACallWrapperVoid<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<int>), this, "torneTec.PlatformManagement.Automation.IPmDS1005Assignment.set_SerialNumber"), value);
            }
            else
            {
              using (AutomationFlag automationFlag = new AutomationFlag(true))
              {
                object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                // If this check throws, SerialNumber keeps its previous value, because the
                // assignment below never runs.
                if (configurationAllowed != null && configurationAllowed.Length == 2 && (configurationAllowed[0] is bool && !((bool)configurationAllowed[0]))) 
                {
                    string reason = configurationAllowed[1] as string;
                    if (reason != null)
                    throw new InvalidOperationException(reason);
                }
                this.SerialNumber = value;
              }
            }
          }
        }
        /// <summary>
        /// Specifies how the communication with the interface will be made.
        /// </summary>
        InterfaceConnectionType IPmDS1005Assignment.ConnectionType
        {
              get
              {
                // The enum return type is carried through the generic wrapper, so no cast is
                // needed on the result.
                if (m_STAInvoker.InvokeRequired)
                  return m_STAInvoker.Call<InterfaceConnectionType>((STAInvoker.STACallWrapper<InterfaceConnectionType>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<InterfaceConnectionType>), this, "torneTec.PlatformManagement.Automation.IPmDS1005Assignment.get_ConnectionType"));
                using (new AutomationFlag(true))
                  return this.ConnectionType;
              }
              set
              {
                if (m_STAInvoker.InvokeRequired)
                {
                  m_STAInvoker.Call<InterfaceConnectionType>((STAInvoker.STACallWrapperVoid<InterfaceConnectionType>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<InterfaceConnectionType>), this, "torneTec.PlatformManagement.Automation.IPmDS1005Assignment.set_ConnectionType"), value);
                }
                else
                {
                  using (AutomationFlag automationFlag = new AutomationFlag(true))
                  {
                    object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    // The gate is checked before ConnectionType is touched, so a blocked call
                    // leaves the connection setting as it was.
                    if (configurationAllowed != null && configurationAllowed.Length == 2 && (configurationAllowed[0] is bool && !((bool)configurationAllowed[0]))) 
                    {
                        string reason = configurationAllowed[1] as string;
                        if (reason != null)
                        throw new InvalidOperationException(reason);
                    }
                    this.ConnectionType = value;
                  }
                }
              }
        }
        /// <summary>
        /// Provides the name or IP address of a remote target machine.
        /// </summary>
        string IPmDS1005Assignment.NetClient
        {
            get
            {
              // A null or empty host string is returned exactly as the inherited NetClient holds
              // it. This code does not check it.
              if (m_STAInvoker.InvokeRequired)
                return m_STAInvoker.Call<string>((STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this, "torneTec.PlatformManagement.Automation.IPmDS1005Assignment.get_NetClient"));
              using (new AutomationFlag(true))
                return this.NetClient;
            }
            set
            {
              if (m_STAInvoker.InvokeRequired)
              {
                m_STAInvoker.Call<string>((STAInvoker.STACallWrapperVoid<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<string>), this, "torneTec.PlatformManagement.Automation.IPmDS1005Assignment.set_NetClient"), value);
              }
              else
              {
                using (AutomationFlag automationFlag = new AutomationFlag(true))
                {
                  object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                  // The new host name is not validated here; only the ConfigurationAllowed gate
                  // can stop the assignment.
                  if (configurationAllowed != null && configurationAllowed.Length == 2 && (configurationAllowed[0] is bool && !((bool)configurationAllowed[0]))) 
                  {
                      string reason = configurationAllowed[1] as string;
                      if (reason != null)
                      throw new InvalidOperationException(reason);
                  }
                  // The value is stored as given, including null.
                  this.NetClient = value;
                }
              }
            }
        }
        /// <summary>
        /// Specifies how the assignment is done (interface wise).
        /// </summary>
        AssignmentMode IPmDS1005Assignment.Mode
        {
          get
          {
            if (m_STAInvoker.InvokeRequired)
              return m_STAInvoker.Call<AssignmentMode>((STAInvoker.STACallWrapper<AssignmentMode>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<AssignmentMode>), this, "torneTec.PlatformManagement.Automation.IPmDS1005Assignment.get_Mode"));
            // base.Mode reads the inherited mode directly, bypassing this explicit implementation.
            using (new AutomationFlag(true))
              return base.Mode;
          }
          set
          {
            if (m_STAInvoker.InvokeRequired)
            {
              m_STAInvoker.Call<AssignmentMode>((STAInvoker.STACallWrapperVoid<AssignmentMode>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<AssignmentMode>), this, "torneTec.PlatformManagement.Automation.IPmDS1005Assignment.set_Mode"), value);
            }
            else
            {
              using (AutomationFlag automationFlag = new AutomationFlag(true))
              {
                object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                // A blocked write raises InvalidOperationException, and base.Mode keeps its old
                // value.
                if (configurationAllowed != null && configurationAllowed.Length == 2 && (configurationAllowed[0] is bool && !((bool)configurationAllowed[0]))) 
                {
                    string reason = configurationAllowed[1] as string;
                    if (reason != null)
                    throw new InvalidOperationException(reason);
                }
                // The mode is assigned without first consulting SupportsAssignmentMode here; any
                // such check is left to the inherited setter.
                base.Mode = value;
              }
            }
          }
        }
        /// <summary>
        /// Checks whether a specific assignment mode setting is supported or not.
        /// </summary>
        /// <param name="Mode">The requested assignment mode to proof.</param>
        /// <returns>
        /// Returns True if the requested assignment mode is supported or False if not.
        /// </returns>
        bool IPmDS1005Assignment.SupportsAssignmentMode(AssignmentMode Mode)
        {
          // The two-argument wrapper sends Mode through Call as the argument and brings the bool
          // back as the result.
          if (m_STAInvoker.InvokeRequired)
            return m_STAInvoker.Call<bool, AssignmentMode>((STAInvoker.STACallWrapper<bool, AssignmentMode>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool, AssignmentMode>), this, "torneTec.PlatformManagement.Automation.IPmDS1005Assignment.SupportsAssignmentMode"), Mode);
          // this.SupportsAssignmentMode resolves to the class method, not to this explicit
          // implementation, so the call does not loop. No ConfigurationAllowed check applies
          // because nothing is written.
          using (new AutomationFlag(true))
            return this.SupportsAssignmentMode(Mode);
        }
        #endregion
    }
}
