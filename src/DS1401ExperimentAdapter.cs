/*
 * Adapts a second board type the same way but adds rules around assignment. The constructor also
 * installs a reconnect concept, status reports consult the assigned platform's online state, and
 * display status information comes from the board-specific general settings. SetAssignedPlatform
 * undoes an assignment that conflicts with the chosen measurement service. Deserialize turns a
 * stored bus assignment into an automatic network assignment. Both run the base logic first and
 * then correct its outcome.
 */
using System;
using System.ComponentModel;
using torneTec.Common.PlatformServices;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.PlatformAdapterObjects.ReconnectConcepts;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.PhsExperimentAdapter.AssignmentFacade;
using torneTec.PhsExperimentAdapter.Automation;
using torneTec.PhsExperimentAdapter.GeneralSettings;
using torneTec.PhsExperimentAdapter.Messages;

namespace torneTec.PhsExperimentAdapter;

/// <summary>
/// Board adapter for DS1401.
/// </summary>
public sealed class DS1401ExperimentAdapter : PhsExperimentAdapter
{
    /// <summary>
    /// Automation revisions compared in SetAssignedPlatform; either one, together with the DSDAQ
    /// measurement service, causes the assignment to be reverted.
    /// </summary>
    private const int Mabx2BoardRevision21 = 21;

    private const int Mabx2BoardRevision22 = 22;

    /// <summary>
    /// Boxed InterfaceConnectionType value that SetAssignedPlatform treats as a bus connection.
    /// </summary>
    private const int Mabx1BusConnection = 0;

    /// <summary>
    /// Initializes a new instance of the <see cref="DS1401ExperimentAdapter" /> class.
    /// </summary>
    public DS1401ExperimentAdapter()
    {
        base.SubstituteType = typeof(DS1401Substitute);
        base.AssignmentFacadeType = typeof(DS1401AssignmentFacade);
        // The first delegate is true only while no platform is assigned, and the second mirrors
        // the automation flag. GetPlatformInformation later casts this settings object back to
        // DS1401GeneralSettings.
        GeneralSettingsInternal = new DS1401GeneralSettings(delegate
        {
            if (base.AssignedPlatformInternal != null)
            {
                return false;
            }
            return true;
        }, delegate
        {
            return torneTec.Common.Automation.AutomationFlag.IsAutomated;
        }, this);
        base.ReconnectConcept = new ReactivateCalibrationMeasurementConcept(this);
    }
    public override torneTec.InterfaceDefinitions.PlatformManagement.PfmPlatformType ProvidedPlatformType => torneTec.InterfaceDefinitions.PlatformManagement.PfmPlatformType.PlatformAdapter;

    /// <summary>
    /// True only for exactly one sub variable description whose type equals this board's name,
    /// case-insensitively.
    /// </summary>
    public override bool MatchesSdfPlatformType(string sdfPlatformType, int numberOfSubVariableDescriptions)
    {
        if (numberOfSubVariableDescriptions == 1)
        {
            return sdfPlatformType.Equals("DS1401", StringComparison.CurrentCultureIgnoreCase);
        }
        return false;
    }

    /// <summary>
    /// Lazily creates a single automation facade on the first call and returns it for any node.
    /// </summary>
    public override object NewFacade(torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IHardwareNode node)
    {
        if (base.AutomationFacade == null)
        {
            base.AutomationFacade = new DS1401AutomationFacade(this, delegate
            {
                if (base.AssignedPlatformInternal != null)
                {
                    return false;
                }
                return true;
            }, () => torneTec.Common.Automation.AutomationFlag.IsAutomated);
        }
        return base.AutomationFacade;
    }

