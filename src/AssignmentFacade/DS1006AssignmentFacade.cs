/*
 * Exposes DS1006 interface-assignment settings to automation clients through explicit
 * IPmDS1006Assignment members over members inherited from PhsAssignmentFacade. Each accessor
 * checks m_STAInvoker.InvokeRequired and, when it is true, passes the invoker a delegate built
 * from its own fully qualified accessor name, plus any argument. Otherwise it reads or writes the
 * inherited member inside a using AutomationFlag(true) scope. Setters first inspect the AppDomain
 * slot ConfigurationAllowed and throw InvalidOperationException when it holds a false flag paired
 * with a string reason. Getters and SupportsAssignmentMode skip that check.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.Common.Automation;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformAdapterObjects.Automation;

namespace torneTec.PhsExperimentAdapter.AssignmentFacade
{
    /// <summary>
    /// Implements the IPmDS1006Assignment interface which provides access to the features of interface assignments for PHS Experiment systems.
    /// </summary>
    /// <seealso cref="torneTec.PlatformManagement.Automation.IPmDS1006Assignment"/>
    [
      ComVisible(true),
      ComDefaultInterface(typeof(IPmDS1006Assignment)),
      TypeConverter(typeof(ExpandableObjectConverter))
    ]
    public class DS1006AssignmentFacade : PhsAssignmentFacade, IPmDS1006Assignment
    {
        #region IPmDS1006Assignment
        /// <summary>
        /// Specifies the port address for the interface.
        /// </summary>
        int IPmDS1006Assignment.PortAddress
        {
          // Reads go through even when ConfigurationAllowed would block writes.
          get
          {
            // The literal must spell the IPmDS1006Assignment accessor exactly. A mismatch, for
            // example after renaming the interface or its namespace, makes CreateDelegate throw
            // ArgumentException instead of dispatching. The redirected call comes back into this
            // getter and reads directly only if InvokeRequired is false at that point.
            if (m_STAInvoker.InvokeRequired)
              return m_STAInvoker.Call<int>((STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Assignment.get_PortAddress"));
            // Disposing the flag at the end of the using block happens on both normal return and
            // exception.
            using (new AutomationFlag(true))
              return this.PortAddress;
          }
          set
          {
            if (m_STAInvoker.InvokeRequired)
            {
              // value travels with the void wrapper so that the re-entered setter assigns the same
              // port address.
              m_STAInvoker.Call<int>((STAInvoker.STACallWrapperVoid<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<int>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Assignment.set_PortAddress"), value);
            }
            else
            {
              // The flag spans the gate and the write, so it is disposed whether the gate throws
              // or the write completes.
              using (AutomationFlag automationFlag = new AutomationFlag(true))
              {
                // The slot is fetched anew on each write. A missing value, or one of another type,
                // yields null and does not block.
                object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                // All four conditions must hold to block: non-null, exactly two elements, first
                // element a bool, and that bool false. So {false, "read-only"} throws, while
                // {true, "x"}, {0, "x"} or a one-element {false} let the write proceed.
                if (configurationAllowed != null && configurationAllowed.Length == 2 && (configurationAllowed[0] is bool && !((bool)configurationAllowed[0]))) 
                {
                    string reason = configurationAllowed[1] as string;
                    // With the flag false but no string reason, as in {false, null}, nothing is
                    // thrown and the port address is still written.
                    if (reason != null)
                    throw new InvalidOperationException(reason);
                }
                // this.PortAddress is the class member; the explicit property is reachable only
                // through an IPmDS1006Assignment reference, so no recursion occurs.
                this.PortAddress = value;
              }
            }
          }
        }

        /// <summary>
        /// Specifies the name of the interface.
        /// </summary>
        string IPmDS1006Assignment.BoardName
        {
          get
          {
            // The delegate target name ends in get_BoardName and must change together with the
            // property.
            if (m_STAInvoker.InvokeRequired)
              return m_STAInvoker.Call<string>((STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Assignment.get_BoardName"));
            using (new AutomationFlag(true))
              return base.BoardName;
          }
          set
          {
            if (m_STAInvoker.InvokeRequired)
            {
              m_STAInvoker.Call<string>((STAInvoker.STACallWrapperVoid<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<string>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Assignment.set_BoardName"), value);
            }
            else
            {
              // The gate and the write both run inside this scope.
              using (AutomationFlag automationFlag = new AutomationFlag(true))
              {
                object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                if (configurationAllowed != null && configurationAllowed.Length == 2 && (configurationAllowed[0] is bool && !((bool)configurationAllowed[0]))) 
                {
                    string reason = configurationAllowed[1] as string;
                    if (reason != null)
                    throw new InvalidOperationException(reason);
                }
                // base.BoardName writes the inherited member directly.
                base.BoardName = value;
              }
            }
          }
        }

        /// <summary>
        /// Specifies the serial number of the interface.
        /// </summary>
        int IPmDS1006Assignment.SerialNumber
        {
          get
          {
            // Without a redirect, the serial number comes straight from the inherited member.
            if (m_STAInvoker.InvokeRequired)
              return m_STAInvoker.Call<int>((STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Assignment.get_SerialNumber"));
            using (new AutomationFlag(true))
              return this.SerialNumber;
          }
          set
          {
            if (m_STAInvoker.InvokeRequired)
            {
              // The int value is carried into the re-entered setter unchanged.
              m_STAInvoker.Call<int>((STAInvoker.STACallWrapperVoid<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<int>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Assignment.set_SerialNumber"), value);
            }
            else
            {
              using (AutomationFlag automationFlag = new AutomationFlag(true))
              {
                object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                // If this gate throws, SerialNumber keeps its previous value.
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
       InterfaceConnectionType IPmDS1006Assignment.ConnectionType
       {
             get
             {
               // The InterfaceConnectionType result passes back through the generic wrapper
               // without a cast.
               if (m_STAInvoker.InvokeRequired)
                 return m_STAInvoker.Call<InterfaceConnectionType>((STAInvoker.STACallWrapper<InterfaceConnectionType>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<InterfaceConnectionType>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Assignment.get_ConnectionType"));
               using (new AutomationFlag(true))
                 return this.ConnectionType;
             }
             set
             {
               if (m_STAInvoker.InvokeRequired)
               {
                 m_STAInvoker.Call<InterfaceConnectionType>((STAInvoker.STACallWrapperVoid<InterfaceConnectionType>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<InterfaceConnectionType>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Assignment.set_ConnectionType"), value);
               }
               else
               {
                 using (AutomationFlag automationFlag = new AutomationFlag(true))
                 {
                   object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                   // A blocked call leaves ConnectionType unchanged, because the assignment below
                   // is skipped.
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
        string IPmDS1006Assignment.NetClient
        {
            get
            {
              // The host string is returned as stored; this code applies no null or format check.
              if (m_STAInvoker.InvokeRequired)
                return m_STAInvoker.Call<string>((STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Assignment.get_NetClient"));
              using (new AutomationFlag(true))
                return this.NetClient;
            }
            set
            {
              if (m_STAInvoker.InvokeRequired)
              {
                m_STAInvoker.Call<string>((STAInvoker.STACallWrapperVoid<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<string>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Assignment.set_NetClient"), value);
              }
              else
              {
                using (AutomationFlag automationFlag = new AutomationFlag(true))
                {
                  object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                  // Only this gate can refuse a new host name; the value itself is not validated
                  // here.
                  if (configurationAllowed != null && configurationAllowed.Length == 2 && (configurationAllowed[0] is bool && !((bool)configurationAllowed[0]))) 
                  {
                      string reason = configurationAllowed[1] as string;
                      if (reason != null)
                      throw new InvalidOperationException(reason);
                  }
                  // The value is assigned as given, including null or empty.
                  this.NetClient = value;
                }
              }
            }
       }
        /// <summary>
        /// Specifies how the assignment is done (interface wise).
        /// </summary>
        AssignmentMode IPmDS1006Assignment.Mode
        {
          get
          {
            if (m_STAInvoker.InvokeRequired)
              return m_STAInvoker.Call<AssignmentMode>((STAInvoker.STACallWrapper<AssignmentMode>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<AssignmentMode>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Assignment.get_Mode"));
            // base.Mode reaches the inherited mode directly instead of this explicit
            // implementation.
            using (new AutomationFlag(true))
              return base.Mode;
          }
          set
          {
            if (m_STAInvoker.InvokeRequired)
            {
              m_STAInvoker.Call<AssignmentMode>((STAInvoker.STACallWrapperVoid<AssignmentMode>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<AssignmentMode>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Assignment.set_Mode"), value);
            }
            else
            {
              using (AutomationFlag automationFlag = new AutomationFlag(true))
              {
                object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                // When this throws, base.Mode keeps its former value.
                if (configurationAllowed != null && configurationAllowed.Length == 2 && (configurationAllowed[0] is bool && !((bool)configurationAllowed[0]))) 
                {
                    string reason = configurationAllowed[1] as string;
                    if (reason != null)
                    throw new InvalidOperationException(reason);
                }
                // SupportsAssignmentMode is not consulted before this assignment; whatever the
                // inherited setter does with an unsupported mode applies.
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
        bool IPmDS1006Assignment.SupportsAssignmentMode(AssignmentMode Mode)
        {
          // Mode is handed to Call as the argument of the two-type wrapper, and the bool result is
          // returned to the caller.
          if (m_STAInvoker.InvokeRequired)
            return m_STAInvoker.Call<bool, AssignmentMode>((STAInvoker.STACallWrapper<bool, AssignmentMode>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool, AssignmentMode>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Assignment.SupportsAssignmentMode"), Mode);
          // The class-level SupportsAssignmentMode is called here, not this explicit method, so
          // there is no loop. The write gate does not apply to this query.
          using (new AutomationFlag(true))
            return this.SupportsAssignmentMode(Mode);
        }
        #endregion
        #region private fields

        /// <summary>
        /// Declared after the interface members, but as a field initializer it still runs before
        /// the base constructor. Every accessor in this class shares this single instance.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker(); 
        #endregion

        #region constructor
        /// <summary>
        /// The delegates and parent are forwarded unchanged to the base constructor.
        /// </summary>
        public DS1006AssignmentFacade(IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated, ExtensionNGBase parent)
            :
            base(isDisconnected, isAutomated,parent)
        {
            // This is set only after the base constructor has completed, so the base constructor
            // does not see DS1006.
            assignmentInfo.PlatformType = PlatformType.DS1006;
        }
        #endregion
    }
}
