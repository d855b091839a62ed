using torneTec.InterfaceDefinitions.PlatformManagement;

namespace torneTec.PhsExperimentAdapter;

/// <summary>
/// Implements a substitute for the platform adapter DS1401.
/// </summary>
/// <seealso cref="T:torneTec.PhsExperimentAdapter.PhsSubstitute" />
internal class DS1401Substitute : PhsSubstitute
{
    /// <summary>
    /// Gets the <see cref="T:torneTec.InterfaceDefinitions.PlatformManagement.PfmPlatformType" /> of this platform adapter.
    /// </summary>
    /// <value>
    /// The provided platform type.
    /// </value>
    public override PfmPlatformType ProvidedPlatformType => PfmPlatformType.PlatformAdapter;
}
