// Jobs 1, 2, 12, 13, 14 and 15: identity, status, experiment facade, DS1401 rules, substitutes, grid access.
using System.Linq;
using torneTec.Common.Serialization;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PhsExperimentAdapter;
using torneTec.PhsExperimentAdapter.AssignmentFacade;
using torneTec.PhsExperimentAdapter.GeneralSettings;
using torneTec.PhsExperimentAdapter.Messages;
using torneTec.PlatformAdapterObjects.ReconnectConcepts;
using torneTec.PlatformManagement.Automation;
using Xunit;

/// <summary>
/// DS1104 and DS1401 adapters are compared side by side. Each comes from Host.Create and is checked
/// only through its public and internal members.
/// </summary>
public class AdapterTests
{
    [Fact]
    public void EachBoardIsWiredAndIdentifiesItself()
    {
        DS1104ExperimentAdapter ds1104 = Host.Create<DS1104ExperimentAdapter>();
        Assert.Equal(typeof(DS1104Substitute), ds1104.SubstituteType);
        Assert.IsType<DS1104AssignmentFacade>(ds1104.Assignment);
        Assert.IsType<DS1104GeneralSettings>(ds1104.GeneralSettingsInternal);
        Assert.Equal("DS1104", ds1104.TypeInternal);
        Assert.Equal("DS1104 R&D Controller Board", ds1104.GetInformation(ExtensionInformation.Type));
        // The object returned by NewFacade(null) is cast to the automation interface for the
        // board. If the adapter returned the other board's facade, the cast would throw before the
        // assertion runs.
        Assert.Equal(PlatformType.PlatformType_DS1104, ((IPmDS1104Platform)ds1104.NewFacade(null)).Type);

        DS1401ExperimentAdapter ds1401 = Host.Create<DS1401ExperimentAdapter>();
        Assert.IsType<DS1401AssignmentFacade>(ds1401.Assignment);
        Assert.IsType<DS1401GeneralSettings>(ds1401.GeneralSettingsInternal);
        Assert.IsType<ReactivateCalibrationMeasurementConcept>(ds1401.ReconnectConcept);
        Assert.Equal("DS1401", ds1401.TypeInternal);
        Assert.Equal("MicroAutoBox", ds1401.GetInformation(ExtensionInformation.Type));
        Assert.Equal(PlatformType.PlatformType_DS1401, ((IPmMABXPlatform)ds1401.NewFacade(null)).Type);
        // Two calls to NewFacade return the same instance, so every automation client of one
        // DS1401 adapter shares a single facade; the DS1104 is not checked for this.
        Assert.Same(ds1401.NewFacade(null), ds1401.NewFacade(null));
    }

    [Fact]
    public void VariableDescriptionsMatchOnlyTheBoardWithOneSubDescription()
    {
        DS1104ExperimentAdapter ds1104 = Host.Create<DS1104ExperimentAdapter>();
        DS1401ExperimentAdapter ds1401 = Host.Create<DS1401ExperimentAdapter>();
        // Matching ignores letter case, as "ds1104" and "Ds1401" both match. The count must be
        // exactly one: 2 and 0 both fail even with the right board name.
        Assert.True(ds1104.MatchesSdfPlatformType("ds1104", 1));
        Assert.False(ds1104.MatchesSdfPlatformType("DS1104", 2));
        Assert.False(ds1104.MatchesSdfPlatformType("DS1401", 1));
        Assert.True(ds1401.MatchesSdfPlatformType("Ds1401", 1));
        Assert.False(ds1401.MatchesSdfPlatformType("DS1401", 0));
    }

