/*
 * Exposes a DS1401 board to COM automation clients through IPmMABXPlatform, which is also the
 * class's default COM interface. Each explicit interface member first asks m_STAInvoker whether
 * the call must be marshalled. If so, it wraps a call to itself in a delegate and hands it to
 * m_STAInvoker.Call; otherwise it opens an AutomationFlag(true) scope and forwards to the class or
 * base member of the same name. Those public members either return the sub-objects set up in the
 * constructor or forward to the owner extension's assigned automation facade, cast to
 * IPmRegisteredMABXPlatform. The clear operations run the base implementation first and then the
 * same operation on that assigned facade.
 */
using System.Runtime.InteropServices;
using System;
using torneTec.PlatformManagement.Automation;
using torneTec.Common.Automation;

using torneTec.PlatformObjects.Common.Resources;
using torneTec.PhsExperimentAdapter.GeneralSettings;
using torneTec.PhsExperimentAdapter.BoardDetails;
using torneTec.PhsExperimentAdapter.MemoryInfo;

namespace torneTec.PhsExperimentAdapter.Automation
{

  [ComVisible(true)]
  [ComDefaultInterface(typeof(IPmMABXPlatform))]
  public class DS1401AutomationFacade : PhsAutomationFacade, IPmMABXPlatform
  {
    /// <summary>
    /// One invoker per facade instance, shared by every explicit interface member below. Each
    /// member tests its InvokeRequired before touching any other state, and any member added to the
    /// interface region needs the same check-then-forward shape to be marshalled the same way.
    /// </summary>
    private STAInvoker m_STAInvoker = new STAInvoker();
    /// <summary>
    /// Constructor
    /// </summary>
    public DS1401AutomationFacade(torneTec.PlatformAdapterObjects.ExtensionNGBase owner, 
    torneTec.PlatformAdapterObjects.IsDisconnectedDelegate isDisconnected, 
    torneTec.PlatformAdapterObjects.IsAutomatedDelegate isAutomated)
      : base(owner, isDisconnected, isAutomated)
    {
      // The board-details and memory-info objects get the same owner and delegates that were
      // passed to the base constructor, so they work from the same disconnected and automated
      // checks as this facade. They are created once per facade and returned as they are by
      // BoardDetails and MemoryInfo.
      boardDetails = new DS1401BoardDetails(owner, isDisconnected, isAutomated);
      // Unlike the other two objects, general settings are not created here but taken from the
      // owner. The as-cast leaves the field null when the owner's GeneralSettings is not a
      // DS1401GeneralSettings, and the GeneralSettings property then returns null.
      this.generalSettings = owner.GeneralSettings as DS1401GeneralSettings;
      memoryInfo = new DS1401MemoryInfo(owner, isDisconnected, isAutomated);
    }
    /// <summary>
    /// These three fields are assigned only in the constructor and only read afterwards; they back
    /// the public GeneralSettings, BoardDetails and MemoryInfo properties.
    /// </summary>
    private torneTec.PhsExperimentAdapter.GeneralSettings.DS1401GeneralSettings generalSettings;
    private torneTec.PhsExperimentAdapter.BoardDetails.DS1401BoardDetails boardDetails;
    private torneTec.PhsExperimentAdapter.MemoryInfo.DS1401MemoryInfo memoryInfo;
    #region IPmMABXPlatform Members

    /// <summary>
    /// Shows the pattern every explicit getter uses. When InvokeRequired is true, the lambda reads
    /// this same interface property again, and m_STAInvoker.Call runs it and returns its value. If
    /// InvokeRequired were still true where the delegate runs, the getter would wrap itself once
    /// more.
    /// </summary>
    string IPmMABXPlatform.NetClient
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<string> d = new STAInvoker.STACallWrapper<string>(() => (this
              as IPmMABXPlatform).NetClient);
          return m_STAInvoker.Call<string>(d);
        }

