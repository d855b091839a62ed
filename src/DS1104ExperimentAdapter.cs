/*
 * Adapts one board type to the experiment platform layer, building on PhsExperimentAdapter. The
 * constructor fixes the substitute and assignment facade types and builds the general settings.
 * The overrides decide which variable description matches, hand out one shared automation facade,
 * and report status and type information. Status depends on whether a platform is assigned and, if
 * none is, on the EnablePlatform device property.
 */
using System;
using System.ComponentModel;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.PhsExperimentAdapter;

/// <summary>
/// Board adapter for DS1104.
/// </summary>
public sealed class DS1104ExperimentAdapter : PhsExperimentAdapter
{
    public DS1104ExperimentAdapter()
    {
        base.SubstituteType = typeof(DS1104Substitute);
        base.AssignmentFacadeType = typeof(torneTec.PhsExperimentAdapter.AssignmentFacade.DS1104AssignmentFacade);
        // Both delegates read state each time they are invoked, not at construction. The first
        // yields true only while no platform is assigned, and the second passes through the global
        // automation flag.
        GeneralSettingsInternal = new torneTec.PhsExperimentAdapter.GeneralSettings.DS1104GeneralSettings(delegate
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
    }

    public override torneTec.InterfaceDefinitions.PlatformManagement.PfmPlatformType ProvidedPlatformType => torneTec.InterfaceDefinitions.PlatformManagement.PfmPlatformType.DeviceAdapter;

    /// <summary>
    /// Matches only when there is exactly one sub variable description and the type string equals
    /// the board name, ignoring case under the current culture. With two descriptions, even an
    /// equal string gives false.
    /// </summary>
    public override bool MatchesSdfPlatformType(string sdfPlatformType, int numberOfSubVariableDescriptions)
    {
        if (numberOfSubVariableDescriptions == 1)
        {
            return sdfPlatformType.Equals("DS1104", StringComparison.CurrentCultureIgnoreCase);
        }
        return false;
    }

    /// <summary>
    /// The node argument is not used. The first call creates the automation facade with the same
    /// two state delegates as the settings, and every later call returns that same instance.
    /// </summary>
    public override object NewFacade(torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IHardwareNode node)
    {
        if (base.AutomationFacade == null)
        {
            base.AutomationFacade = new torneTec.PhsExperimentAdapter.Automation.DS1104AutomationFacade(this, delegate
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
    /// Status and Type are answered here and every other kind goes to the base, which itself
    /// answers Type and defers the rest.
    /// </summary>
    public override bool HasInformation(ExtensionInformation information)
    {
        bool returnValue = false;
        if (information == ExtensionInformation.Status || information == ExtensionInformation.Type)
        {
            returnValue = true;
        }
        else
        {
            returnValue = base.HasInformation(information);
        }
        return returnValue;
    }

    /// <summary>
    /// Status with an assigned platform ends at 100. With no platform assigned, EnablePlatform is
    /// read from the device properties and defaults to true when PoInternalInterfaces is not an
    /// IDeviceProperties2. False then gives 105, and true or a missing interface gives 108.
    /// </summary>
    public override object GetInformation(ExtensionInformation information)
    {
        object returnValue = 100;
        if (information != ExtensionInformation.Status)
        {
            if (information == ExtensionInformation.Type)
            {
                returnValue = "DS1104 R&D Controller Board";
            }
            else
            {
                returnValue = base.GetInformation(information);
            }
        }
        else if (base.AssignedPlatformInternal == null)
        {
            torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceProperties2 deviceProperties = base.PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceProperties2;
            object enablePlatform = true;
            if (deviceProperties != null)
            {
                // The value written to enablePlatform is unboxed as bool below, so the property
                // must hold a boolean.
                deviceProperties.GetProperty("EnablePlatform", out enablePlatform);
            }
            if (!(bool)enablePlatform)
            {
                returnValue = 105;
            }
            else
            {
                returnValue = 108;
            }
        }
        else
        {
            returnValue = 100;
        }
        return returnValue;
    }

    [Browsable(true)]
    [LocalizableDisplayName("IDS_DISPLAY_NAME_PLATFORM_TYPE", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
    [LocalizableDescription("IDS_DESCRIPTION_PLATFORM_TYPE", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
    [LocalizableCategory("IDS_CATEGORY_COMMON", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", 90000)]
    [SortOrder(8000)]
    [HelpID(50344028)]
    public string TypeInternal => Properties.Resources.PlatformTypeDS1104;
}
