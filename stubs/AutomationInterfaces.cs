// Stand-in for the host's framework: the COM automation interfaces of the platform management.
namespace torneTec.PlatformManagement.Automation
{
    public interface IPmRealTimeApplication { }

    public interface IPmIOPlatforms { }

    public interface IPmInventoryInformation
    {
        string XMLInventoryInformation { get; }
        string ModuleVersion { get; }
    }

    public interface IPmDS1104Assignment
    {
        string BoardName { get; set; }
        int SerialNumber { get; set; }
        AssignmentMode Mode { get; set; }
        bool SupportsAssignmentMode(AssignmentMode Mode);
    }

    public interface IPmMABXAssignment
    {
        string BoardName { get; set; }
        int SerialNumber { get; set; }
        InterfaceConnectionType ConnectionType { get; set; }
        string NetClient { get; set; }
        AssignmentMode Mode { get; set; }
        bool SupportsAssignmentMode(AssignmentMode Mode);
    }

    public interface IPmDS1104GeneralSettings
    {
        bool EnableDynamicProperties { get; set; }
        OnlineCalibrationBehavior StartOnlineCalibrationBehavior { get; set; }
        bool EnableResynchronizePlatform { get; set; }
        bool EnablePlatform { get; set; }
        bool SupportsStartOnlineCalibrationBehavior(OnlineCalibrationBehavior Behavior);
    }

    public interface IPmMABXGeneralSettings
    {
        MeasurementServiceType MeasurementService { get; set; }
        bool EnableDynamicProperties { get; set; }
        OnlineCalibrationBehavior StartOnlineCalibrationBehavior { get; set; }
        OnlineCalibrationBehavior ResumeOnlineCalibrationBehavior { get; set; }
        AutomaticReconnectBehavior AutomaticReconnectBehavior { get; set; }
        bool DisplayStatusInformation { get; set; }
        bool EnableResynchronizePlatform { get; set; }
        bool EnablePlatform { get; set; }
        bool SupportsStartOnlineCalibrationBehavior(OnlineCalibrationBehavior Behavior);
        bool SupportsResumeOnlineCalibrationBehavior(OnlineCalibrationBehavior Behavior);
    }

    public interface IPmDS1104BoardDetails
    {
        string ProcessorType { get; }
        ProcessorState ProcessorState { get; }
        ProcessorState SlaveProcessorState { get; }
        double ProcessorFrequency { get; }
        int SerialNumber { get; }
        string BoardVersion { get; }
        double BusFrequency { get; }
    }

    public interface IPmMABXBoardDetails
    {
        double BoardTemperature { get; }
        double BatteryVoltage { get; }
        double ProcessorTemperature { get; }
        int PortAddress { get; }
        string ProcessorType { get; }
        ProcessorState ProcessorState { get; }
        double ProcessorFrequency { get; }
        int SerialNumber { get; }
        string BoardVersion { get; }
        double BusFrequency { get; }
    }

    public interface IPmDS1104MemoryInfo
    {
        int FlashEPROMSize { get; }
        int GlobalRAMSize { get; }
    }

    public interface IPmMABXMemoryInfo
    {
        int GlobalRAMSize { get; }
        int LocalRAMSize { get; }
        int FlashEPROMSize { get; }
    }

    public interface IPmRegisteredDS1104Platform
    {
        IPmDS1104BoardDetails BoardDetails { get; }
        IPmDS1104MemoryInfo MemoryInfo { get; }
        void ClearCompleteFlash();
    }

    public interface IPmRegisteredMABXPlatform
    {
        IPmMABXBoardDetails BoardDetails { get; }
        IPmMABXMemoryInfo MemoryInfo { get; }
        InterfaceConnectionType ConnectionType { get; }
        PlugState PlugState { get; }
        void ClearCompleteFlash();
        void ClearFlashApplicationMemory();
        void ClearFlightRecorderMemory();
        void ClearNonvolatileData();
    }

    public interface IPmDS1104Platform
    {
        IPmDS1104MemoryInfo MemoryInfo { get; }
        IPmDS1104BoardDetails BoardDetails { get; }
        IPmDS1104GeneralSettings GeneralSettings { get; }
        IPmDS1104Assignment Assignment { get; }
        object AssignedPlatform { get; }
        string Name { get; }
        string DisplayName { get; }
        string UniqueName { get; }
        bool IsAssignable { get; }
        ConnectionState ConnectionState { get; }
        Capabilities Capabilities { get; }
        PlatformType Type { get; }
        PlatformCalibrationState CalibrationState { get; }
        PlatformProposedCalibrationState ProposedCalibrationState { get; }
        MeasurementState MeasurementState { get; }
        IPmRealTimeApplication RealTimeApplication { get; }
        object VariableDescriptions { get; }
        object ActiveVariableDescription { get; }
        IPmInventoryInformation InventoryInformation { get; }
        void Connect();
        void Disconnect();
        void LoadRealtimeApplication(string ApplicationFullPath);
        void StopRTP();
        void ClearCompleteFlash();
        void LoadRealTimeApplicationToFlash(string ApplicationFullPath);
        bool CanStartOnlineCalibration();
        bool CanStopOnlineCalibration();
        void StartOnlineCalibration();
        void StopOnlineCalibration();
        bool CanStartMeasurement();
        bool CanStopMeasurement();
        void StartMeasurement();
        void StopMeasurement();
    }

    public interface IPmMABXPlatform
    {
        string NetClient { get; }
        InterfaceConnectionType ConnectionType { get; }
        IPmMABXGeneralSettings GeneralSettings { get; }
        IPmMABXMemoryInfo MemoryInfo { get; }
        IPmMABXBoardDetails BoardDetails { get; }
        IPmMABXAssignment Assignment { get; }
        object AssignedPlatform { get; }
        string Name { get; }
        string DisplayName { get; }
        string UniqueName { get; }
        bool IsAssignable { get; }
        ConnectionState ConnectionState { get; }
        Capabilities Capabilities { get; }
        PlatformType Type { get; }
        object VariableDescriptions { get; }
        object ActiveVariableDescription { get; }
        PlatformCalibrationState CalibrationState { get; }
        PlatformProposedCalibrationState ProposedCalibrationState { get; }
        MeasurementState MeasurementState { get; }
        IPmRealTimeApplication RealTimeApplication { get; }
        IPmIOPlatforms IOPlatforms { get; }
        PlugState PlugState { get; }
        IPmInventoryInformation InventoryInformation { get; }
        void Connect();
        void Disconnect();
        void LoadRealtimeApplication(string ApplicationFullPath);
        void StopRTP();
        void ClearFlashApplicationMemory();
        void ClearFlightRecorderMemory();
        void ClearNonvolatileData();
        void UploadFlightRecorderData();
        void ClearCompleteFlash();
        void LoadRealTimeApplicationToFlash(string ApplicationFullPath);
        bool CanStartOnlineCalibration();
        bool CanStopOnlineCalibration();
        void StartOnlineCalibration();
        void StopOnlineCalibration();
        bool CanStartMeasurement();
        bool CanStopMeasurement();
        void StartMeasurement();
        void StopMeasurement();
    }
}
