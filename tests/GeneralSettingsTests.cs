// Job 7: general settings through automation, their restrictions, and EnableDynamicProperties in the experiment.
using System;
using torneTec.Common.Serialization;
using torneTec.PhsExperimentAdapter;
using torneTec.PlatformManagement.Automation;
using Xunit;

/// <summary>
/// Settings are written through the automation GeneralSettings. They are read back either from the
/// device with Host.Device or from the adapter's own members.
/// </summary>
public class GeneralSettingsTests
{
    [Fact]
    public void AutomationWritesSettingsUnlessConfigurationIsLocked()
    {
        DS1104ExperimentAdapter ds1104 = Host.Create<DS1104ExperimentAdapter>();
        var settings = ((IPmDS1104Platform)ds1104.NewFacade(null)).GeneralSettings;
        settings.EnablePlatform = false;
        settings.EnableDynamicProperties = false;
        settings.EnableResynchronizePlatform = true;
        settings.StartOnlineCalibrationBehavior = OnlineCalibrationBehavior.MakeFlash;
        // The device values are objects, so Assert.Equal compares boxed booleans here instead of
        // using Assert.False.
        Assert.Equal(false, Host.Device(ds1104, "EnablePlatform"));
        Assert.Equal(false, Host.Device(ds1104, "EnableDynamicProperties"));
        Assert.True(settings.EnableResynchronizePlatform);
        Assert.Equal(OnlineCalibrationBehavior.MakeFlash, settings.StartOnlineCalibrationBehavior);
        // Under the lock the setter throws, and the earlier value false is kept.
        Host.Locked("locked by the host", () => Assert.Throws<InvalidOperationException>(() => settings.EnablePlatform = true));
        Assert.False(settings.EnablePlatform);

        DS1401ExperimentAdapter ds1401 = Host.Create<DS1401ExperimentAdapter>();
        var mabx = ((IPmMABXPlatform)ds1401.NewFacade(null)).GeneralSettings;
        mabx.MeasurementService = MeasurementServiceType.OWN;
        mabx.ResumeOnlineCalibrationBehavior = OnlineCalibrationBehavior.MakeVolatile;
        mabx.AutomaticReconnectBehavior = AutomaticReconnectBehavior.LastOnlineCalibration;
        mabx.DisplayStatusInformation = true;
        // The automation write is visible in the adapter's internal settings object.
        Assert.Equal(MeasurementServiceType.OWN, ds1401.GeneralSettingsInternal.MeasurementService);
        Assert.Equal(OnlineCalibrationBehavior.MakeVolatile, mabx.ResumeOnlineCalibrationBehavior);
        // DisplayStatusInformation is also exposed as platform information, holding the value
        // written through automation.
        Assert.True(ds1401.HasPlatformInformation(torneTec.InterfaceDefinitions.PlatformManagement.PlatformInformation.DisplayStatusInformation));
        Assert.Equal(true, ds1401.GetPlatformInformation(torneTec.InterfaceDefinitions.PlatformManagement.PlatformInformation.DisplayStatusInformation));
        Host.Locked("locked by the host", () => Assert.Throws<InvalidOperationException>(() => mabx.MeasurementService = MeasurementServiceType.DSDAQ));
    }

    [Fact]
    public void RestrictedChoicesAndEditability()
    {
        DS1401ExperimentAdapter adapter = Host.Create<DS1401ExperimentAdapter>();
        var settings = adapter.GeneralSettingsInternal;
        Assert.True(adapter.GeneralSettings.SupportsStartOnlineCalibrationBehavior(OnlineCalibrationBehavior.TransferSegmentFromTargetToFlash));
        // The undefined value 9 is reported as unsupported.
        Assert.False(adapter.GeneralSettings.SupportsResumeOnlineCalibrationBehavior((OnlineCalibrationBehavior)9));
        Assert.True(settings.IsValidEnumValue("MeasurementServiceType", typeof(MeasurementServiceType), MeasurementServiceType.OWN));
        // DSDAQ is not a valid choice in this DS1401 settings grid, and AutomaticReconnectBehavior
        // value 1 is not offered.
        Assert.False(settings.IsValidEnumValue("MeasurementServiceType", typeof(MeasurementServiceType), MeasurementServiceType.DSDAQ));
        Assert.True(settings.IsValidEnumValue("AutomaticReconnectBehavior", typeof(AutomaticReconnectBehavior), AutomaticReconnectBehavior.LastOnlineCalibration));
        Assert.False(settings.IsValidEnumValue("AutomaticReconnectBehavior", typeof(AutomaticReconnectBehavior), (AutomaticReconnectBehavior)1));
        // The settings mode can be edited only while disconnected.
        Assert.True(settings.GeneralSettingsModeEditable);
        Host.Connect(adapter);
        Assert.False(settings.GeneralSettingsModeEditable);
    }

    [Fact]
    public void EnableDynamicPropertiesIsSavedAndOpenedWithTheExperiment()
    {
        DS1104ExperimentAdapter adapter = Host.Create<DS1104ExperimentAdapter>();
        adapter.GeneralSettingsInternal.DynamicProperties = false;
        NameValueStream experiment = new NameValueStream();
        Assert.True(adapter.Serialize(experiment));
        string name = "EnableDynamicProperties";
        // The flag is saved under the name "EnableDynamicProperties" as the string "0".
        experiment.ReadData(ref name, out object saved);
        Assert.Equal("0", saved);

        DS1104ExperimentAdapter opened = Host.Create<DS1104ExperimentAdapter>();
        Assert.True(opened.Deserialize(experiment));
        Assert.False(opened.GeneralSettingsInternal.DynamicProperties);

        // A value that cannot be read makes Deserialize return false. The flag then becomes true
        // rather than keeping the false opened earlier.
        experiment.WriteData(name, "yes");
        Assert.False(opened.Deserialize(experiment));
        Assert.True(opened.GeneralSettingsInternal.DynamicProperties);
    }
}
