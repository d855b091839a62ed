// Jobs 3, 4 and 8 to 11: loading the application, the COM device connection, platform automation, board details,
// memory info and inventory information.
using System;
using System.IO;
using System.Runtime.InteropServices;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PhsExperimentAdapter;
using torneTec.PlatformManagement.Automation;
using Xunit;

/// <summary>
/// All tests share one application file in the temp folder. Tests that connect read back the
/// identity board1, localhost, 0x300 and 4711 from the connected platform.
/// </summary>
public class ConnectionTests
{
    private static readonly string Folder = Path.GetTempPath();
    /// <summary>
    /// Host.Experiment is later given Folder and "phs-test-app.ppc" separately, so these must stay
    /// in step with this combined path.
    /// </summary>
    private static readonly string Application = Path.Combine(Folder, "phs-test-app.ppc");

    /// <summary>
    /// The static constructor runs before the first test of the class, so the file exists whenever
    /// a test loads it.
    /// </summary>
    static ConnectionTests() => File.WriteAllText(Application, "application");

    [Fact]
    public void LoadingTheExperimentsApplicationAllowsMeasuringAndCalibration()
    {
        DS1104ExperimentAdapter adapter = Host.Create<DS1104ExperimentAdapter>();
        var platform = Host.Connect(adapter);
        // Being connected is not enough; measuring also needs a loaded application.
        Assert.False(adapter.CanStartMeasurement());
        ((IPmDS1104GeneralSettings)adapter.GeneralSettingsInternal).EnableDynamicProperties = false;
        Host.Experiment(adapter, Folder, "phs-test-app.ppc");
        adapter.LoadApplication();
        Assert.True(adapter.CanStartMeasurement());
        Assert.True(adapter.CanStartOnlineCalibration());
        // The platform receives the full path built from the folder and the file name.
        Assert.Equal(Application, platform.RealTimeApplication.FullPath);
        Assert.False(platform.VerificationHelper.VerificationDynamicPropertiesEnabled);

        // An empty path clears the loaded state, and so does a path to a missing file. Both leave
        // measuring and calibration refused again.
        adapter.HandleApplication(string.Empty);
        Assert.False(adapter.CanStartMeasurement());
        Assert.False(adapter.CanStartOnlineCalibration());
        adapter.HandleApplication(Path.Combine(Folder, "missing.ppc"));
        Assert.False(adapter.CanStartMeasurement());
        Assert.False(adapter.CanStartOnlineCalibration());
    }

    [Fact]
    public void ConnectingWritesTheRegistersToTheDeviceAndDisconnectingResetsThem()
    {
        DS1401ExperimentAdapter adapter = Host.Create<DS1401ExperimentAdapter>();
        var platform = Host.Plug(adapter);
        // The register holds an int, so uint.MaxValue arrives as -1: the same 32 bits read as
        // signed.
        platform.SerialNumber = uint.MaxValue;
        adapter.Connect();
        Assert.Equal(-1, Host.Device(adapter, "RegisterSerialNumber"));
        Assert.Equal("board1", Host.Device(adapter, "RegisterBoardName"));
        // The board name is also written to the POM name property.
        Assert.Equal("board1", Host.Device(adapter, "DevicePropertyPOMName"));
        Assert.Equal(0x300, Host.Device(adapter, "RegisterPortAddress"));
        Assert.Equal("localhost", Host.Device(adapter, "RegisterIPAddress"));
        // Both connection entries hold the int value of PfmInterfaceConnectionType.Network.
        Assert.Equal((int)PfmInterfaceConnectionType.Network, Host.Device(adapter, "DeviceConnection"));
        Assert.Equal((int)PfmInterfaceConnectionType.Network, Host.Device(adapter, "RegisterConnectionType"));

        // Disconnect resets the serial to 0 and the names and IP to empty. The connection type
        // becomes the enum member InterfaceConnectionType.Bus rather than an int as on connect.
        adapter.Disconnect();
        Assert.Equal(0, Host.Device(adapter, "RegisterSerialNumber"));
        Assert.Equal(string.Empty, Host.Device(adapter, "RegisterBoardName"));
        Assert.Equal(string.Empty, Host.Device(adapter, "RegisterIPAddress"));
        Assert.Equal(InterfaceConnectionType.Bus, Host.Device(adapter, "RegisterConnectionType"));
    }

