// Stand-in for the host's framework: the enums the plug-in names. The host is not available here.
namespace torneTec.InterfaceDefinitions.PlatformManagement
{
    public enum PfmPlatformType { PlatformAdapter = 9, PfmPT_PHScalexa = 9, PlatformType_DS1401 = 9, DeviceAdapter = 11, PltDS1104 = 11, PlatformType_DS1104 = 11, SCALEXIO = 12 }

    public enum PfmAssignmentMode { Simulation = 0, Automation = 1, SetByName = 1, Auto = 1, CockpitMode = 2, SetBySerialNumber = 2 }

    public enum PfmInterfaceConnectionType { Bus = 0, Local = 1, Network = 2, PfmICT_Pci = 3 }

    public enum PlatformInformation { SerialNumber, Name, BOARD = Name, Port, IP_Address, COM_ADDRESS = IP_Address, InterfaceConnectionType, IsOnline, AutomationRevision, DisplayStatusInformation, BOARD_STATE }
}

namespace torneTec.PlatformManagement.Automation
{
    public enum PlatformType { PlatformAdapter = 9, PfmPT_PHScalexa = 9, PlatformType_DS1401 = 9, DeviceAdapter = 11, PltDS1104 = 11, PlatformType_DS1104 = 11, SCALEXIO = 12 }

    public enum AssignmentMode { Simulation = 0, Automation = 1, SetByName = 1, Auto = 1, CockpitMode = 2, SetBySerialNumber = 2 }

    public enum InterfaceConnectionType { Bus = 0, Local = 1, Network = 2, PCI = 3, TCPIP = 4 }

    public enum ConnectionState { Disconnected, Connected }

    public enum MeasurementState { Stopped, Running }

    public enum PlatformCalibrationState { Offline, Online }

    public enum PlatformProposedCalibrationState { Offline, Online }

    [System.Flags]
    public enum Capabilities { None = 0, Measurement = 1, OnlineCalibration = 2 }

    public enum PlugState { Unplugged, Plugged }

    public enum ProcessorState { WorkerProcessorStopped = 1, WorkerProcessorRunning = 2 }

    public enum OnlineCalibrationBehavior { ResetCalibration, MakeFlash, MakeVolatile, TransferSegmentFromTargetToVolatile, TransferSegmentFromTargetToFlash }

    public enum MeasurementServiceType { AUTO, OWN, DSDAQ }

    public enum AutomaticReconnectBehavior { LastOnlineCalibration }
}

namespace torneTec.InterfaceDefinitions.CDNGPlatformManagement
{
    public enum ExtensionInformation { Status, Type }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces
{
    public enum PropertyFacadeType { Interface }

    public enum LoadOption { LoadToTarget, AddToTarget }

    public enum DownloadResult { Success, Error }
}

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums
{
    public enum DeviceTypes { MD_DS1104 = 1104, MD_DS1401 = 1401 }

    public enum DeviceAutomaticReconnectConcept { ConnectPeriodically = 1 }
}

namespace torneTec.Visualization
{
    public enum SupportedPages { RappidPrototypingVerification }

    public sealed class WizardPagesAttribute : System.Attribute
    {
        public WizardPagesAttribute(SupportedPages pages) { Pages = pages; }
        public SupportedPages Pages { get; }
    }
}
