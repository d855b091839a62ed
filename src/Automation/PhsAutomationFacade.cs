/*
 * Implements the platform automation members shared by Phs facades on top of BaseAutomation. Most
 * state queries and measurement or calibration commands forward straight to OwnerExtension.
 * Members that need a live target first call ThrowIfNotAccessible with a disconnected message,
 * then work through the extension's assigned platform, cast to the interface the operation needs.
 * The facade owns a PhsInventoryInformation built in the constructor from the same owner and
 * delegates, hands it out as InventoryInformation, and disposes it before base disposal clears the
 * owner. Derived classes must supply ConnectionType.
 */
using System;
using System.Runtime.InteropServices;

using torneTec.PlatformManagement.Foundation.Utils;
using torneTec.PlatformManagement.Foundation.Resources;
using torneTec.CmnDSMDMInterfacesLib;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using IDataAcquisition = torneTec.CmnDSMDMInterfacesLib.IDataAcquisition;
using PlatformCalibrationState = torneTec.PlatformManagement.Automation.PlatformCalibrationState;
using torneTec.InterfaceDefinitions.PlatformManagement.Discovery;
using torneTec.PhsExperimentAdapter.Properties;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformObjects;
using torneTec.PlatformAdapterObjects;
using torneTec.PhsExperimentAdapter.InventoryInformation;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.PlatformManagement.Platforms;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.InterfaceDefinitions.VariableDescriptor;
using torneTec.InterfaceDefinitions.VariableDescriptor.CollectionInterfaceDefinitions;

namespace torneTec.PhsExperimentAdapter.Automation
{
    public abstract class PhsAutomationFacade : BaseAutomation
    {
        #region members
        /// <summary>
        /// Created once in the constructor with the same owner and delegates as this facade, and
        /// disposed in Dispose.
        /// </summary>
        private PhsInventoryInformation inventoryInformation;
        #endregion members

        #region ConnectionType
        public abstract InterfaceConnectionType ConnectionType
        {
            get;
        }
        #endregion

        #region constructor
        public PhsAutomationFacade(ExtensionNGBase owner, IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated) :
            base(owner, isDisconnected, isAutomated)
        {
            inventoryInformation = new PhsInventoryInformation(owner, isDisconnected, isAutomated);
        }
        #endregion constructor

        #region Properties

        #region ActiveVariableDescription

        /// <summary>
        /// Pass-through members like this one do no accessibility check of their own.
        /// </summary>
        public virtual dynamic ActiveVariableDescription
        {
            get
            {
                return OwnerExtension.ActiveVariableDescription;
            }
        }

        #endregion

        #region CalibrationState

        public virtual PlatformCalibrationState CalibrationState
        {
            get
            {
                return OwnerExtension.CalibrationState;
            }
        }

        #endregion

        #region CanStartMeasurement

        public virtual bool CanStartMeasurement()
        {
            return OwnerExtension.CanStartMeasurement();
        }

        #endregion

        #region CanStartOnlineCalibration

        public virtual bool CanStartOnlineCalibration()
        {
            return OwnerExtension.CanStartOnlineCalibration();
        }

        #endregion

        #region CanStopMeasurement

        public virtual bool CanStopMeasurement()
        {
            return OwnerExtension.CanStopMeasurement();
        }

        #endregion

        #region CanStopOnlineCalibration

        public virtual bool CanStopOnlineCalibration()
        {
            return OwnerExtension.CanStopOnlineCalibration();
        }

        #endregion

        #region Capabilities

        public virtual Capabilities Capabilities
        {
            get
            {
                return OwnerExtension.Capabilities;
            }
        }

        #endregion

