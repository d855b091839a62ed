// Stand-in for the host's framework: the board the host finds (platform, its automation object and hardware tree)
// and the COM device of a substitute. No board or COM server is available here; these keep the values the host
// part sets and answer from them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.PlatformObjects;

namespace torneTec.PlatformManagement.Platforms
{
    public class StandInPlatform : BasePlatformNG, IPlatformInformation, IPlatformRegister, IPlatformRegisterInfo, IHardwareTree, IRTApplicationSupportingPlatform, INonControllableRTApplicationSupportingPlatform
    {
        public StandInPlatform()
        {
            Automation = new StandInPlatformAutomation(this);
            AutomationFacade = Automation;
            DownloadManager = new PhsDownloadManager(this);
        }

        public StandInPlatformAutomation Automation { get; }
        public uint SerialNumber { get; set; }
        public string BoardName { get; set; }
        public int PortAddress { get; set; }
        public string IPAddress { get; set; }
        public PfmInterfaceConnectionType ConnectionType { get; set; }
        public int? AutomationRevision { get; set; }
        public bool IsOnline { get; set; }
        public ProcessorState BoardState { get; set; }
        public RealTimeApplication RealTimeApplication { get; private set; }

        public override object GetPlatformInformation(PlatformInformation information)
        {
            switch (information)
            {
                case PlatformInformation.SerialNumber: return SerialNumber;
                case PlatformInformation.Name: return BoardName;
                case PlatformInformation.Port: return PortAddress;
                case PlatformInformation.IP_Address: return IPAddress;
                case PlatformInformation.InterfaceConnectionType: return (int)ConnectionType;
                case PlatformInformation.AutomationRevision: return AutomationRevision;
                case PlatformInformation.IsOnline: return IsOnline;
                case PlatformInformation.BOARD_STATE: return BoardState;
                default: return null;
            }
        }

        public IPlatformRegisterInfo RegisterInfo => this;
        string IPlatformRegisterInfo.SerialNumber => SerialNumber.ToString();

        public IEnumerable<IHardwareNode> FindNodes(Func<IHardwareNode, bool> match) => new IHardwareNode[] { new HardwareNode("ProcessorBoard", Automation) }.Where(match);

        public override DownloadResult LoadRealTimeApplication(string path, ExtensionNGBaseDownloadSteerer steerer, out IRealTimeApplication application)
        {
            application = LoadRTApplication(path, LoadOption.LoadToTarget);
            return application == null ? DownloadResult.Error : DownloadResult.Success;
        }

        public IRealTimeApplication LoadRTApplication(string path, LoadOption option)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            RealTimeApplication = new RealTimeApplication(path);
            BoardState = ProcessorState.WorkerProcessorRunning;
            return RealTimeApplication;
        }

