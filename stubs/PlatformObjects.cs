// Stand-in for the host's framework: the platform base classes, the adapters' base class and the assignment and
// general settings base classes. The host is not available here; this is a small working replacement.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using torneTec.Common.Automation;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.ComBase;
using torneTec.Common.MessageHandler;
using torneTec.Common.Serialization;
using torneTec.ControlDesk.VariablesManagementInterfaces;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformAdapterObjects.PlatformObjects;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.PlatformObjects.Common.Resources;

namespace torneTec.PlatformManagement.PlatformObjects
{
    public abstract class BasePlatform : IPlatformObject
    {
        public string PoExperimentName { get; set; }
        public string PoDisplayName { get; set; }
        public virtual PfmPlatformType ProvidedPlatformType => default;
        public virtual object PoInternalInterfaces => null;
        public FeatureManager FeatureManager { get; } = new FeatureManager();
        public virtual bool HasPlatformInformation(PlatformInformation information) => false;
        public virtual object GetPlatformInformation(PlatformInformation information) => null;
    }

    public abstract class BasePlatformNG : BasePlatform
    {
        public VerificationHelper VerificationHelper { get; } = new VerificationHelper();
        public object DownloadManager { get; protected set; }
        public object AutomationFacade { get; protected set; }
        public abstract DownloadResult LoadRealTimeApplication(string path, ExtensionNGBaseDownloadSteerer steerer, out IRealTimeApplication application);
    }

    public class VerificationHelper
    {
        public bool VerificationEnabled { get; set; } = true;
        public bool VerificationDynamicPropertiesEnabled { get; set; }
    }

    /// <summary>Features the host registered by name, such as the product settings provider.</summary>
    public class FeatureManager
    {
        public static Dictionary<string, object> Features { get; } = new Dictionary<string, object>();
        public object GetFeature(string name) => Features.TryGetValue(name, out object feature) ? feature : null;
    }

    /// <summary>Product settings the host part set; others answer the given default.</summary>
    public class ProductSettingsProvider : IProductSettingsProviderInternal
    {
        public Dictionary<string, object> Settings { get; } = new Dictionary<string, object>();
        public object ReadSetting(string section, string name, object defaultValue, Type type) => Settings.TryGetValue(name, out object value) ? Convert.ChangeType(value, type) : defaultValue;
    }
}

namespace torneTec.PlatformAdapterObjects
{
    public delegate bool IsDisconnectedDelegate();

    public delegate bool IsAutomatedDelegate();

    public class ExtensionNGBaseDownloadSteerer
    {
        public ExtensionNGBaseDownloadSteerer(ExtensionNGBase owner) { Owner = owner; }
        public ExtensionNGBase Owner { get; }
    }

    public class MessageWrapper
    {
        public List<BaseMessage> Submitted { get; } = new List<BaseMessage>();
        public void Submit(BaseMessage message) => Submitted.Add(message);
        public void SubmitAndForget(BaseMessage message) => Submitted.Add(message);
    }

    public abstract class PlatformBaseSubstitute
    {
        public _Device ComDevice { get; set; }
        public abstract PfmPlatformType ProvidedPlatformType { get; }
        public object FeatureManagerInternal { get; set; }
        public string DeviceName { get; set; }
        public string PoDisplayName { get; set; }
        public virtual void CreateComDevice() { }
        protected void AddProperty(string name, object value) => ComDevice.AddProperty(name, value);
    }

    /// <summary>
    /// The adapters' base class: creates the assignment facade and the substitute on first use, connects the platform
    /// the host plugged in, and keeps measurement and calibration states.
    /// </summary>
    public abstract class ExtensionNGBase : BasePlatform, IPlatformAssignment2
    {
        private object assignment;
        private PlatformBaseSubstitute substitute;

        /// <summary>Services the host registered, by type.</summary>
        public static Dictionary<Type, object> Services { get; } = new Dictionary<Type, object>();

        internal event EventHandler AssignedPlatformChanged;

        public Type SubstituteType { get; set; }
        public Type AssignmentFacadeType { get; set; }
        public GeneralSettings GeneralSettingsInternal { get; set; }
        public GeneralSettings GeneralSettings => GeneralSettingsInternal;
        public object ReconnectConcept { get; set; }
        public ExtensionNGExperimentFacade ExperimentFacadeInternal { get; set; }
        public MessageWrapper MessageWrapper { get; } = new MessageWrapper();
        public object ProgressHelper { get; set; }
        public bool IsPlatformDirty { get; set; }

        /// <summary>The platform the host found for this adapter; Connect assigns it.</summary>
        public BasePlatformNG PluggedPlatform { get; set; }
        public BasePlatformNG AssignedPlatformInternal { get; private set; }
        public IPlatformObject AssignedPlatform => AssignedPlatformInternal;
        public object AssignedAutomationFacade => AssignedPlatformInternal?.AutomationFacade;
        public virtual IPlatformFacade AssignedPlatforms => null;