    [Fact]
    public void ConnectingABoardThatCannotBeDetectedThrows()
    {
        DS1104ExperimentAdapter adapter = Host.Create<DS1104ExperimentAdapter>();
        var platform = Host.Plug(adapter);
        // With no board name, no IP address and serial 0, Connect has no identity to find the
        // board by and throws COMException.
        platform.BoardName = platform.IPAddress = null;
        platform.SerialNumber = 0;
        Assert.Throws<COMException>(() => adapter.Connect());
    }

    [Fact]
    public void Ds1104PlatformAutomationConnectsLoadsMeasuresAndCalibrates()
    {
        DS1104ExperimentAdapter adapter = Host.Create<DS1104ExperimentAdapter>();
        var facade = (IPmDS1104Platform)adapter.NewFacade(null);
        var platform = Host.Plug(adapter);
        // Flash commands need a connection; before it they throw COMException.
        Assert.Throws<COMException>(() => facade.ClearCompleteFlash());
        facade.Connect();
        Assert.Equal(ConnectionState.Connected, facade.ConnectionState);
        // A missing file throws a plain Exception on both load paths. Assert.Throws matches the
        // exact type, so a derived exception would fail here.
        Assert.Throws<Exception>(() => facade.LoadRealtimeApplication(Path.Combine(Folder, "missing.ppc")));
        Assert.Throws<Exception>(() => facade.LoadRealTimeApplicationToFlash(Path.Combine(Folder, "missing.ppc")));
        facade.LoadRealtimeApplication(Application);
        // ToString of RealTimeApplication returns the full path that was loaded.
        Assert.Equal(Application, facade.RealTimeApplication.ToString());

        // Measuring and calibration through the facade still need the experiment's application
        // loaded through the adapter.
        Host.Experiment(adapter, Folder, "phs-test-app.ppc");
        adapter.LoadApplication();
        facade.StartMeasurement();
        facade.StartOnlineCalibration();
        Assert.Equal(MeasurementState.Running, facade.MeasurementState);
        Assert.Equal(PlatformCalibrationState.Online, facade.CalibrationState);
        Assert.True(facade.CanStopMeasurement());
        facade.StopMeasurement();
        facade.StopOnlineCalibration();
        Assert.Equal(MeasurementState.Stopped, facade.MeasurementState);
        Assert.Equal(PlatformCalibrationState.Offline, facade.CalibrationState);

        facade.StopRTP();
        // StopRTP leaves the board in WorkerProcessorStopped.
        Assert.Equal(ProcessorState.WorkerProcessorStopped, platform.BoardState);
        facade.ClearCompleteFlash();
        Assert.Equal(new[] { "ClearCompleteFlash" }, platform.Automation.ClearCalls);
        // The cast to the common facade class reaches ConnectionType, which this DS1104 facade
        // does not support.
        Assert.Throws<NotSupportedException>(() => ((torneTec.PhsExperimentAdapter.Automation.PhsAutomationFacade)facade).ConnectionType);
        Assert.Throws<COMException>(() => facade.IsAssignable);
        Assert.Same(platform.Automation, facade.AssignedPlatform);
        // Setting PlatformAutomationAPIVersion to "1.0" makes AssignedPlatform throw. The settings
        // are cleared in finally so that later tests see no version.
        Host.Settings.Settings["PlatformAutomationAPIVersion"] = "1.0";
        try { Assert.Throws<COMException>(() => facade.AssignedPlatform); }
        finally { Host.Settings.Settings.Clear(); }

        facade.Disconnect();
        Assert.Equal(ConnectionState.Disconnected, facade.ConnectionState);
        // After disconnecting, even UniqueName throws COMException.
        Assert.Throws<COMException>(() => facade.UniqueName);
    }