        #region ClearCompleteFlash
        /// <summary>
        /// Derived facades can override this; the base body only performs the accessibility check.
        /// </summary>
        public virtual void ClearCompleteFlash()
        {
            ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_METHOD_NOT_AVAILABLE_DEVICE_DISCONNECTED));
        }
        #endregion

        #region ClearFlashApplicationMemory
        public virtual void ClearFlashApplicationMemory()
        {
            ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_METHOD_NOT_AVAILABLE_DEVICE_DISCONNECTED));

        }

        #endregion

        #region ClearFlightRecorderMemory
        public virtual void ClearFlightRecorderMemory()
        {
            ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_METHOD_NOT_AVAILABLE_DEVICE_DISCONNECTED));
        }

        #endregion

        #region ClearNonvolatileData
        public virtual void ClearNonvolatileData()
        {
            ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_METHOD_NOT_AVAILABLE_DEVICE_DISCONNECTED));
        }

        #endregion

        #region Connect

        /// <summary>
        /// Connect and Disconnect forward to the extension without a local accessibility check.
        /// </summary>
        public virtual void Connect()
        {
            OwnerExtension.Connect();
        }

        #endregion

        #region ConnectionState

        public virtual ConnectionState ConnectionState
        {
            get
            {
                return OwnerExtension.ConnectionState;
            }
        }

        #endregion

        #region Disconnect

        public virtual void Disconnect()
        {
            OwnerExtension.Disconnect();
        }

        #endregion

        #region DisplayName

        public virtual string DisplayName
        {
            get
            {
                return OwnerExtension.DisplayName;
            }
        }

        #endregion

        #region InventoryInformation
        /// <summary>
        /// Not virtual and unguarded: returns the instance created in the constructor.
        /// </summary>
        public IPmInventoryInformation InventoryInformation
        {
            get
            {
                return inventoryInformation;
            }
        }
        #endregion

        #region IOPlatforms
        public virtual IPmIOPlatforms IOPlatforms
        {
            get
            {
                // After its own check, this getter reads this.AssignedPlatform, which repeats the
                // check and also throws when the configured automation API version is 1.0.
                ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_METHOD_NOT_AVAILABLE_DEVICE_DISCONNECTED));

                if (this.AssignedPlatform != null)
                {
                    try
                    {
                        // Resolved dynamically because the assigned object is typed only as
                        // object; if it has no IOPlatforms member, the binder exception becomes a
                        // property-not-available COMException.
                        return ((dynamic)this.AssignedPlatform).IOPlatforms;
                    }


                    catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
                    {
                        throw new COMException(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                    }
                }
                return null;
            }
        }

        public bool IsAssignable
        {
            get
            {
                throw new COMException(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
            }
        }
        #endregion

        #region LoadRealTimeApplicationToFlash

        public virtual void LoadRealTimeApplicationToFlash(string applicationFullPath)
        {
            ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_METHOD_NOT_AVAILABLE_DEVICE_DISCONNECTED));

            // The assigned platform must implement IRTApplicationSupportingPlatform or the cast
            // throws InvalidCastException; a null return from LoadRTApplication is treated as
            // failure.
            IRTApplicationSupportingPlatform myplatform = (IRTApplicationSupportingPlatform)OwnerExtension.AssignedPlatformInternal;
            // AddToTarget is what separates this from LoadRealtimeApplication, which passes
            // LoadToTarget with the same path and failure handling.
            if (myplatform.LoadRTApplication(applicationFullPath, LoadOption.AddToTarget) == null)
            {
                throw new System.Exception();
            }
        }

        #endregion

        #region LoadRealtimeApplication

        public virtual void LoadRealtimeApplication(string applicationFullPath)
        {
            ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_METHOD_NOT_AVAILABLE_DEVICE_DISCONNECTED));

            IRTApplicationSupportingPlatform myplatform = (IRTApplicationSupportingPlatform)OwnerExtension.AssignedPlatformInternal;
            if (myplatform.LoadRTApplication(applicationFullPath, LoadOption.LoadToTarget) == null)
            {
                throw new System.Exception();
            }
        }

        #endregion

        #region MeasurementState

        public virtual MeasurementState MeasurementState
        {
            get
            {
                return OwnerExtension.MeasurementState;
            }
        }

        #endregion

        #region Name

        public virtual string Name
        {
            get
            {
                return OwnerExtension.Name;
            }
        }

        #endregion

        #region NetClient

        public virtual string NetClient
        {
            get
            {
                // Like the other guarded property getters except IOPlatforms, this uses the
                // not-readable-while-disconnected message rather than the method-not-available
                // one.
                ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));

                IPlatformInformation platformInformation = OwnerExtension.AssignedPlatformInternal as IPlatformInformation;

                // Returns the COM_ADDRESS entry as a string; a value of another type yields null
                // because of the as cast.
                return platformInformation.GetPlatformInformation(PlatformInformation.COM_ADDRESS) as string;
            }
        }

        #endregion

        #region ProposedCalibrationState

        public virtual PlatformProposedCalibrationState ProposedCalibrationState
        {
            get
            {
                return OwnerExtension.ProposedCalibrationState;
            }
        }

        #endregion

        #region RealTimeApplication

        public virtual IPmRealTimeApplication RealTimeApplication
        {
            get
            {
                ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));

                // Expects the extension's assigned automation facade to be a
                // PhsBasePlatformNGAutomation and reads its real-time application.
                return (OwnerExtension.AssignedAutomationFacade as PhsBasePlatformNGAutomation).RealTimeApplication;
            }
        }

        #endregion

        #region StartMeasurement

        public virtual void StartMeasurement()
        {
            OwnerExtension.StartMeasurement();
        }

        #endregion

        #region StartOnlineCalibration

        public virtual void StartOnlineCalibration()
        {
            OwnerExtension.StartOnlineCalibration();
        }

        #endregion

        #region StopMeasurement

        public virtual void StopMeasurement()
        {
            OwnerExtension.StopMeasurement();
        }

        #endregion

        #region StopOnlineCalibration

        public virtual void StopOnlineCalibration()
        {
            OwnerExtension.StopOnlineCalibration();
        }

        #endregion

        #region StopRTP
        public virtual void StopRTP()
        {
            ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_METHOD_NOT_AVAILABLE_DEVICE_DISCONNECTED));

            // The cast requires the assigned platform to implement
            // INonControllableRTApplicationSupportingPlatform, otherwise InvalidCastException is
            // thrown.
            INonControllableRTApplicationSupportingPlatform myPlatform = (INonControllableRTApplicationSupportingPlatform)OwnerExtension.AssignedPlatformInternal;
            myPlatform.StopRtp();
        }
        #endregion

        #region Type
        public virtual PlatformType Type
        {
            get
            {
                // The enum cast maps by underlying numeric value, not by name.
                return (PlatformType)OwnerExtension.ProvidedPlatformType;
            }
        }

        #endregion

        #region UniqueName

        public virtual string UniqueName
        {
            get
            {
                ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));

                return OwnerExtension.UniqueName;
            }
        }

        #endregion

        #region AssignedPlatform

        public virtual object AssignedPlatform
        {
            get
            {
                ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
                // The settings provider is looked up as a feature of the extension, so the
                // extension must be a BasePlatform for this cast.
                IProductSettingsProviderInternal productSettingProvider = ((BasePlatform)OwnerExtension).FeatureManager.GetFeature(PlatformManagementConstants.ProductSettingsProvider) as IProductSettingsProviderInternal;
                if (productSettingProvider != null)
                {
                    // The API version setting defaults to "2.0" when unset; "1.0" in any letter
                    // case rejects the call, and any other value returns the extension's assigned
                    // automation facade.
                    if ((productSettingProvider.ReadSetting(PlatformManagementSettings.SectionGeneralSettings, PlatformManagementSettings.SettingPlatformAutomationAPIVersion, "2.0", typeof(string))?.ToString()).Equals("1.0", StringComparison.InvariantCultureIgnoreCase))
                    {
                        throw new COMException(torneTec.PlatformAdapterObjects.Properties.Resources.IDS_API_VERSION1_NOT_SUPPORTED);
                    }

                    return OwnerExtension.AssignedAutomationFacade;
                }
                else
                {
                    // Without a product settings provider no facade is returned and
                    // NotImplementedException is thrown.
                    throw new NotImplementedException();
                }
            }
        }

        #endregion

        #region UploadFlightRecorderData
        public virtual void UploadFlightRecorderData()
        {
            // This check uses the owner's assigned platform instead of the disconnection delegate:
            // with nothing assigned the call fails with the disconnected message.
            if (((IPlatformAssignment2)OwnerPlatform).AssignedPlatform != null)
            {
                
                IPlatformObject refPlatform = ((IPlatformAssignment2)this.OwnerPlatform).AssignedPlatform;
                Object objProc = ((IPlatformInformation)refPlatform).GetPlatformInformation(PlatformInformation.BOARD_STATE);
                // Upload is allowed only while the board state is WorkerProcessorStopped or
                // WorkerProcessorRunning; any other state throws the stop-RTP-first message.
                if ((ProcessorState)objProc == ProcessorState.WorkerProcessorStopped || (ProcessorState)objProc == ProcessorState.WorkerProcessorRunning)
                {
                    IDSMeasurementFlightRecorderUpload frUpload = OwnerExtension.GetFromServiceProvider<IDSMeasurementFlightRecorderUpload>();
                    string boardName = (string)((IPlatformInformation)refPlatform).GetPlatformInformation(PlatformInformation.BOARD);
                    string netAddress = (string)((IPlatformInformation)refPlatform).GetPlatformInformation(PlatformInformation.COM_ADDRESS);
                    (refPlatform as BasePlatformNG).VerificationHelper.VerificationEnabled = false;

                    // Verification was switched off just before this block; the finally block
                    // stops the RTP through the download manager and switches verification back
                    // on, whether the upload succeeded, failed with a COMException or threw
                    // anything else.
                    try
                    {
                        frUpload.Upload(boardName, netAddress);
                    }
                    catch (COMException e)
                    {
                        // A COMException is not rethrown; its error code goes to the extension's
                        // HandleStack instead, while other exceptions propagate after the finally
                        // block.
                        OwnerExtension.HandleStack(e.ErrorCode);
                    }
                    
                    finally
                    {
                        ((PhsDownloadManager)(refPlatform as BasePlatformNG).DownloadManager).StopRtp();
                        (refPlatform as BasePlatformNG).VerificationHelper.VerificationEnabled = true;
                        
                    }


                }
                else throw new COMException(Resources.IDS_EXCEPTION_STOPRTP_FIRST);

            }
            else
                throw new COMException(CommonResources.IDS_EXCEPT_METHOD_NOT_AVAILABLE_DEVICE_DISCONNECTED);        
        }
        #endregion

        #region VariableDescriptions

        public virtual dynamic VariableDescriptions
        {
            get
            {
                return OwnerExtension.VariableDescriptions;
            }
        }
        #endregion

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The inventory object is disposed whenever this facade is not yet disposed,
            // regardless of disposing, and before base disposal clears the owner.
            if (!Disposed)
            {
                this.inventoryInformation.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
