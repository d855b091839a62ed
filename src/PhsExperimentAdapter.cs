/*
 * Shared base for the board adapters, tying the platform adapter framework to the real-time
 * application, the substitute's COM device and the property grid. Derived adapters set the
 * substitute, assignment facade and general settings types, and implement NewFacade, storing the
 * facade they create in AutomationFacade. HandleApplication loads an application onto the assigned
 * platform and sets the measuring and calibration flags from the outcome.
 * ManageCOMDeviceConnection pushes the assigned platform's identity into the COM device and
 * reconnects it. The remaining members report status and wrap base properties so that failures
 * come back as null instead of exceptions.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using torneTec.ControlDesk.Devices.Raster;
using torneTec.ControlDesk.VariablesManagementInterfaces.Model;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformAdapterObjects.ProgressHelper;
using torneTec.PhsExperimentAdapter.AssignmentFacade;
using torneTec.PhsExperimentAdapter.Automation;
using torneTec.PhsExperimentAdapter.ExperimentFacade;
using torneTec.PhsExperimentAdapter.GeneralSettings;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.PhsExperimentAdapter;

/// <summary>
/// Abstract base class for all platform adapters handling specific board features.
/// </summary>
[WizardPages(SupportedPages.RappidPrototypingVerification)]
public abstract class PhsExperimentAdapter : ExtensionNGBase, INotifyObjectChanged, IFacadeFactory, IRasterServiceProvider
{
    /// <inheritdoc cref="P:torneTec.PlatformAdapterObjects.ExtensionNGBase.AssignmentFacade" />
    [Browsable(false)]
    public new IAssignmentInfoFacade AssignmentFacade => base.AssignmentFacade;
    /// <summary>
    /// Set by the derived NewFacade implementations on first use and returned on later calls.
    /// </summary>
    protected PhsAutomationFacade AutomationFacade { get; set; }

    public abstract object NewFacade(torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IHardwareNode node);

    public PhsExperimentAdapter()
    {
        // Every adapter gets its experiment facade here, before the derived constructor bodies set
        // their own types.
        base.ExperimentFacadeInternal = new PhsExperimentFacade(this);
    }

    /// <inheritdoc />
    public override void HandleApplication(string applicationpath)
    {
        // Runs inside a progress scope for loading the application. Both permission flags are
        // cleared first, so an empty path or a failed load leaves measuring and online calibration
        // disallowed.
        using (new ScopedProgressHelper(ProgressedSubActivities.LoadApplication, base.ProgressHelper, base.AssignedPlatformInternal))
        {
            IsMeasuringAllowed = false;
            IsStartOnlineCalibrationAllowed = false;
            if (string.IsNullOrEmpty(applicationpath))
            {
                return;
            }
            torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces.IRealTimeApplication? runtimeApplication = null;
            DownloadResult downloadResult = base.AssignedPlatformInternal.LoadRealTimeApplication(applicationpath, new ExtensionNGBaseDownloadSteerer(this), out runtimeApplication);
            // The load counts as successful only if it returned an application and the result is
            // not Error; any other result still enables both flags.
            if (runtimeApplication != null && downloadResult != DownloadResult.Error)
            {
                IsMeasuringAllowed = true;
                IsStartOnlineCalibrationAllowed = true;
                torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceProperties2 deviceProperties = base.PoInternalInterfaces as torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceProperties2;
                // EnableDynamicProperties defaults to true when the device properties interface is
                // missing, and the value is handed to the platform's verification helper.
                object enableDynamicProps = true;
                if (deviceProperties != null)
                {
                    deviceProperties.GetProperty("EnableDynamicProperties", out enableDynamicProps);
                }
                if (base.AssignedPlatformInternal != null)
                {
                    base.AssignedPlatformInternal.VerificationHelper.VerificationDynamicPropertiesEnabled = (bool)enableDynamicProps;
                }
            }
        }
    }

    protected override string GetApplicationFileModern()
    {
        // Uses the active variable description of this experiment's platform entry, joining its
        // experiment folder and file name with Path.Combine.
        IVariableDescription activeVariableDescription = base.GetFromServiceProvider<torneTec.ControlDesk.VariablesManagementInterfaces.IVariablesManagement>().ActiveExperiment.Platforms[base.PoExperimentName].ActiveVariableDescription;
        return Path.Combine(activeVariableDescription.ExperimentFolder, activeVariableDescription.FileName);
    }

    /// <inheritdoc />
    protected override void ManageCOMDeviceConnection(bool throwOnConnectFailure)
    {
        // Without a substitute there is no COM device to manage. Otherwise the device is always
        // disconnected first, so it ends up connected only after a successful detection below.
        if (base.SubstituteSingle == null)
        {
            return;
        }
        base.SubstituteSingle.ComDevice.DisconnectDevice();
        if (base.AssignedPlatformInternal != null)
        {
            // An assigned platform that is not an IPlatformInformation leaves the device
            // disconnected and its registry values untouched.
            if (base.AssignedPlatformInternal is IPlatformInformation platformInfo && base.SubstituteSingle != null)
            {
                // The serial number is boxed as uint, so it is unboxed as uint before converting
                // to int; unboxing it directly to int would throw.
                int serialNumber = (int)(uint)platformInfo.GetPlatformInformation(torneTec.InterfaceDefinitions.PlatformManagement.PlatformInformation.SerialNumber);
                base.SubstituteSingle.ComDevice.SetProperty("RegisterSerialNumber", serialNumber);
                string boardName = (string)platformInfo.GetPlatformInformation(torneTec.InterfaceDefinitions.PlatformManagement.PlatformInformation.Name);
                base.SubstituteSingle.ComDevice.SetProperty("RegisterBoardName", boardName);
                base.SubstituteSingle.ComDevice.SetProperty("DevicePropertyPOMName", boardName);
                int portAddress = (int)platformInfo.GetPlatformInformation(torneTec.InterfaceDefinitions.PlatformManagement.PlatformInformation.Port);
                base.SubstituteSingle.ComDevice.SetProperty("RegisterPortAddress", portAddress);
                string ip = (string)platformInfo.GetPlatformInformation(torneTec.InterfaceDefinitions.PlatformManagement.PlatformInformation.IP_Address);
                base.SubstituteSingle.ComDevice.SetProperty("RegisterIPAddress", ip);
                // The interface connection type is written to both connection properties.
                int connectionType = (int)platformInfo.GetPlatformInformation(torneTec.InterfaceDefinitions.PlatformManagement.PlatformInformation.InterfaceConnectionType);
                base.SubstituteSingle.ComDevice.SetProperty("DeviceConnection", connectionType);
                base.SubstituteSingle.ComDevice.SetProperty("RegisterConnectionType", connectionType);
                object detected = null;
                object detectMessage = null;
                object detectDetail = null;
                object isDevelopID = null;
                // Detection reports through the ref arguments. Only a boxed true in detected leads
                // to ConnectDevice, whose stack id then replaces the one from detection.
                int stackId = base.SubstituteSingle.ComDevice.DetectDevice(ref detected, ref detectMessage, ref detectDetail, ref isDevelopID);
                if (typeof(bool) == detected.GetType() && (bool)detected)
                {
                    stackId = base.SubstituteSingle.ComDevice.ConnectDevice();
                }
                // The caller decides whether a failing stack id throws or is handled without
                // throwing.
                if (throwOnConnectFailure)
                {
                    HandleStack(stackId);
                }
                else
                {
                    HandleStackNoThrow(stackId);
                }
            }
        }
        else
        {
            // With no platform assigned, the registry values are reset to zero or empty and the
            // connection type to Bus. No detection or connection is attempted, so the device stays
            // disconnected.
            base.SubstituteSingle.ComDevice.SetProperty("RegisterSerialNumber", 0);
            base.SubstituteSingle.ComDevice.SetProperty("RegisterBoardName", string.Empty);
            base.SubstituteSingle.ComDevice.SetProperty("DevicePropertyPOMName", string.Empty);
            base.SubstituteSingle.ComDevice.SetProperty("RegisterPortAddress", 0);
            base.SubstituteSingle.ComDevice.SetProperty("RegisterIPAddress", string.Empty);
            base.SubstituteSingle.ComDevice.SetProperty("RegisterConnectionType", torneTec.PlatformManagement.Automation.InterfaceConnectionType.Bus);
        }
    }

    /// <summary>
    /// Called when an object has been changed.
    /// </summary>
    /// <remarks>Fires the ObjectChanged event.</remarks>
    public void OnObjectChanged()
    {
        // Raises ObjectChanged with empty event args; nothing happens when no handler is attached.
        if (this.ObjectChanged != null)
        {
            this.ObjectChanged(this, new EventArgs());
        }
    }

    public event ObjectChangedEventHandler ObjectChanged;

    /// <summary>
    /// Type is always reported as available here, and other kinds are left to the base class.
    /// </summary>
    public override bool HasInformation(torneTec.InterfaceDefinitions.CDNGPlatformManagement.ExtensionInformation information)
    {
        bool returnValue = false;
        if (information == torneTec.InterfaceDefinitions.CDNGPlatformManagement.ExtensionInformation.Type)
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
    /// Only Status is computed here: 104 with an assigned platform; otherwise 118 when
    /// EnablePlatform is false, and 120 when it is true or the device properties interface is
    /// missing. Every other kind, Type included, goes to the base. Both derived adapters answer
    /// Status and Type themselves before reaching this method.
    /// </summary>
    public override object GetInformation(torneTec.InterfaceDefinitions.CDNGPlatformManagement.ExtensionInformation information)
    {
        object returnValue = null;
        if (information == torneTec.InterfaceDefinitions.CDNGPlatformManagement.ExtensionInformation.Status)
        {
            if (base.AssignedPlatformInternal != null)
            {
                returnValue = 104;
            }
            else if (!(this.PoInternalInterfaces is torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.IDeviceProperties2 deviceProperties))
            {
                returnValue = 120;
            }
            else
            {
                // The property value must be a boxed bool for the cast below.
                deviceProperties.GetProperty("EnablePlatform", out var enablePlatform);
                if (!(bool)enablePlatform)
                {
                    returnValue = 118;
                }
                else
                {
                    returnValue = 120;
                }
            }
        }
        else
        {
            return base.GetInformation(information);
        }
        return returnValue;
    }

    /// <summary>
    /// Re-declares the base HandleStack as internal so that other types in this assembly can pass a
    /// stack id to it.
    /// </summary>
    internal new void HandleStack(int stackId)
    {
        base.HandleStack(stackId);
    }

    [LocalizableDisplayName("IDS_DISPLAY_NAME_GENERAL_SETTINGS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
    [LocalizableDescription("IDS_DESCRIPTION_GENERAL_SETTINGS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
    [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", 10000)]
    [HelpID(50348032)]
    public PhsGeneralSettings GeneralSettingsInternal
    {
        // Returns the base settings only when they are a PhsGeneralSettings; any other type, or an
        // exception while reading them, yields null.
        get
        {
            try
            {
                return base.GeneralSettingsInternal as PhsGeneralSettings;
            }
            catch (Exception)
            {
                return null;
            }
        }
        set
        {
            base.GeneralSettingsInternal = value;
        }
    }

    [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 80000)]
    [Browsable(true)]
    [HelpID(50491895)]
    public PhsAssignmentFacade AssignmentInternal
    {
        // A missing assignment becomes a caught exception and is reported as null; an assignment
        // of another facade type also yields null.
        get
        {
            try
            {
                if (base.Assignment == null)
                {
                    throw new NullReferenceException(CommonResources.IDS_ACCESS_NOTPOSSIBLE_IF_DISCONNECTED);
                }
            }
            catch (Exception)
            {
                return null;
            }
            return base.Assignment as PhsAssignmentFacade;
        }
    }

    /// <inheritdoc />
    [Browsable(false)]
    public override IPlatformFacade AssignedPlatforms
    {
        // Finds the first hardware node of type ProcessorBoard in the assigned platform's tree and
        // returns its interface property facade. The result is null when the platform is not a
        // hardware tree, no such node exists, the facade has another type, or any step throws.
        get
        {
            try
            {
                IPlatformFacade assignedPlatforms = null;
                if (base.AssignedPlatformInternal is IHardwareTree hardwareTree)
                {
                    IHardwareNode? processorBoard = hardwareTree.FindNodes((IHardwareNode node) => node.HardwareType == "ProcessorBoard").FirstOrDefault();
                    if (processorBoard != null)
                    {
                        assignedPlatforms = processorBoard.GetPropertyFacade(PropertyFacadeType.Interface) as IPlatformFacade;
                    }
                }
                return assignedPlatforms;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
