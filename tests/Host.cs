// Sets adapters up as the host does: registered services, a plugged-in stand-in board, the configuration lock.
using System;
using torneTec.CmnDSMDMInterfacesLib;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.PlatformServices;
using torneTec.ControlDesk.VariablesManagementInterfaces;
using torneTec.ControlDesk.VariablesManagementInterfaces.Model;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PhsExperimentAdapter;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.PlatformManagement.Platforms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static class Host
{
    /// <summary>
    /// Shared by every test: the static constructor registers it as a service, and Create and
    /// Experiment both write into its ActiveExperiment.Platforms, keyed by the experiment name.
    /// </summary>
    public static readonly VariablesManagement Variables = new VariablesManagement();
    public static readonly ProductSettingsProvider Settings = new ProductSettingsProvider();
    public static readonly FlightRecorderUpload Upload = new FlightRecorderUpload();
    public static readonly PlatformNameProvider Names = new PlatformNameProvider();

    /// <summary>
    /// Runs once, before any Host member is first used, so the services are registered before
    /// Create builds an adapter.
    /// </summary>
    static Host()
    {
        ExtensionNGBase.Services[typeof(IVariablesManagement)] = Variables;
        ExtensionNGBase.Services[typeof(IPlatformNameProvider)] = Names;
        ExtensionNGBase.Services[typeof(IDSMeasurementFlightRecorderUpload)] = Upload;
        FeatureManager.Features[PlatformManagementConstants.ProductSettingsProvider] = Settings;
    }

    public static T Create<T>(string name = "Board") where T : PhsExperimentAdapter, new()
    {
        T adapter = new T { PoExperimentName = name };
        adapter.ExperimentFacadeInternal.Initialize();
        // The entry is keyed by the same name as PoExperimentName, which lets Experiment find it
        // later through the adapter.
        Variables.ActiveExperiment.Platforms[name] = new ExperimentPlatform();
        return adapter;
    }

    public static StandInPlatform Plug(PhsExperimentAdapter adapter)
    {
        StandInPlatform platform = new StandInPlatform { PoExperimentName = "Found", BoardName = "board1", SerialNumber = 4711, PortAddress = 0x300, IPAddress = "localhost", ConnectionType = PfmInterfaceConnectionType.Network };
        adapter.PluggedPlatform = platform;
        return platform;
    }

    public static StandInPlatform Connect(PhsExperimentAdapter adapter)
    {
        // Plugging comes first so that adapter.Connect has a platform to connect to.
        StandInPlatform platform = Plug(adapter);
        adapter.Connect();
        return platform;
    }

    public static void Experiment(PhsExperimentAdapter adapter, string folder, string file) =>
        Variables.ActiveExperiment.Platforms[adapter.PoExperimentName].ActiveVariableDescription = new VariableDescription(folder, file);

    /// <summary>
    /// The cast throws InvalidCastException when the adapter's internal interfaces are not a
    /// StandInDevice.
    /// </summary>
    public static object Device(PhsExperimentAdapter adapter, string name)
    {
        ((StandInDevice)adapter.PoInternalInterfaces).GetProperty(name, out object value);
        return value;
    }

    /// <summary>Runs the action while the host forbids configuration.</summary>
    public static void Locked(string reason, Action action)
    {
        // The slot holds the pair false and reason for as long as the action runs. Because the
        // data is shared across the AppDomain, test parallelization is turned off. The finally
        // block clears the slot even when the action throws, so later tests are not left locked.
        AppDomain.CurrentDomain.SetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed", new object[] { false, reason });
        try { action(); }
        finally { AppDomain.CurrentDomain.SetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed", null); }
    }
}