        public object Assignment => assignment ??= Activator.CreateInstance(AssignmentFacadeType,
            new IsDisconnectedDelegate(() => AssignedPlatformInternal == null), new IsAutomatedDelegate(() => AutomationFlag.IsAutomated), this);
        public IAssignmentInfoFacade AssignmentFacade => (IAssignmentInfoFacade)Assignment;
        public AssignmentInfo AssignmentInfo => AssignmentFacade.AssignmentInfo;

        public PlatformBaseSubstitute SubstituteSingle
        {
            get
            {
                if (substitute == null && SubstituteType != null)
                {
                    // COM activation (CreateComDevice) does not exist under Mono: the substitute gets the stand-in device.
                    substitute = (PlatformBaseSubstitute)Activator.CreateInstance(SubstituteType, true);
                    substitute.ComDevice = new StandInDevice();
                }
                return substitute;
            }
        }

        public override object PoInternalInterfaces => SubstituteSingle?.ComDevice;

        public string Name => PoExperimentName;
        public string DisplayName => PoDisplayName ?? PoExperimentName;
        public string UniqueName => PoExperimentName;

        private ExperimentPlatform ExperimentPlatform => GetFromServiceProvider<IVariablesManagement>()?.ActiveExperiment.Platforms[PoExperimentName];
        public object VariableDescriptions => ExperimentPlatform?.VariableDescriptions;
        public object ActiveVariableDescription => ExperimentPlatform?.ActiveVariableDescription;

        public T GetFromServiceProvider<T>() => Services.TryGetValue(typeof(T), out object service) ? (T)service : default;

        public virtual bool MatchesSdfPlatformType(string sdfPlatformType, int numberOfSubVariableDescriptions) => false;
        public virtual bool HasInformation(ExtensionInformation information) => information == ExtensionInformation.Status;
        public virtual object GetInformation(ExtensionInformation information) => null;

        public void CheckIsPlatformDirty(string propertyName, object oldValue, object newValue)
        {
            if (!Equals(oldValue is Enum ? Convert.ToInt64(oldValue) : oldValue, newValue is Enum ? Convert.ToInt64(newValue) : newValue))
            {
                IsPlatformDirty = true;
            }
        }

        #region Connection
        public ConnectionState ConnectionState => AssignedPlatformInternal == null ? ConnectionState.Disconnected : ConnectionState.Connected;

        public void Connect()
        {
            SetAssignedPlatform(PluggedPlatform);
            if (AssignedPlatformInternal != null)
            {
                ManageCOMDeviceConnection(true);
            }
        }

        public void Disconnect()
        {
            SetAssignedPlatform(null);
            ManageCOMDeviceConnection(false);
        }

