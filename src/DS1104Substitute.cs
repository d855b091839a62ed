using torneTec.InterfaceDefinitions.PlatformManagement;

namespace torneTec.PhsExperimentAdapter;

/// <summary>
/// Implements a substitute for the platform adapter.
/// </summary>
public class DS1104Substitute : PhsSubstitute
{
    /// <summary>
    /// Gets the <see cref="T:torneTec.InterfaceDefinitions.PlatformManagement.PfmPlatformType" /> of this platform adapter.
    /// </summary>
    /// <value>
    /// The provided platform type.
    /// </value>
    public override PfmPlatformType ProvidedPlatformType => PfmPlatformType.DeviceAdapter;
}