        public void StopRtp() => BoardState = ProcessorState.WorkerProcessorStopped;
    }

    public class RealTimeApplication : IRealTimeApplication, IPmRealTimeApplication
    {
        public RealTimeApplication(string fullPath) { FullPath = fullPath; }
        public string FullPath { get; }
        public override string ToString() => FullPath;
    }

    public class HardwareNode : IHardwareNode
    {
        private readonly object interfaceFacade;

        public HardwareNode(string hardwareType, object interfaceFacade)
        {
            HardwareType = hardwareType;
            this.interfaceFacade = interfaceFacade;
        }

        public string HardwareType { get; }
        public object GetPropertyFacade(PropertyFacadeType type) => type == PropertyFacadeType.Interface ? interfaceFacade : null;
    }

    public class PhsDownloadManager
    {
        private readonly INonControllableRTApplicationSupportingPlatform platform;
        public PhsDownloadManager(INonControllableRTApplicationSupportingPlatform platform) { this.platform = platform; }
        public void StopRtp() => platform.StopRtp();
    }

    public abstract class PhsBasePlatformNGAutomation
    {
        public abstract IPmRealTimeApplication RealTimeApplication { get; }
    }

    /// <summary>The platform's automation object: board details and memory sizes as set by the host part.</summary>
    public class StandInPlatformAutomation : PhsBasePlatformNGAutomation, IPlatformFacade, IPmRegisteredDS1104Platform, IPmRegisteredMABXPlatform,
        IPmDS1104BoardDetails, IPmMABXBoardDetails, IPmDS1104MemoryInfo, IPmMABXMemoryInfo
    {
        private readonly StandInPlatform platform;
        public StandInPlatformAutomation(StandInPlatform platform) { this.platform = platform; }

        public override IPmRealTimeApplication RealTimeApplication => platform.RealTimeApplication;
        IPmDS1104BoardDetails IPmRegisteredDS1104Platform.BoardDetails => this;
        IPmDS1104MemoryInfo IPmRegisteredDS1104Platform.MemoryInfo => this;
        IPmMABXBoardDetails IPmRegisteredMABXPlatform.BoardDetails => this;
        IPmMABXMemoryInfo IPmRegisteredMABXPlatform.MemoryInfo => this;
        public InterfaceConnectionType ConnectionType => (InterfaceConnectionType)platform.ConnectionType;
        public PlugState PlugState { get; set; }
        public IPmIOPlatforms IOPlatforms { get; set; }

        /// <summary>The Clear... calls received, in order.</summary>
        public List<string> ClearCalls { get; } = new List<string>();
        public void ClearCompleteFlash() => ClearCalls.Add(nameof(ClearCompleteFlash));
        public void ClearFlashApplicationMemory() => ClearCalls.Add(nameof(ClearFlashApplicationMemory));
        public void ClearFlightRecorderMemory() => ClearCalls.Add(nameof(ClearFlightRecorderMemory));
        public void ClearNonvolatileData() => ClearCalls.Add(nameof(ClearNonvolatileData));

        public string BoardVersion { get; set; }
        public double BusFrequency { get; set; }
        public double ProcessorFrequency { get; set; }
        public ProcessorState ProcessorState => platform.BoardState;
        public ProcessorState SlaveProcessorState { get; set; }
        public double ProcessorTemperature { get; set; }
        public double BoardTemperature { get; set; }
        public double BatteryVoltage { get; set; }
        public string ProcessorType { get; set; }
        public int SerialNumber => (int)platform.SerialNumber;
        public int PortAddress => platform.PortAddress;
        public int FlashEPROMSize { get; set; }
        public int GlobalRAMSize { get; set; }
        public int LocalRAMSize { get; set; }
    }
}

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib
{
    /// <summary>
    /// The COM device of a substitute: a property bag that detects a board when its registers name one.
    /// </summary>
    public class StandInDevice : _Device
    {
        private static readonly Dictionary<int, string> stack = new Dictionary<int, string>();
        private readonly Dictionary<string, object> properties = new Dictionary<string, object> { ["EnablePlatform"] = true, ["EnableDynamicProperties"] = true };
        private bool detected;

        public bool Connected { get; private set; }
        public object FeatureManager { get; set; }
        public string DeviceName { get; set; }
        public string DisplayName { get; set; }

        /// <summary>The message kept under a stack id.</summary>
        public static string StackText(int stackId)
        {
            lock (stack) return stack.TryGetValue(stackId, out string text) ? text : "Error " + stackId;
        }

        private static int Push(string text)
        {
            lock (stack)
            {
                stack[stack.Count + 1] = text;
                return stack.Count;
            }
        }

        public void GetProperty(string name, out object value) => properties.TryGetValue(name, out value);
        public void SetProperty(string name, object value) => properties[name] = value;
        public void AddProperty(string name, object value) => properties[name] = value;

        public void Create() { }
        public void PreInit() { }
        public void Initialize() { }

        public int DetectDevice(ref object detected, ref object message, ref object detail, ref object isDevelopId)
        {
            GetProperty("RegisterBoardName", out object boardName);
            GetProperty("RegisterIPAddress", out object ipAddress);
            GetProperty("RegisterSerialNumber", out object serialNumber);
            this.detected = !string.IsNullOrEmpty(boardName as string) || !string.IsNullOrEmpty(ipAddress as string) || (serialNumber is int number && number != 0);
            detected = this.detected;
            isDevelopId = false;
            if (this.detected)
            {
                return 0;
            }
            message = "No board found: the registers name no board.";
            return Push((string)message);
        }

        public int ConnectDevice()
        {
            Connected = detected;
            return detected ? 0 : Push("The board was not detected.");
        }

        public void DisconnectDevice() => Connected = false;
    }
}