    [Fact]
    public void StatusFollowsAssignmentAndEnablePlatform()
    {
        DS1104ExperimentAdapter ds1104 = Host.Create<DS1104ExperimentAdapter>();
        Assert.True(ds1104.HasInformation(ExtensionInformation.Status));
        // The two boards start from different codes, 108 and 112. Disabling the platform lowers
        // each by three (to 105 and 109), so both apply the same step for a disabled platform.
        Assert.Equal(108, ds1104.GetInformation(ExtensionInformation.Status));
        ((IPmDS1104GeneralSettings)ds1104.GeneralSettingsInternal).EnablePlatform = false;
        Assert.Equal(105, ds1104.GetInformation(ExtensionInformation.Status));
        Host.Connect(ds1104);
        Assert.Equal(100, ds1104.GetInformation(ExtensionInformation.Status));

        DS1401ExperimentAdapter ds1401 = Host.Create<DS1401ExperimentAdapter>();
        Assert.True(ds1401.HasInformation(ExtensionInformation.Status));
        Assert.Equal(112, ds1401.GetInformation(ExtensionInformation.Status));
        ds1401.GeneralSettings.EnablePlatform = false;
        Assert.Equal(109, ds1401.GetInformation(ExtensionInformation.Status));
        // For the DS1401, connecting alone gives 111, and only setting IsOnline on the returned
        // platform gives 98. The status therefore reads the platform's online flag, not just the
        // presence of an assignment.
        var platform = Host.Connect(ds1401);
        Assert.Equal(111, ds1401.GetInformation(ExtensionInformation.Status));
        platform.IsOnline = true;
        Assert.Equal(98, ds1401.GetInformation(ExtensionInformation.Status));
    }

    [Fact]
    public void GridReachesAssignmentSettingsAndTheAssignedPlatformsFacade()
    {
        DS1104ExperimentAdapter adapter = Host.Create<DS1104ExperimentAdapter>();
        // The grid members and the public ones return the same objects, so an edit through either
        // path is seen through the other.
        Assert.Same(adapter.Assignment, adapter.AssignmentInternal);
        Assert.Same(adapter.GeneralSettings, adapter.GeneralSettingsInternal);
        // With nothing assigned, AssignedPlatforms is null rather than an empty object, so callers
        // must check for null.
        Assert.Null(adapter.AssignedPlatforms);
        var platform = Host.Connect(adapter);
        // After connecting, the property hands out the platform's automation object itself.
        Assert.Same(platform.Automation, adapter.AssignedPlatforms);
        int raised = 0;
        adapter.ObjectChanged += (sender, e) => raised++;
        // Each call raises ObjectChanged once and synchronously, which is why the counter reads
        // exactly 1 right after it.
        adapter.OnObjectChanged();
        Assert.Equal(1, raised);
    }

    [Fact]
    public void ExperimentFacadeDescribesTheDeviceAndItsMemoryPages()
    {
        var ds1104 = Host.Create<DS1104ExperimentAdapter>().ExperimentFacadeInternal;
        Assert.Equal(DeviceTypes.MD_DS1104, ds1104.Properties["DeviceTypeValue"]);
        // DeviceTypeValue holds the enum member and DeviceType the int cast of that same member,
        // so both describe one device type.
        Assert.Equal((int)DeviceTypes.MD_DS1104, ds1104.Properties["DeviceType"]);
        Assert.Equal(DeviceAutomaticReconnectConcept.ConnectPeriodically, ds1104.Properties["AutomaticReconnectConcept"]);
        // The memory page property holds the text "Download", which is entry 1 of the four
        // Choices. Reordering Choices would break the match with SelectedIndex.
        Assert.Equal("Download", ds1104.Properties["DeviceMemoryPageDescripton_0"]);
        var pages = ds1104.Visualisations["DeviceMemoryPageDescripton_0"];
        Assert.Equal(1, pages.SelectedIndex);
        Assert.Equal(new[] { "Upload", "Download", "Upload when connected", "Download when connected" }, pages.Choices);

        var ds1401 = Host.Create<DS1401ExperimentAdapter>().ExperimentFacadeInternal;
        Assert.Equal(DeviceTypes.MD_DS1401, ds1401.Properties["DeviceTypeValue"]);
        // Only inequality is checked: the DS1401 uses some reconnect concept other than
        // ConnectPeriodically.
        Assert.NotEqual(DeviceAutomaticReconnectConcept.ConnectPeriodically, ds1401.Properties["AutomaticReconnectConcept"]);
    }