        public virtual void SetAssignedPlatform(IPlatformObject platform)
        {
            AssignedPlatformInternal = platform as BasePlatformNG;
            if (AssignedPlatformInternal == null)
            {
                MeasurementState = MeasurementState.Stopped;
                CalibrationState = PlatformCalibrationState.Offline;
            }
            AssignedPlatformChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void ManageCOMDeviceConnection(bool throwOnConnectFailure) { }

        protected void HandleStack(int stackId)
        {
            if (stackId != 0)
            {
                throw new COMException(StandInDevice.StackText(stackId), stackId);
            }
        }

        protected void HandleStackNoThrow(int stackId)
        {
            if (stackId != 0)
            {
                BaseMessage message = new BaseMessage(Severity.Error);
                message.AddParameter(StandInDevice.StackText(stackId));
                MessageWrapper.Submit(message);
            }
        }
        #endregion

        #region Application, measurement and calibration
        /// <summary>The host loads the experiment's application.</summary>
        public void LoadApplication() => HandleApplication(GetApplicationFileModern());
        public virtual void HandleApplication(string applicationpath) { }
        protected virtual string GetApplicationFileModern() => null;

        protected bool IsMeasuringAllowed { get; set; }
        protected bool IsStartOnlineCalibrationAllowed { get; set; }
        public MeasurementState MeasurementState { get; private set; }
        public PlatformCalibrationState CalibrationState { get; private set; }
        public PlatformProposedCalibrationState ProposedCalibrationState { get; set; }
        public Capabilities Capabilities => (IsMeasuringAllowed ? Capabilities.Measurement : 0) | (IsStartOnlineCalibrationAllowed ? Capabilities.OnlineCalibration : 0);

        public bool CanStartMeasurement() => AssignedPlatformInternal != null && IsMeasuringAllowed && MeasurementState == MeasurementState.Stopped;
        public bool CanStopMeasurement() => MeasurementState == MeasurementState.Running;
        public bool CanStartOnlineCalibration() => AssignedPlatformInternal != null && IsStartOnlineCalibrationAllowed && CalibrationState == PlatformCalibrationState.Offline;
        public bool CanStopOnlineCalibration() => CalibrationState == PlatformCalibrationState.Online;

        public void StartMeasurement()
        {
            if (CanStartMeasurement()) MeasurementState = MeasurementState.Running;
        }

        public void StopMeasurement() => MeasurementState = MeasurementState.Stopped;

        public void StartOnlineCalibration()
        {
            if (CanStartOnlineCalibration()) CalibrationState = PlatformCalibrationState.Online;
        }

        public void StopOnlineCalibration() => CalibrationState = PlatformCalibrationState.Offline;
        #endregion

        #region Experiment
        /// <summary>Keeps the assignment info and the general settings as name/value pairs.</summary>
        public virtual bool Serialize(object stream)
        {
            IDSSerializeExt writer = (IDSSerializeExt)stream;
            writer.WriteData("Mode", AssignmentInfo.Mode);
            writer.WriteData("ConnectionType", AssignmentInfo.ConnectionType);
            writer.WriteData("PortAddress", AssignmentInfo.PortAddress);
            writer.WriteData("SerialNumber", AssignmentInfo.SerialNumber);
            writer.WriteData("BoardName", AssignmentInfo.BoardName);
            writer.WriteData("NetClient", AssignmentInfo.NetClient);
            return GeneralSettingsInternal.Serialize(stream);
        }

        public virtual bool Deserialize(object stream)
        {
            IDSSerializeExt reader = (IDSSerializeExt)stream;
            string Read(string name)
            {
                reader.ReadData(ref name, out object value);
                return value as string;
            }
            AssignmentInfo.Mode = (PfmAssignmentMode)Enum.Parse(typeof(PfmAssignmentMode), Read("Mode"));
            AssignmentInfo.ConnectionType = (PfmInterfaceConnectionType)Enum.Parse(typeof(PfmInterfaceConnectionType), Read("ConnectionType"));
            AssignmentInfo.PortAddress = int.Parse(Read("PortAddress"));
            AssignmentInfo.SerialNumber = Read("SerialNumber");
            AssignmentInfo.BoardName = Read("BoardName");
            AssignmentInfo.NetClient = Read("NetClient");
            return GeneralSettingsInternal.Deserialize(stream);
        }
        #endregion
    }

    public abstract class GeneralSettings
    {
        private readonly ExtensionNGBase parent;

        protected GeneralSettings(IsDisconnectedDelegate disconnected, IsAutomatedDelegate automated, ExtensionNGBase parent)
        {
            IsDisconnected = disconnected;
            IsAutomated = automated;
            this.parent = parent;
        }

        public IsDisconnectedDelegate IsDisconnected { get; }
        public IsAutomatedDelegate IsAutomated { get; }
        public virtual bool GeneralSettingsModeEditable => true;

        // EnablePlatform and DynamicProperties live in the COM device's property bag.
        private IDeviceProperties Device => (IDeviceProperties)parent.PoInternalInterfaces;

        private object DeviceProperty(string name)
        {
            Device.GetProperty(name, out object value);
            return value;
        }

        public bool EnablePlatform
        {
            get => (bool)DeviceProperty("EnablePlatform");
            set => Device.SetProperty("EnablePlatform", value);
        }

        public virtual bool DynamicProperties
        {
            get => (bool)DeviceProperty("EnableDynamicProperties");
            set => Device.SetProperty("EnableDynamicProperties", value);
        }

        public bool EnableResynchronizePlatform { get; set; }
        public virtual bool DisplayStatusInformation { get; set; }
        public OnlineCalibrationBehavior StartOnlineCalibrationBehavior { get; set; }
        public virtual OnlineCalibrationBehavior ResumeOnlineCalibrationBehavior { get; set; }
        public virtual MeasurementServiceType MeasurementService { get; set; }
        public AutomaticReconnectBehavior AutomaticReconnectBehavior { get; set; }

        public bool SupportsStartOnlineCalibrationBehavior(OnlineCalibrationBehavior behavior) => IsValidEnumValue("StartOnlineCalibrationBehavior", typeof(OnlineCalibrationBehavior), behavior);
        public bool SupportsResumeOnlineCalibrationBehavior(OnlineCalibrationBehavior behavior) => IsValidEnumValue("ResumeOnlineCalibrationBehavior", typeof(OnlineCalibrationBehavior), behavior);
        public virtual bool IsValidEnumValue(string propertyName, Type enumType, object enumValue) => Enum.IsDefined(enumType, enumValue);