    /// <summary>
    /// Status with an assigned platform follows its IsOnline value: 98 when online and 111
    /// otherwise. Without a platform, EnablePlatform defaults to true when no IDeviceProperties2 is
    /// present, so only an explicit false yields 109 and everything else yields 112.
    /// </summary>
    public override object GetInformation(ExtensionInformation information)
    {
        object returnValue;
        if (information != ExtensionInformation.Status)
        {
            if (information == ExtensionInformation.Type)
            {
                returnValue = "MicroAutoBox";
            }
            else
            {
                returnValue = base.GetInformation(information);
            }
        }
        else if (base.AssignedPlatformInternal != null)
        {
            // IsOnline must come back as a boxed bool; unboxing a null result to bool throws.
            if ((bool)base.AssignedPlatformInternal.GetPlatformInformation(torneTec.InterfaceDefinitions.PlatformManagement.PlatformInformation.IsOnline))
            {
                returnValue = 98;
            }
            else
            {
                returnValue = 111;
            }
        }
        else
        {
            torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceProperties2 deviceProperties = base.PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceProperties2;
            object enablePlatform = true;
            if (deviceProperties != null)
            {
                deviceProperties.GetProperty("EnablePlatform", out enablePlatform);
            }
            if (!(bool)enablePlatform)
            {
                returnValue = 109;
            }
            else
            {
                returnValue = 112;
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Adds DisplayStatusInformation to what the platform can answer, and GetPlatformInformation
    /// below serves it.
    /// </summary>
    public override bool HasPlatformInformation(torneTec.InterfaceDefinitions.PlatformManagement.PlatformInformation poInformation)
    {
        if (poInformation == torneTec.InterfaceDefinitions.PlatformManagement.PlatformInformation.DisplayStatusInformation)
        {
            return true;
        }
        return base.HasPlatformInformation(poInformation);
    }

    /// <summary>
    /// The value comes from the settings object built in the constructor; a general settings object
    /// of any other type would make the cast throw.
    /// </summary>
    public override object GetPlatformInformation(torneTec.InterfaceDefinitions.PlatformManagement.PlatformInformation poInformation)
    {
        if (poInformation == torneTec.InterfaceDefinitions.PlatformManagement.PlatformInformation.DisplayStatusInformation)
        {
            return ((DS1401GeneralSettings)GeneralSettingsInternal).DisplayStatusInformation;
        }
        return base.GetPlatformInformation(poInformation);
    }

    /// <summary>
    /// Hidden from the property grid; it yields null when the settings object does not implement
    /// the automation settings interface.
    /// </summary>
    [Browsable(false)]
    public torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings GeneralSettings => GeneralSettingsInternal as torneTec.PlatformManagement.Automation.IPmMABXGeneralSettings;

    [Browsable(true)]
    [LocalizableDisplayName("IDS_DISPLAY_NAME_PLATFORM_TYPE", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
    [LocalizableDescription("IDS_DESCRIPTION_PLATFORM_TYPE", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
    [LocalizableCategory("IDS_CATEGORY_COMMON", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", 90000)]
    [SortOrder(8000)]
    [HelpID(50344028)]
    public string TypeInternal => Properties.Resources.PlatformTypeDS1401;

    /// <summary>
    /// The base assignment always happens first, and the checks below inspect the result and may
    /// revert it. The bus flag only matters when an automation revision is reported, because it is
    /// tested inside that branch. For example, revision 22 over a non-bus connection with DSDAQ is
    /// reverted, and so is revision 20 over connection type 0 with DSDAQ. Revision 21 with any
    /// other measurement service stays assigned.
    /// </summary>
    public override void SetAssignedPlatform(torneTec.InterfaceDefinitions.PlatformManagement.IPlatformObject platform)
    {
        base.SetAssignedPlatform(platform);
        if (base.AssignedPlatformInternal != null)
        {
            bool isBusConnection = false;
            object connectionType = base.AssignedPlatformInternal.GetPlatformInformation(torneTec.InterfaceDefinitions.PlatformManagement.PlatformInformation.InterfaceConnectionType);
            // A null connection type counts as not bus; a non-null value must be a boxed int for
            // the cast.
            if (connectionType != null && (int)connectionType == Mabx1BusConnection)
            {
                isBusConnection = true;
            }
            object mabxPlatformRevision = base.AssignedPlatformInternal.GetPlatformInformation(torneTec.InterfaceDefinitions.PlatformManagement.PlatformInformation.AutomationRevision);
            if (mabxPlatformRevision != null)
            {
                int revision = (int)mabxPlatformRevision;
                if (((revision == Mabx2BoardRevision21 || revision == Mabx2BoardRevision22) | isBusConnection) && GeneralSettingsInternal.MeasurementService == torneTec.PlatformManagement.Automation.MeasurementServiceType.DSDAQ)
                {
                    // The message needs the experiment's display name, which stays empty when no
                    // name provider service is registered. With a null platform no message is
                    // sent, but the unassignment below still runs.
                    if (platform != null)
                    {
                        string displayName = string.Empty;
                        IPlatformNameProvider? platformNameProvider = GetFromServiceProvider<IPlatformNameProvider>();
                        if (platformNameProvider != null)
                        {
                            displayName = platformNameProvider.GetPlatformDisplayName(platform.PoExperimentName);
                        }
                        base.MessageWrapper.SubmitAndForget(new IDS_DSDAQ_NOT_POSSIBLE(displayName));
                    }
                    // Calling the base with null clears the assignment just made without going
                    // through these checks again.
                    base.SetAssignedPlatform(null);
                }
            }
        }
    }

    /// <summary>
    /// The base result is returned unchanged, whether or not the bus assignment below is rewritten.
    /// </summary>
    public override bool Deserialize(object stream)
    {
        bool returnState = base.Deserialize(stream);
        // A stored bus assignment raises a warning and is replaced by an automatic network
        // assignment with no net client, board name or serial number.
        if (base.AssignmentInfo.ConnectionType == torneTec.InterfaceDefinitions.PlatformManagement.PfmInterfaceConnectionType.Bus)
        {
            base.MessageWrapper.Submit(new WarningBusAssignmentNotSupported());
            ((PhsAssignmentFacade)AssignmentFacade).ConnectionType = torneTec.PlatformManagement.Automation.InterfaceConnectionType.Network;
            ((PhsAssignmentFacade)AssignmentFacade).Mode = (torneTec.PlatformManagement.Automation.AssignmentMode)torneTec.InterfaceDefinitions.PlatformManagement.PfmAssignmentMode.Auto;
            AssignmentFacade.AssignmentInfo.NetClient = string.Empty;
            ((PhsAssignmentFacade)AssignmentFacade).BoardName = string.Empty;
            base.AssignmentInfo.Clear();
            ((PhsAssignmentFacade)AssignmentFacade).SerialNumber = 0;
        }
        return returnState;
    }
}