    /// <summary>
    /// Only two rows end with an assignment: revision 30 over network with DSDAQ, and the OWN
    /// service even at revision 21 on a bus. DSDAQ is refused on revision 21 over network and on
    /// revision 30 over a bus.
    /// </summary>
    [Theory]
    [InlineData(21, PfmInterfaceConnectionType.Network, MeasurementServiceType.DSDAQ, false)]
    [InlineData(30, PfmInterfaceConnectionType.Bus, MeasurementServiceType.DSDAQ, false)]
    [InlineData(30, PfmInterfaceConnectionType.Network, MeasurementServiceType.DSDAQ, true)]
    [InlineData(21, PfmInterfaceConnectionType.Bus, MeasurementServiceType.OWN, true)]
    public void Ds1401RefusesDsdaqOnOldOrBusBoards(int revision, PfmInterfaceConnectionType connection, MeasurementServiceType service, bool assigned)
    {
        DS1401ExperimentAdapter adapter = Host.Create<DS1401ExperimentAdapter>();
        adapter.GeneralSettings.MeasurementService = service;
        var platform = Host.Plug(adapter);
        platform.AutomationRevision = revision;
        platform.ConnectionType = connection;
        // The display name registered for "Found" is the text that appears inside the error
        // message, here "Lab box".
        Host.Names.DisplayNames["Found"] = "Lab box";
        adapter.Connect();
        Assert.Equal(assigned, adapter.AssignedPlatformInternal != null);
        // A refused connect submits exactly one error naming the board; an accepted one submits no
        // message at all.
        Assert.Equal(assigned ? new string[0] : new[] { "Error IDS_DSDAQ_NOT_POSSIBLE(Lab box)" }, adapter.MessageWrapper.Submitted.Select(m => m.ToString()));
    }

    [Fact]
    public void OpeningABusExperimentRewritesItToAnAutomaticNetworkAssignment()
    {
        DS1401ExperimentAdapter adapter = Host.Create<DS1401ExperimentAdapter>();
        var assignment = (IPmMABXAssignment)adapter.Assignment;
        // Builds and saves an experiment whose assignment uses a bus connection with a board name
        // and a serial number. The same adapter then reopens it.
        assignment.ConnectionType = InterfaceConnectionType.Bus;
        assignment.BoardName = "old";
        assignment.SerialNumber = 99;
        NameValueStream experiment = new NameValueStream();
        adapter.Serialize(experiment);

        // Deserialize still reports success even though the bus assignment is rewritten.
        Assert.True(adapter.Deserialize(experiment));
        Assert.IsType<WarningBusAssignmentNotSupported>(adapter.MessageWrapper.Submitted.Single());
        // Besides emitting the single warning, the assignment is switched to Network in Auto mode,
        // and board name, net client and serial number are all cleared.
        Assert.Equal(InterfaceConnectionType.Network, assignment.ConnectionType);
        Assert.Equal(AssignmentMode.Auto, assignment.Mode);
        Assert.Equal(string.Empty, assignment.BoardName);
        Assert.Equal(string.Empty, assignment.NetClient);
        Assert.Equal(0, assignment.SerialNumber);
    }

    [Fact]
    public void SubstitutesProvideTheirAdaptersPlatformType()
    {
        // The DS1104 substitute reports DeviceAdapter and the DS1401 substitute reports
        // PlatformAdapter.
        Assert.Equal(PfmPlatformType.DeviceAdapter, Host.Create<DS1104ExperimentAdapter>().SubstituteSingle.ProvidedPlatformType);
        Assert.Equal(PfmPlatformType.PlatformAdapter, Host.Create<DS1401ExperimentAdapter>().SubstituteSingle.ProvidedPlatformType);
    }
}
