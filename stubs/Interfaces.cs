// Stand-in for the host's framework: the interfaces through which the host and its automation clients reach the plug-in.
using System;
using System.Collections.Generic;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;

namespace torneTec.InterfaceDefinitions.PlatformManagement
{
    public interface IPlatformObject { string PoExperimentName { get; } }

    public interface IProductSettingsProviderInternal { object ReadSetting(string section, string name, object defaultValue, Type type); }

    public static class PlatformManagementConstants { public const string ProductSettingsProvider = "ProductSettingsProvider"; }

    public static class PlatformManagementSettings
    {
        public const string SectionGeneralSettings = "GeneralSettings";
        public const string SettingPlatformAutomationAPIVersion = "PlatformAutomationAPIVersion";
    }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement.Assignment
{
    public interface IPlatformAssignment2 { IPlatformObject AssignedPlatform { get; } }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement.Internal
{
    public interface IPlatformRegister { IPlatformRegisterInfo RegisterInfo { get; } }

    public interface IPlatformRegisterInfo
    {
        PfmInterfaceConnectionType ConnectionType { get; }
        string IPAddress { get; }
        string BoardName { get; }
        int PortAddress { get; }
        string SerialNumber { get; }
    }

    public interface IAssignmentInfoFacade { Assignment.AssignmentInfo AssignmentInfo { get; } }

    public delegate void ObjectChangedEventHandler(object sender, EventArgs e);

    public interface INotifyObjectChanged { event ObjectChangedEventHandler ObjectChanged; }

    public interface IFacadeFactory { object NewFacade(IHardwareNode node); }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces
{
    public interface IPlatformInformation { object GetPlatformInformation(PlatformInformation information); }

    public interface IPlatformFacadeBase { }

    public interface IPlatformFacade : IPlatformFacadeBase { }

    public interface IHardwareNode
    {
        string HardwareType { get; }
        object GetPropertyFacade(PropertyFacadeType type);
    }

    public interface IHardwareTree { IEnumerable<IHardwareNode> FindNodes(Func<IHardwareNode, bool> match); }

    public interface IRealTimeApplication { }

    public interface IRTApplicationSupportingPlatform { IRealTimeApplication LoadRTApplication(string path, LoadOption option); }

    public interface INonControllableRTApplicationSupportingPlatform { void StopRtp(); }
}

namespace torneTec.ControlDesk.Devices.Raster
{
    public interface IRasterServiceProvider { }
}

namespace torneTec.Common.PlatformServices
{
    public interface IPlatformNameProvider { string GetPlatformDisplayName(string experimentName); }
}

namespace torneTec.CmnDSMDMInterfacesLib
{
    public interface IDataAcquisition { }

    public interface IDSMeasurementFlightRecorderUpload { void Upload(string boardName, string netAddress); }
}

namespace torneTec.Common.Serialization
{
    public interface IDSSerializeExt
    {
        void WriteData(string name, object value);
        void ReadData(ref string name, out object value);
    }
}

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib
{
    public interface IDeviceProperties
    {
        void GetProperty(string name, out object value);
        void SetProperty(string name, object value);
        void AddProperty(string name, object value);
    }

    public interface IDeviceProperties2 : IDeviceProperties { }

    public interface _Device : IDeviceProperties2
    {
        void Create();
        object FeatureManager { get; set; }
        void PreInit();
        void Initialize();
        string DeviceName { get; set; }
        string DisplayName { get; set; }
        int DetectDevice(ref object detected, ref object message, ref object detail, ref object isDevelopId);
        int ConnectDevice();
        void DisconnectDevice();
    }
}

namespace torneTec.Common.ComBase
{
    public interface Strings : IEnumerable<string> { void Add(string value); }

    public class StringsClass : List<string>, Strings { }
}

namespace torneTec.ControlDesk.VariablesManagementInterfaces.Model
{
    public interface IVariableDescription
    {
        string ExperimentFolder { get; }
        string FileName { get; }
    }

    public class VariableDescription : IVariableDescription
    {
        public VariableDescription(string experimentFolder, string fileName) { ExperimentFolder = experimentFolder; FileName = fileName; }
        public string ExperimentFolder { get; }
        public string FileName { get; }
        public override string ToString() => System.IO.Path.Combine(ExperimentFolder, FileName);
    }
}

namespace torneTec.ControlDesk.VariablesManagementInterfaces
{
    using torneTec.ControlDesk.VariablesManagementInterfaces.Model;

    public interface IVariablesManagement { Experiment ActiveExperiment { get; } }

    public class Experiment { public Dictionary<string, ExperimentPlatform> Platforms { get; } = new Dictionary<string, ExperimentPlatform>(); }

    public class ExperimentPlatform
    {
        public List<IVariableDescription> VariableDescriptions { get; } = new List<IVariableDescription>();
        public IVariableDescription ActiveVariableDescription { get; set; }
    }

    public class VariablesManagement : IVariablesManagement { public Experiment ActiveExperiment { get; } = new Experiment(); }
}