        public bool Serialize(object stream) => SerializeMemberGeneralSettings(stream);
        public bool Deserialize(object stream) => DeserializeMemberGeneralSettings(stream);
        protected virtual bool SerializeMemberGeneralSettings(object stream) => true;
        protected virtual bool DeserializeMemberGeneralSettings(object stream) => true;
    }

    public abstract class AssignmentFacade<T> : IAssignmentInfoFacade, INotifyPropertyChanged where T : AssignmentInfo, new()
    {
        protected AssignmentFacade(IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated, ExtensionNGBase parent)
        {
            IsDisconnected = isDisconnected;
            IsAutomated = isAutomated;
            parent.AssignedPlatformChanged += (sender, e) => CalculateEditables();
        }

        public T AssignmentInfoInternal { get; set; } = new T();
        public AssignmentInfo AssignmentInfo => AssignmentInfoInternal;
        protected IsDisconnectedDelegate IsDisconnected { get; }
        protected IsAutomatedDelegate IsAutomated { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public bool ConnectionTypeEditable { get; set; }
        public bool BoardNameEditable { get; set; }
        public bool NetClientEditable { get; set; }

        protected virtual void CalculateEditables()
        {
            ConnectionTypeEditable = false;
            BoardNameEditable = false;
            NetClientEditable = false;
        }

        public virtual void AssignFromRegisterInfo(PfmAssignmentMode mode, IPlatformRegisterInfo registerInfo) { }

        public virtual string BoardName
        {
            get => AssignmentInfoInternal.BoardName;
            set => AssignmentInfoInternal.BoardName = value;
        }

        public virtual string NetClient
        {
            get => AssignmentInfoInternal.NetClient;
            set => AssignmentInfoInternal.NetClient = value;
        }

        public AssignmentMode Mode
        {
            get => (AssignmentMode)AssignmentInfoInternal.Mode;
            set
            {
                if (!IsDisconnected())
                {
                    throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED);
                }
                AssignmentInfoInternal.Mode = (PfmAssignmentMode)value;
                CalculateEditables();
                OnPropertyChanged();
            }
        }

        public bool SupportsAssignmentMode(AssignmentMode mode) => Enum.IsDefined(typeof(AssignmentMode), mode);

        public virtual bool IsValidEnumValue(string propertyName, Type enumType, object enumValue) => !(enumValue is AssignmentMode mode) || SupportsAssignmentMode(mode);
    }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement.Assignment
{
    public class AssignmentInfo
    {
        public PfmPlatformType PlatformType { get; set; }
        public PfmInterfaceConnectionType ConnectionType { get; set; }
        public PfmAssignmentMode Mode { get; set; }
        public int PortAddress { get; set; }
        public string SerialNumber { get; set; }
        public string BoardName { get; set; }
        public string NetClient { get; set; }

        /// <summary>Clears the board identity.</summary>
        public void Clear()
        {
            SerialNumber = string.Empty;
            BoardName = string.Empty;
            NetClient = string.Empty;
        }
    }
}

namespace torneTec.PlatformAdapterObjects.PlatformObjects
{
    /// <summary>The experiment facade: device properties the host initialises and shows.</summary>
    public abstract class ExtensionNGExperimentFacade
    {
        protected ExtensionNGExperimentFacade(ExtensionNGBase owner) { Parent = owner; }

        public ExtensionNGBase Parent { get; }
        public Dictionary<string, object> Properties { get; } = new Dictionary<string, object>();
        public Dictionary<string, (int SelectedIndex, Strings Choices)> Visualisations { get; } = new Dictionary<string, (int, Strings)>();

        public void Initialize() => InitializeProperties();
        protected virtual void InitializeProperties() => AddProperty("AutomaticReconnectConcept", default(DeviceAutomaticReconnectConcept));
        protected void AddProperty(string name, object value) => Properties.Add(name, value);
        protected void SetProperty(string name, object value) => Properties[name] = value;
        protected void SetPropertyVisualisation(string name, int selectedIndex, Strings choices) => Visualisations[name] = (selectedIndex, choices);
    }
}

namespace torneTec.PlatformAdapterObjects.ReconnectConcepts
{
    public class ReactivateCalibrationMeasurementConcept
    {
        public ReactivateCalibrationMeasurementConcept(ExtensionNGBase owner) { Owner = owner; }
        public ExtensionNGBase Owner { get; }
    }
}

namespace torneTec.PlatformAdapterObjects.ProgressHelper
{
    public enum ProgressedSubActivities { LoadApplication }

    public sealed class ScopedProgressHelper : IDisposable
    {
        public ScopedProgressHelper(ProgressedSubActivities activity, object progressHelper, object platform) { }
        public void Dispose() { }
    }
}
