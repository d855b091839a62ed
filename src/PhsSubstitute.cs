/*
 * Creates and initialises the COM device behind a substitute. Both adapter platform types resolve
 * the same COM class from a fixed class id. The instance then goes through Create, feature manager
 * assignment, PreInit and Initialize in that order and receives its names. Finally the provided
 * platform type is recorded as a numeric property: 9 for a platform adapter and 11 for a device
 * adapter.
 */
using System;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformAdapterObjects;

namespace torneTec.PhsExperimentAdapter;

/// <summary>
/// Implements a substitute for the platform adapter.
/// </summary>
public abstract class PhsSubstitute : PlatformBaseSubstitute
{
    /// <inheritdoc />
    public override void CreateComDevice()
    {
        Type platformAdapterType = null;
        switch (ProvidedPlatformType)
        {
            case PfmPlatformType.PlatformAdapter:
            case PfmPlatformType.DeviceAdapter:
                // Guid.Parse accepts this parenthesised format.
                platformAdapterType = Type.GetTypeFromCLSID(Guid.Parse("(8624DC42-7308-4FAC-9877-71E7541E4A85)"));
                break;
        }
        base.ComDevice = Activator.CreateInstance(platformAdapterType) as _Device;
        base.ComDevice.Create();
        base.ComDevice.FeatureManager = FeatureManagerInternal;
        base.ComDevice.PreInit();
        base.ComDevice.Initialize();
        base.ComDevice.DeviceName = DeviceName;
        base.ComDevice.DisplayName = base.PoDisplayName;
        switch (ProvidedPlatformType)
        {
            case PfmPlatformType.PlatformAdapter:
                AddProperty("ProvidedPlatformType", 9);
                break;
            case PfmPlatformType.DeviceAdapter:
                AddProperty("ProvidedPlatformType", 11);
                break;
        }
    }
}