        // The flag is created with true and disposed by the using block when the getter returns or
        // throws, so its scope covers exactly the forwarded read.
        using (new AutomationFlag(true))
        {
          // Inside an explicit interface implementation, this.NetClient binds to the class's or
          // base class's public member rather than to IPmMABXPlatform.NetClient, so the read does
          // not loop back into this getter.
          return this.NetClient;
        }
      }
    }

    /// <summary>
    /// Forwards to the public ConnectionType override below, which checks accessibility and reads
    /// the value from the assigned registered platform. Its COMException leaves through the using
    /// block after the flag has been disposed.
    /// </summary>
    InterfaceConnectionType IPmMABXPlatform.ConnectionType
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.InterfaceConnectionType> d = new STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.InterfaceConnectionType>(() => (this
              as IPmMABXPlatform).ConnectionType);
          return m_STAInvoker.Call<torneTec.PlatformManagement.Automation.InterfaceConnectionType>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.ConnectionType;
        }
      }
    }

    /// <summary>
    /// Returns the settings taken from the owner in the constructor, which is null if the owner's
    /// settings were not a DS1401GeneralSettings.
    /// </summary>
    IPmMABXGeneralSettings IPmMABXPlatform.GeneralSettings
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<IPmMABXGeneralSettings> d = new STAInvoker.STACallWrapper<IPmMABXGeneralSettings>(() => (this
              as IPmMABXPlatform).GeneralSettings);
          return m_STAInvoker.Call<IPmMABXGeneralSettings>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.GeneralSettings;
        }
      }
    }

    /// <summary>
    /// Returns the memory-info object built in the constructor; the getter it forwards to does no
    /// accessibility check of its own.
    /// </summary>
    IPmMABXMemoryInfo IPmMABXPlatform.MemoryInfo
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<IPmMABXMemoryInfo> d = new STAInvoker.STACallWrapper<IPmMABXMemoryInfo>(() => (this
              as IPmMABXPlatform).MemoryInfo);
          return m_STAInvoker.Call<IPmMABXMemoryInfo>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.MemoryInfo;
        }
      }
    }

    IPmMABXBoardDetails IPmMABXPlatform.BoardDetails
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<IPmMABXBoardDetails> d = new STAInvoker.STACallWrapper<IPmMABXBoardDetails>(() => (this
              as IPmMABXPlatform).BoardDetails);
          return m_STAInvoker.Call<IPmMABXBoardDetails>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.BoardDetails;
        }
      }
    }

    /// <summary>
    /// Resolves to the public Assignment below, so a client receives null whenever the owner's
    /// AssignmentFacade does not implement IPmMABXAssignment.
    /// </summary>
    IPmMABXAssignment IPmMABXPlatform.Assignment
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<IPmMABXAssignment> d = new STAInvoker.STACallWrapper<IPmMABXAssignment>(() => (this
              as IPmMABXPlatform).Assignment);
          return m_STAInvoker.Call<IPmMABXAssignment>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.Assignment;
        }
      }
    }

    object IPmMABXPlatform.AssignedPlatform
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<object> d = new STAInvoker.STACallWrapper<object>(() => (this
              as IPmMABXPlatform).AssignedPlatform);
          return m_STAInvoker.Call<object>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.AssignedPlatform;
        }
      }
    }

    string IPmMABXPlatform.Name
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<string> d = new STAInvoker.STACallWrapper<string>(() => (this
              as IPmMABXPlatform).Name);
          return m_STAInvoker.Call<string>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.Name;
        }
      }
    }

    string IPmMABXPlatform.DisplayName
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<string> d = new STAInvoker.STACallWrapper<string>(() => (this
              as IPmMABXPlatform).DisplayName);
          return m_STAInvoker.Call<string>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.DisplayName;
        }
      }
    }

    string IPmMABXPlatform.UniqueName
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<string> d = new STAInvoker.STACallWrapper<string>(() => (this
              as IPmMABXPlatform).UniqueName);
          return m_STAInvoker.Call<string>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.UniqueName;
        }
      }
    }

    bool IPmMABXPlatform.IsAssignable
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<bool> d = new STAInvoker.STACallWrapper<bool>(() => (this
              as IPmMABXPlatform).IsAssignable);
          return m_STAInvoker.Call<bool>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.IsAssignable;
        }
      }
    }

    ConnectionState IPmMABXPlatform.ConnectionState
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.ConnectionState> d = new STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.ConnectionState>(() => (this
              as IPmMABXPlatform).ConnectionState);
          return m_STAInvoker.Call<torneTec.PlatformManagement.Automation.ConnectionState>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.ConnectionState;
        }
      }
    }

    Capabilities IPmMABXPlatform.Capabilities
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.Capabilities> d = new STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.Capabilities>(() => (this
              as IPmMABXPlatform).Capabilities);
          return m_STAInvoker.Call<torneTec.PlatformManagement.Automation.Capabilities>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.Capabilities;
        }
      }
    }

    PlatformType IPmMABXPlatform.Type
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.PlatformType> d = new STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.PlatformType>(() => (this
              as IPmMABXPlatform).Type);
          return m_STAInvoker.Call<torneTec.PlatformManagement.Automation.PlatformType>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.Type;
        }
      }
    }

    object IPmMABXPlatform.VariableDescriptions
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<object> d = new STAInvoker.STACallWrapper<object>(() => (this
              as IPmMABXPlatform).VariableDescriptions);
          return m_STAInvoker.Call<object>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.VariableDescriptions;
        }
      }
    }

    object IPmMABXPlatform.ActiveVariableDescription
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<object> d = new STAInvoker.STACallWrapper<object>(() => (this
              as IPmMABXPlatform).ActiveVariableDescription);
          return m_STAInvoker.Call<object>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.ActiveVariableDescription;
        }
      }
    }

    PlatformCalibrationState IPmMABXPlatform.CalibrationState
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<PlatformCalibrationState> d = new STAInvoker.STACallWrapper<PlatformCalibrationState>(() => (this
              as IPmMABXPlatform).CalibrationState);
          return m_STAInvoker.Call<PlatformCalibrationState>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.CalibrationState;
        }
      }
    }

    PlatformProposedCalibrationState IPmMABXPlatform.ProposedCalibrationState
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<PlatformProposedCalibrationState> d = new STAInvoker.STACallWrapper<PlatformProposedCalibrationState>(() => (this
              as IPmMABXPlatform).ProposedCalibrationState);
          return m_STAInvoker.Call<PlatformProposedCalibrationState>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.ProposedCalibrationState;
        }
      }
    }

    MeasurementState IPmMABXPlatform.MeasurementState
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<MeasurementState> d = new STAInvoker.STACallWrapper<MeasurementState>(() => (this
              as IPmMABXPlatform).MeasurementState);
          return m_STAInvoker.Call<MeasurementState>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.MeasurementState;
        }
      }
    }

    torneTec.PlatformManagement.Automation.IPmRealTimeApplication IPmMABXPlatform.RealTimeApplication
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.IPmRealTimeApplication> d = new STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.IPmRealTimeApplication>(() => (this
              as IPmMABXPlatform).RealTimeApplication);
          return m_STAInvoker.Call<torneTec.PlatformManagement.Automation.IPmRealTimeApplication>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.RealTimeApplication;
        }
      }
    }

    IPmIOPlatforms IPmMABXPlatform.IOPlatforms
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<IPmIOPlatforms> d = new STAInvoker.STACallWrapper<IPmIOPlatforms>(() => (this
              as IPmMABXPlatform).IOPlatforms);
          return m_STAInvoker.Call<IPmIOPlatforms>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.IOPlatforms;
        }
      }
    }

    /// <summary>
    /// Forwards to the public PlugState below, which throws a COMException through
    /// ThrowIfNotAccessible before it reads from the assigned platform.
    /// </summary>
    PlugState IPmMABXPlatform.PlugState
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.PlugState> d = new STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.PlugState>(() => (this
              as IPmMABXPlatform).PlugState);
          return m_STAInvoker.Call<torneTec.PlatformManagement.Automation.PlugState>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.PlugState;
        }
      }
    }

    IPmInventoryInformation IPmMABXPlatform.InventoryInformation
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<IPmInventoryInformation> d = new STAInvoker.STACallWrapper<IPmInventoryInformation>(() => (this
              as IPmMABXPlatform).InventoryInformation);
          return m_STAInvoker.Call<IPmInventoryInformation>(d);
        }

        using (new AutomationFlag(true))
        {
          return this.InventoryInformation;
        }
      }
    }

    /// <summary>
    /// Void members pass the interface member's own method group to STACallWrapperVoid. Because
    /// Call returns nothing here, the else branch is what keeps the direct call from also running
    /// on the calling thread after marshalling.
    /// </summary>
    void IPmMABXPlatform.Connect()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid d = new STAInvoker.STACallWrapperVoid((this
            as IPmMABXPlatform).Connect);
        m_STAInvoker.Call(d);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          // An unqualified Connect() resolves to the class or base member, not to this explicit
          // implementation, just as this.NetClient does above.
          Connect();
        }
      }
    }

    void IPmMABXPlatform.Disconnect()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid d = new STAInvoker.STACallWrapperVoid((this
            as IPmMABXPlatform).Disconnect);
        m_STAInvoker.Call(d);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          Disconnect();
        }
      }
    }

    /// <summary>
    /// The path is not captured in a closure. It is passed separately to Call together with the
    /// one-argument wrapper, which supplies it as the argument of the marshalled call.
    /// </summary>
    void IPmMABXPlatform.LoadRealtimeApplication(string ApplicationFullPath)
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid<string> d = new STAInvoker.STACallWrapperVoid<string>((this
            as IPmMABXPlatform).LoadRealtimeApplication);
        m_STAInvoker.Call<string>(d, ApplicationFullPath);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          LoadRealtimeApplication(ApplicationFullPath);
        }
      }
    }

    void IPmMABXPlatform.StopRTP()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid d = new STAInvoker.STACallWrapperVoid((this
            as IPmMABXPlatform).StopRTP);
        m_STAInvoker.Call(d);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          StopRTP();
        }
      }
    }

    /// <summary>
    /// Reaches the override in the IPmPlatform region, which clears through the base first and then
    /// through the assigned registered platform.
    /// </summary>
    void IPmMABXPlatform.ClearFlashApplicationMemory()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid d = new STAInvoker.STACallWrapperVoid((this
            as IPmMABXPlatform).ClearFlashApplicationMemory);
        m_STAInvoker.Call(d);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          ClearFlashApplicationMemory();
        }
      }
    }

    void IPmMABXPlatform.ClearFlightRecorderMemory()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid d = new STAInvoker.STACallWrapperVoid((this
            as IPmMABXPlatform).ClearFlightRecorderMemory);
        m_STAInvoker.Call(d);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          ClearFlightRecorderMemory();
        }
      }
    }

    void IPmMABXPlatform.ClearNonvolatileData()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid d = new STAInvoker.STACallWrapperVoid((this
            as IPmMABXPlatform).ClearNonvolatileData);
        m_STAInvoker.Call(d);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          ClearNonvolatileData();
        }
      }
    }

    void IPmMABXPlatform.UploadFlightRecorderData()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid d = new STAInvoker.STACallWrapperVoid((this
            as IPmMABXPlatform).UploadFlightRecorderData);
        m_STAInvoker.Call(d);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          UploadFlightRecorderData();
        }
      }
    }

    void IPmMABXPlatform.ClearCompleteFlash()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid d = new STAInvoker.STACallWrapperVoid((this
            as IPmMABXPlatform).ClearCompleteFlash);
        m_STAInvoker.Call(d);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          ClearCompleteFlash();
        }
      }
    }

    /// <summary>
    /// Same shape as LoadRealtimeApplication above, but it forwards to
    /// LoadRealTimeApplicationToFlash. The two names differ in the capitalisation of "Time", and
    /// each must match its interface and base member exactly.
    /// </summary>
    void IPmMABXPlatform.LoadRealTimeApplicationToFlash(string ApplicationFullPath)
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid<string> d = new STAInvoker.STACallWrapperVoid<string>((this
            as IPmMABXPlatform).LoadRealTimeApplicationToFlash);
        m_STAInvoker.Call<string>(d, ApplicationFullPath);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          LoadRealTimeApplicationToFlash(ApplicationFullPath);
        }
      }
    }

    /// <summary>
    /// Bool methods pass the method group to STACallWrapper&lt;bool&gt; instead of a lambda and
    /// return Call's result. The return ends the marshalled path, so these methods need no else
    /// branch.
    /// </summary>
    bool IPmMABXPlatform.CanStartOnlineCalibration()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapper<bool> d = new STAInvoker.STACallWrapper<bool>((this
            as IPmMABXPlatform).CanStartOnlineCalibration);
        return m_STAInvoker.Call<bool>(d);
      }

      using (new AutomationFlag(true))
      {
        return this.CanStartOnlineCalibration();
      }
    }

    bool IPmMABXPlatform.CanStopOnlineCalibration()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapper<bool> d = new STAInvoker.STACallWrapper<bool>((this
            as IPmMABXPlatform).CanStopOnlineCalibration);
        return m_STAInvoker.Call<bool>(d);
      }

      using (new AutomationFlag(true))
      {
        return this.CanStopOnlineCalibration();
      }
    }

    void IPmMABXPlatform.StartOnlineCalibration()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid d = new STAInvoker.STACallWrapperVoid((this
            as IPmMABXPlatform).StartOnlineCalibration);
        m_STAInvoker.Call(d);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          StartOnlineCalibration();
        }
      }
    }

    void IPmMABXPlatform.StopOnlineCalibration()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid d = new STAInvoker.STACallWrapperVoid((this
            as IPmMABXPlatform).StopOnlineCalibration);
        m_STAInvoker.Call(d);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          StopOnlineCalibration();
        }
      }
    }

    bool IPmMABXPlatform.CanStartMeasurement()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapper<bool> d = new STAInvoker.STACallWrapper<bool>((this
            as IPmMABXPlatform).CanStartMeasurement);
        return m_STAInvoker.Call<bool>(d);
      }

      using (new AutomationFlag(true))
      {
        return this.CanStartMeasurement();
      }
    }

    bool IPmMABXPlatform.CanStopMeasurement()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapper<bool> d = new STAInvoker.STACallWrapper<bool>((this
            as IPmMABXPlatform).CanStopMeasurement);
        return m_STAInvoker.Call<bool>(d);
      }

      using (new AutomationFlag(true))
      {
        return this.CanStopMeasurement();
      }
    }

    /// <summary>
    /// StartMeasurement and StopMeasurement resolve to base members; this class adds only the
    /// thread check and the AutomationFlag scope around them.
    /// </summary>
    void IPmMABXPlatform.StartMeasurement()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid d = new STAInvoker.STACallWrapperVoid((this
            as IPmMABXPlatform).StartMeasurement);
        m_STAInvoker.Call(d);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          StartMeasurement();
        }
      }
    }

    void IPmMABXPlatform.StopMeasurement()
    {
      if (m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid d = new STAInvoker.STACallWrapperVoid((this
            as IPmMABXPlatform).StopMeasurement);
        m_STAInvoker.Call(d);
      }
      else
      {
        using (new AutomationFlag(true))
        {
          StopMeasurement();
        }
      }
    }

    #endregion

    #region Base

    /// <summary>
    /// Overrides the base ConnectionType. It gives ThrowIfNotAccessible a COMException to throw,
    /// and then reads the value from the owner's assigned automation facade.
    /// </summary>
    public override InterfaceConnectionType ConnectionType
    {
      get
      {
        // The COMException is constructed on every read, even when access is allowed, because it
        // is evaluated as an argument before ThrowIfNotAccessible decides whether to throw it.
        ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
        // If AssignedAutomationFacade does not implement IPmRegisteredMABXPlatform, the as-cast
        // yields null. Reading ConnectionType from it then throws a NullReferenceException rather
        // than a COMException.
        return (this.OwnerExtension.AssignedAutomationFacade 
          as IPmRegisteredMABXPlatform).ConnectionType;
      }
    }

    /// <summary>
    /// Returns null for every identifier, so the base's identifier-based lookup gets no values from
    /// this class.
    /// </summary>
    protected override object GetProperty(string identifier)
    {
      return null;
    }
    #endregion

    #region IPmPlatform

    public IPmMABXAssignment Assignment
    {
      get
      {
        // The assignment is read from the owner on each access rather than cached, so it follows
        // any replacement of the owner's AssignmentFacade.
        return this.OwnerExtension.AssignmentFacade as IPmMABXAssignment;
      }
    }

    /// <summary>
    /// These three getters return the objects fixed in the constructor. Unlike PlugState and
    /// ConnectionType, the getters themselves call no ThrowIfNotAccessible.
    /// </summary>
    public IPmMABXBoardDetails BoardDetails
    {
      get
      {
        return boardDetails;
      }
    }

    public IPmMABXGeneralSettings GeneralSettings
    {
      get
      {
        return generalSettings;
      }
    }

    public IPmMABXMemoryInfo MemoryInfo
    {
      get
      {
        return memoryInfo;
      }
    }

    public PlugState PlugState
    {
      get
      {
        // Uses the method-not-available message rather than the property-not-readable message that
        // ConnectionType uses, although both guard a property read.
        ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_METHOD_NOT_AVAILABLE_DEVICE_DISCONNECTED));
        return (this.OwnerExtension.AssignedAutomationFacade as IPmRegisteredMABXPlatform).PlugState;
      }
    }

    /// <summary>
    /// The base clear runs first, and if it throws, the assigned registered platform is not asked
    /// to clear. The three clear overrides below keep the same order.
    /// </summary>
    public override void ClearCompleteFlash()
    {
      base.ClearCompleteFlash();
      (this.OwnerExtension.AssignedAutomationFacade as IPmRegisteredMABXPlatform).ClearCompleteFlash();
    }

    public override void
  ClearFlashApplicationMemory()
    {
      base.ClearFlashApplicationMemory();
      (this.OwnerExtension.AssignedAutomationFacade as IPmRegisteredMABXPlatform).ClearFlashApplicationMemory();
    }

    public override void
  ClearFlightRecorderMemory()
    {
      // Flight recorder memory is cleared through the base and then on the registered platform.
      // The as-cast there has the same null outcome as in ConnectionType.
      base.ClearFlightRecorderMemory();
      (this.OwnerExtension.AssignedAutomationFacade as IPmRegisteredMABXPlatform).ClearFlightRecorderMemory();
    }

    public override void
  ClearNonvolatileData()
    {
      // Last of the four clear overrides. The base call comes before the registered platform's
      // ClearNonvolatileData, so an exception from the base leaves the board's nonvolatile data
      // untouched.
      base.ClearNonvolatileData();
      (this.OwnerExtension.AssignedAutomationFacade as IPmRegisteredMABXPlatform).ClearNonvolatileData();
    }

    #endregion
  }
}