    [Fact]
    public void Ds1401PlatformAutomationClearsAndUploadsTheFlightRecorder()
    {
        DS1401ExperimentAdapter adapter = Host.Create<DS1401ExperimentAdapter>();
        var facade = (IPmMABXPlatform)adapter.NewFacade(null);
        Host.Plug(adapter);
        // Both calls are refused before any connection.
        Assert.Throws<COMException>(() => facade.UploadFlightRecorderData());
        Assert.Throws<COMException>(() => facade.ClearNonvolatileData());
        facade.Connect();
        var platform = (torneTec.PlatformManagement.Platforms.StandInPlatform)adapter.AssignedPlatformInternal;
        Assert.Equal("localhost", facade.NetClient);
        Assert.Equal(InterfaceConnectionType.Network, facade.ConnectionType);
        platform.Automation.PlugState = PlugState.Plugged;
        Assert.Equal(PlugState.Plugged, facade.PlugState);
        // IOPlatforms is null for this connected DS1401.
        Assert.Null(facade.IOPlatforms);

        // The first upload is refused with this message. It succeeds only after BoardState is set
        // to WorkerProcessorRunning, and afterwards the board is stopped and verification is
        // switched back on.
        Assert.Equal("Stop the real-time processor first.", Assert.Throws<COMException>(() => facade.UploadFlightRecorderData()).Message);
        platform.BoardState = ProcessorState.WorkerProcessorRunning;
        platform.VerificationHelper.VerificationEnabled = false;
        // The upload count is read first so that the index points at this call's entry, which has
        // the form board name@net client.
        int uploads = Host.Upload.Uploads.Count;
        facade.UploadFlightRecorderData();
        Assert.Equal("board1@localhost", Host.Upload.Uploads[uploads]);
        Assert.Equal(ProcessorState.WorkerProcessorStopped, platform.BoardState);
        Assert.True(platform.VerificationHelper.VerificationEnabled);

        facade.ClearFlashApplicationMemory();
        facade.ClearFlightRecorderMemory();
        facade.ClearNonvolatileData();
        facade.ClearCompleteFlash();
        // The four clear commands reach the platform once each, in call order.
        Assert.Equal(new[] { "ClearFlashApplicationMemory", "ClearFlightRecorderMemory", "ClearNonvolatileData", "ClearCompleteFlash" }, platform.Automation.ClearCalls);
    }

    [Fact]
    public void BoardDetailsMemoryAndInventoryAreReadFromTheAssignedBoard()
    {
        DS1401ExperimentAdapter ds1401 = Host.Create<DS1401ExperimentAdapter>();
        var mabx = (IPmMABXPlatform)ds1401.NewFacade(null);
        // Before connecting, reading any of the three detail objects throws COMException.
        Assert.Throws<COMException>(() => mabx.BoardDetails.BoardVersion);
        Assert.Throws<COMException>(() => mabx.MemoryInfo.LocalRAMSize);
        Assert.Throws<COMException>(() => mabx.InventoryInformation.XMLInventoryInformation);
        var automation = Host.Connect(ds1401).Automation;
        automation.BoardVersion = "2.1";
        automation.BatteryVoltage = 12.5;
        automation.BoardTemperature = 40;
        automation.LocalRAMSize = 1024;
        automation.FlashEPROMSize = 4096;
        Assert.Equal("2.1", mabx.BoardDetails.BoardVersion);
        Assert.Equal(12.5, mabx.BoardDetails.BatteryVoltage);
        Assert.Equal(40, mabx.BoardDetails.BoardTemperature);
        // Port address and serial number are not set on the automation object in this test, yet
        // they read 0x300 and 4711.
        Assert.Equal(0x300, mabx.BoardDetails.PortAddress);
        Assert.Equal(4711, mabx.BoardDetails.SerialNumber);
        Assert.Equal(1024, mabx.MemoryInfo.LocalRAMSize);
        Assert.Equal(4096, mabx.MemoryInfo.FlashEPROMSize);
        // Inventory strings are empty strings, not null.
        Assert.Equal(string.Empty, mabx.InventoryInformation.XMLInventoryInformation);
        Assert.Equal(string.Empty, mabx.InventoryInformation.ModuleVersion);

        DS1104ExperimentAdapter ds1104 = Host.Create<DS1104ExperimentAdapter>();
        var board = (IPmDS1104Platform)ds1104.NewFacade(null);
        automation = Host.Connect(ds1104).Automation;
        automation.SlaveProcessorState = ProcessorState.WorkerProcessorRunning;
        automation.GlobalRAMSize = 32768;
        Assert.Equal(ProcessorState.WorkerProcessorRunning, board.BoardDetails.SlaveProcessorState);
        Assert.Equal(32768, board.MemoryInfo.GlobalRAMSize);
        // After disconnecting, the facade obtained earlier throws again when read, so each read
        // needs an assigned board.
        ds1104.Disconnect();
        Assert.Throws<COMException>(() => board.MemoryInfo.GlobalRAMSize);
    }
}
