/*
 * Exposes a DS1006 platform to COM automation clients as a dispatch object whose default interface
 * is IPmDS1006Platform. Every explicit IPmDS1006Platform member first asks the shared STAInvoker
 * whether the call has to be handed over. If so, it binds a delegate to its own metadata name and
 * passes it to the invoker. Otherwise it holds an AutomationFlag for the length of the call and
 * forwards to the public member of the same name. Board details and memory info are created here
 * and disposed with the facade, while general settings and the assignment facade come from the
 * owning extension. Connection type, I/O platforms and flash clearing are read from, or forwarded
 * to, the owner's assigned automation facade.
 */
using System;
using System.Runtime.InteropServices;
using torneTec.Common.Automation;
using torneTec.PhsExperimentAdapter.BoardDetails;
using torneTec.PhsExperimentAdapter.GeneralSettings;
using torneTec.PhsExperimentAdapter.MemoryInfo;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.Common.Resources;

namespace torneTec.PhsExperimentAdapter.Automation
{
  /// <summary>
  /// AutoDispatch gives COM clients a late-bound class interface, and ComDefaultInterface makes
  /// IPmDS1006Platform the interface they get by default, so the explicit implementations below are
  /// the entry points a script actually calls.
  /// </summary>
  [ClassInterface(ClassInterfaceType.AutoDispatch)]
  [ComVisible(true)]
  [ComDefaultInterface(typeof(IPmDS1006Platform))]
  public class DS1006AutomationFacade : PhsAutomationFacade, IPmDS1006Platform
  {
    /// <summary>
    /// Shared by every explicit interface member below. Its InvokeRequired answer decides whether a
    /// call is handed to the invoker or run directly. Because this is a field initializer, it runs
    /// before the base constructor, so the invoker already exists while the base is being built.
    /// </summary>
    private STAInvoker m_STAInvoker = new STAInvoker();
    /// <summary>
    /// The base constructor runs first with the same owner and delegates. The two child objects
    /// created here receive the same owner and delegates, so they share the facade's view of
    /// whether the platform is disconnected or automated.
    /// </summary>
    public DS1006AutomationFacade(ExtensionNGBase owner, IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated)
      : base(owner, isDisconnected, isAutomated)
    {
      boardDetails = new DS1006BoardDetails(owner, isDisconnected, isAutomated);
      // This is taken from the owner rather than created, so Dispose leaves it alone. The "as"
      // cast yields null when the owner's settings are not DS1006GeneralSettings, and the
      // GeneralSettings property then returns null.
      generalSettings = owner.GeneralSettings as DS1006GeneralSettings;
      memoryInfo = new DS1006MemoryInfo(owner, isDisconnected, isAutomated);
    }

    /// <summary>
    /// Returns null for every identifier, including unknown ones, so no property is resolved
    /// through this lookup path on this facade.
    /// </summary>
    protected override object GetProperty(string identifier)
    {
      return null;
    }

    /// <summary>
    /// Owned by this facade: created in the constructor and disposed in Dispose.
    /// </summary>
    private DS1006BoardDetails boardDetails;
    private DS1006GeneralSettings generalSettings;
    /// <summary>
    /// Owned by this facade like boardDetails, and disposed alongside it.
    /// </summary>
    private DS1006MemoryInfo memoryInfo;

    public IPmDS1006Assignment Assignment
    {
      get
      {
        // Looked up on each read rather than cached, so it reflects the owner's current
        // AssignmentFacade. The cast gives null when that facade does not implement
        // IPmDS1006Assignment.
        return OwnerExtension.AssignmentFacade as IPmDS1006Assignment;
      }
    }

    public IPmDS1006BoardDetails BoardDetails
    {
      get 
      {
        return boardDetails;
      }
    }

    /// <summary>
    /// Can return null, as explained at the constructor, so callers must not assume a settings
    /// object is present.
    /// </summary>
    public IPmDS1006GeneralSettings GeneralSettings
    {
      get
      {
        return generalSettings;
      }
    }

    public IPmDS1006MemoryInfo MemoryInfo
    {
      get
      {
        return memoryInfo;
      }
    }
    /// <summary>
    /// Explicit implementations like this one are reachable only through the interface, which is
    /// how COM clients arrive. Code holding the class type reaches the public member instead.
    /// </summary>
    string IPmDS1006Platform.NetClient
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          // The string must match the compiler-generated metadata name of this explicit getter
          // exactly: interface full name, then "get_" and the property name. Renaming the
          // property, the interface or its namespace makes CreateDelegate throw ArgumentException
          // at run time, not at compile time. The delegate points back at this same getter, so the
          // invoker re-enters it. If InvokeRequired were still true on that second entry, the call
          // would be handed over again.
          STAInvoker.STACallWrapper<string> p = (STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_NetClient");
          // The invoker returns the delegate's result, so the caller sees the same string the
          // direct branch would give.
          return m_STAInvoker.Call<string>(p);
        }
        else
        {
          // The flag is disposed when the using block ends, including when the forwarded call
          // throws, so it only covers this single forwarded call.
          using (new AutomationFlag(true))
          {
            // "this.NetClient" binds to the class's public NetClient, not to this explicit getter.
            // That is why the forwarding does not recurse. Removing the public member would make
            // this line fail to compile rather than loop.
            return this.NetClient;
          }
        }
      }
    }

    /// <summary>
    /// On the direct path this reaches the public override further down. That override checks
    /// accessibility and then reads ConnectionType from the owner's assigned facade through the
    /// same interface, so one client read can pass through two facades.
    /// </summary>
    InterfaceConnectionType IPmDS1006Platform.ConnectionType
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<InterfaceConnectionType> p = (STAInvoker.STACallWrapper<InterfaceConnectionType>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<InterfaceConnectionType>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_ConnectionType");
          return m_STAInvoker.Call<InterfaceConnectionType>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.ConnectionType;
          }
        }
      }
    }
    /// <summary>
    /// Returns the memoryInfo field through the public property. The object handed out stays owned
    /// by this facade and is disposed with it.
    /// </summary>
    IPmDS1006MemoryInfo IPmDS1006Platform.MemoryInfo
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<IPmDS1006MemoryInfo> p = (STAInvoker.STACallWrapper<IPmDS1006MemoryInfo>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IPmDS1006MemoryInfo>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_MemoryInfo");
          return m_STAInvoker.Call<IPmDS1006MemoryInfo>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.MemoryInfo;
          }
        }
      }
    }

    /// <summary>
    /// Returns the board details object created in the constructor; it is disposed with this
    /// facade.
    /// </summary>
    IPmDS1006BoardDetails IPmDS1006Platform.BoardDetails
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<IPmDS1006BoardDetails> p = (STAInvoker.STACallWrapper<IPmDS1006BoardDetails>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IPmDS1006BoardDetails>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_BoardDetails");
          return m_STAInvoker.Call<IPmDS1006BoardDetails>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.BoardDetails;
          }
        }
      }
    }

    /// <summary>
    /// May return null on either path, as described at the constructor.
    /// </summary>
    IPmDS1006GeneralSettings IPmDS1006Platform.GeneralSettings
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<IPmDS1006GeneralSettings> p = (STAInvoker.STACallWrapper<IPmDS1006GeneralSettings>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IPmDS1006GeneralSettings>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_GeneralSettings");
          return m_STAInvoker.Call<IPmDS1006GeneralSettings>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.GeneralSettings;
          }
        }
      }
    }

    /// <summary>
    /// Resolves the owner's assignment facade at call time through the public Assignment property,
    /// so successive reads can return different objects if the owner replaces it.
    /// </summary>
    IPmDS1006Assignment IPmDS1006Platform.Assignment
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<IPmDS1006Assignment> p = (STAInvoker.STACallWrapper<IPmDS1006Assignment>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IPmDS1006Assignment>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_Assignment");
          return m_STAInvoker.Call<IPmDS1006Assignment>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.Assignment;
          }
        }
      }
    }

    /// <summary>
    /// Name, DisplayName and UniqueName are separate interface reads. Each one is marshalled or
    /// flagged on its own, so a client reading all three makes three independent calls.
    /// </summary>
    string IPmDS1006Platform.Name
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<string> p = (STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_Name");
          return m_STAInvoker.Call<string>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.Name;
          }
        }
      }
    }

    string IPmDS1006Platform.DisplayName
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<string> p = (STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_DisplayName");
          return m_STAInvoker.Call<string>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.DisplayName;
          }
        }
      }
    }

    string IPmDS1006Platform.UniqueName
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<string> p = (STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_UniqueName");
          return m_STAInvoker.Call<string>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.UniqueName;
          }
        }
      }
    }

    /// <summary>
    /// Value-type results such as bool travel through the generic wrapper unchanged; nothing is
    /// boxed into object on this path.
    /// </summary>
    bool IPmDS1006Platform.IsAssignable
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<bool> p = (STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_IsAssignable");
          return m_STAInvoker.Call<bool>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.IsAssignable;
          }
        }
      }
    }

    /// <summary>
    /// Enum results are returned as produced by the public member. No mapping or range check
    /// happens here.
    /// </summary>
    ConnectionState IPmDS1006Platform.ConnectionState
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<ConnectionState> p = (STAInvoker.STACallWrapper<ConnectionState>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<ConnectionState>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_ConnectionState");
          return m_STAInvoker.Call<ConnectionState>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.ConnectionState;
          }
        }
      }
    }

    Capabilities IPmDS1006Platform.Capabilities
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<Capabilities> p = (STAInvoker.STACallWrapper<Capabilities>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<Capabilities>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_Capabilities");
          return m_STAInvoker.Call<Capabilities>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.Capabilities;
          }
        }
      }
    }

    /// <summary>
    /// The metadata name ends in "get_Type" because the interface property is named Type. Any
    /// rename of that property must be mirrored in this string.
    /// </summary>
    PlatformType IPmDS1006Platform.Type
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<PlatformType> p = (STAInvoker.STACallWrapper<PlatformType>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<PlatformType>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_Type");
          return m_STAInvoker.Call<PlatformType>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.Type;
          }
        }
      }
    }

    PlatformCalibrationState IPmDS1006Platform.CalibrationState
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<PlatformCalibrationState> p = (STAInvoker.STACallWrapper<PlatformCalibrationState>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<PlatformCalibrationState>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_CalibrationState");
          return m_STAInvoker.Call<PlatformCalibrationState>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.CalibrationState;
          }
        }
      }
    }

    PlatformProposedCalibrationState IPmDS1006Platform.ProposedCalibrationState
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<PlatformProposedCalibrationState> p = (STAInvoker.STACallWrapper<PlatformProposedCalibrationState>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<PlatformProposedCalibrationState>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_ProposedCalibrationState");
          return m_STAInvoker.Call<PlatformProposedCalibrationState>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.ProposedCalibrationState;
          }
        }
      }
    }

    /// <summary>
    /// Interface-typed results are passed straight through. Whether the returned object does its
    /// own marshalling is left to that object.
    /// </summary>
    IPmInventoryInformation IPmDS1006Platform.InventoryInformation
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<IPmInventoryInformation> p = (STAInvoker.STACallWrapper<IPmInventoryInformation>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IPmInventoryInformation>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_InventoryInformation");
          return m_STAInvoker.Call<IPmInventoryInformation>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.InventoryInformation;
          }
        }
      }
    }

    IPmIOPlatforms IPmDS1006Platform.IOPlatforms
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<IPmIOPlatforms> p = (STAInvoker.STACallWrapper<IPmIOPlatforms>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IPmIOPlatforms>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_IOPlatforms");
          return m_STAInvoker.Call<IPmIOPlatforms>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.IOPlatforms;
          }
        }
      }
    }

    MeasurementState IPmDS1006Platform.MeasurementState
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<MeasurementState> p = (STAInvoker.STACallWrapper<MeasurementState>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<MeasurementState>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_MeasurementState");
          return m_STAInvoker.Call<MeasurementState>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.MeasurementState;
          }
        }
      }
    }

    IPmRealTimeApplication IPmDS1006Platform.RealTimeApplication
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<IPmRealTimeApplication> p = (STAInvoker.STACallWrapper<IPmRealTimeApplication>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IPmRealTimeApplication>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_RealTimeApplication");
          return m_STAInvoker.Call<IPmRealTimeApplication>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.RealTimeApplication;
          }
        }
      }
    }

    /// <summary>
    /// Typed as object on the interface and returned without conversion or null handling.
    /// </summary>
    object IPmDS1006Platform.VariableDescriptions
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<object> p = (STAInvoker.STACallWrapper<object>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<object>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_VariableDescriptions");
          return m_STAInvoker.Call<object>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.VariableDescriptions;
          }
        }
      }
    }

    object IPmDS1006Platform.ActiveVariableDescription
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<object> p = (STAInvoker.STACallWrapper<object>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<object>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.get_ActiveVariableDescription");
          return m_STAInvoker.Call<object>(p);
        }
        else
        {
          using (new AutomationFlag(true))
          {
            return this.ActiveVariableDescription;
          }
        }
      }
    }

    /// <summary>
    /// Methods without a result use the non-generic void wrapper and the parameterless Call
    /// overload. The metadata name has no "get_" prefix because this is a method, not a property.
    /// </summary>
    void IPmDS1006Platform.StartOnlineCalibration()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid p = (STAInvoker.STACallWrapperVoid)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.StartOnlineCalibration");
        m_STAInvoker.Call(p);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          this.StartOnlineCalibration();
        }
      }
    }

    void IPmDS1006Platform.StopOnlineCalibration()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid p = (STAInvoker.STACallWrapperVoid)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.StopOnlineCalibration");
        m_STAInvoker.Call(p);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          this.StopOnlineCalibration();
        }
      }
    }

    /// <summary>
    /// The path is not checked or altered here. On the handed-over branch it is passed to the
    /// invoker as a separate argument, and the invoker supplies it to the one-parameter void
    /// delegate.
    /// </summary>
    void IPmDS1006Platform.LoadRealtimeApplication(string ApplicationFullPath)
    {
      if (m_STAInvoker.InvokeRequired)
      {
        // The delegate type's single string parameter must match this method's signature, or
        // CreateDelegate cannot bind it.
        STAInvoker.STACallWrapperVoid<string> p = (STAInvoker.STACallWrapperVoid<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<string>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.LoadRealtimeApplication");
        m_STAInvoker.Call<string>(p, ApplicationFullPath);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          this.LoadRealtimeApplication(ApplicationFullPath);
        }
      }
    }

    void IPmDS1006Platform.StopRTP()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid p = (STAInvoker.STACallWrapperVoid)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.StopRTP");
        m_STAInvoker.Call(p);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          this.StopRTP();
        }
      }
    }

    /// <summary>
    /// The result reflects the state when the call runs. A later StartMeasurement is a separate
    /// call and is not guarded by this check.
    /// </summary>
    bool IPmDS1006Platform.CanStartMeasurement()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapper<bool> p = (STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.CanStartMeasurement");
        return m_STAInvoker.Call<bool>(p);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          return this.CanStartMeasurement();
        }
      }
    }

    bool IPmDS1006Platform.CanStopMeasurement()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapper<bool> p = (STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.CanStopMeasurement");
        return m_STAInvoker.Call<bool>(p);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          return this.CanStopMeasurement();
        }
      }
    }

    void IPmDS1006Platform.StartMeasurement()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid p = (STAInvoker.STACallWrapperVoid)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.StartMeasurement");
        m_STAInvoker.Call(p);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          this.StartMeasurement();
        }
      }
    }

    void IPmDS1006Platform.StopMeasurement()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid p = (STAInvoker.STACallWrapperVoid)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.StopMeasurement");
        m_STAInvoker.Call(p);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          this.StopMeasurement();
        }
      }
    }

    /// <summary>
    /// Connect and Disconnect follow the same handover pattern. Any state change they cause comes
    /// from the public members they forward to.
    /// </summary>
    void IPmDS1006Platform.Connect()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid p = (STAInvoker.STACallWrapperVoid)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.Connect");
        m_STAInvoker.Call(p);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          this.Connect();
        }
      }
    }

    void IPmDS1006Platform.Disconnect()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid p = (STAInvoker.STACallWrapperVoid)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.Disconnect");
        m_STAInvoker.Call(p);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          this.Disconnect();
        }
      }
    }

    /// <summary>
    /// On the direct path this reaches the public override below. That override clears through the
    /// base and then through the assigned facade.
    /// </summary>
    void IPmDS1006Platform.ClearCompleteFlash()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid p = (STAInvoker.STACallWrapperVoid)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.ClearCompleteFlash");
        m_STAInvoker.Call(p);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          this.ClearCompleteFlash();
        }
      }
    }

    /// <summary>
    /// The name here spells "RealTime" with a capital T, unlike LoadRealtimeApplication above. The
    /// delegate name string must keep each method's exact casing, because binding by name is
    /// case-sensitive by default.
    /// </summary>
    void IPmDS1006Platform.LoadRealTimeApplicationToFlash(string ApplicationFullPath)
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid<string> p = (STAInvoker.STACallWrapperVoid<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<string>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.LoadRealTimeApplicationToFlash");
        m_STAInvoker.Call<string>(p, ApplicationFullPath);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          this.LoadRealTimeApplicationToFlash(ApplicationFullPath);
        }
      }
    }

    /// <summary>
    /// Returns the public member's answer about whether online calibration can start. On the
    /// handed-over branch the bool comes back through the invoker unchanged.
    /// </summary>
    bool IPmDS1006Platform.CanStartOnlineCalibration()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapper<bool> p = (STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.CanStartOnlineCalibration");
        return m_STAInvoker.Call<bool>(p);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          return this.CanStartOnlineCalibration();
        }
      }
    }

    bool IPmDS1006Platform.CanStopOnlineCalibration()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapper<bool> p = (STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool>), this, "torneTec.PlatformManagement.Automation.IPmDS1006Platform.CanStopOnlineCalibration");
        return m_STAInvoker.Call<bool>(p);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          return this.CanStopOnlineCalibration();
        }
      }
    }

    /// <summary>
    /// The assigned facade is reached through its explicit IPmDS1006Platform member, so it passes
    /// through that facade's own invoker-and-flag handling. The cast result is used without a null
    /// check, so the owner's assigned facade must implement IPmDS1006Platform.
    /// </summary>
    public override void ClearCompleteFlash()
    {
      // The base clear runs first. If it throws, the assigned facade is never asked to clear.
      base.ClearCompleteFlash();
      (OwnerExtension.AssignedAutomationFacade as IPmDS1006Platform).ClearCompleteFlash();
    }

    public override InterfaceConnectionType ConnectionType
    {
      get
      {
        // The COMException is built on every read, even when the platform is accessible and
        // nothing is thrown. ThrowIfNotAccessible receives it as the exception to raise when
        // access is refused.
        ThrowIfNotAccessible(new System.Runtime.InteropServices.COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
        // The value comes entirely from the owner's assigned facade. This facade keeps no
        // connection type of its own.
        return (OwnerExtension.AssignedAutomationFacade as IPmDS1006Platform).ConnectionType;
      }
    }

    public override IPmIOPlatforms IOPlatforms
    {
      get
      {
        // Uses the same disconnected-read message as ConnectionType; the exception is built before
        // the check on every read.
        ThrowIfNotAccessible(new System.Runtime.InteropServices.COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
        return (OwnerExtension.AssignedAutomationFacade as IPmDS1006Platform).IOPlatforms;
      }
    }

    /// <summary>
    /// The Disposed guard means a second Dispose call does not dispose the two child objects again.
    /// General settings are left untouched because the owner supplied them.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (!this.Disposed)
      {
        boardDetails.Dispose();
        memoryInfo.Dispose();
      }
      // Runs whether or not this facade was already disposed, so the base class handles its own
      // repeated-call behaviour.
      base.Dispose(disposing);
    }

  }
}
