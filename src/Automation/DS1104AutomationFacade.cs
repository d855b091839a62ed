/*
 * Exposes a DS1104 platform to COM automation clients through IPmDS1104Platform, whose members are
 * implemented here as explicit interface members. Each explicit member first asks the STA invoker
 * whether the call has to move to another thread. If it does, the member wraps a call back into
 * itself and hands that to the invoker. Otherwise it holds an AutomationFlag for the length of the
 * call and delegates to the public or inherited member of the same name. Board details, memory
 * info and general settings are fixed when the facade is constructed, while the assignment is
 * looked up on the owning extension on every read. Clearing the complete flash goes first to the
 * base facade and then to the assigned platform's facade.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using torneTec.PhsExperimentAdapter.BoardDetails;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Automation;
using DEVICELib;
using torneTec.Common.Automation;

namespace torneTec.PhsExperimentAdapter.Automation {
    /// <summary>
    /// IPmDS1104Platform is the default COM interface, so calls made through it land on the
    /// explicit implementations below rather than on the class's public members of the same name.
    /// </summary>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmDS1104Platform))]
    public class DS1104AutomationFacade 
                : PhsAutomationFacade
                , IPmDS1104Platform {
        
        /// <summary>
        /// There is one invoker per facade instance. Every explicit member below checks its
        /// InvokeRequired flag before doing any work and sends cross-thread calls through its Call
        /// overloads.
        /// </summary>
        STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// Created once in the constructor and returned unchanged by the BoardDetails property, so
        /// every caller shares this single instance for the life of the facade.
        /// </summary>
        DS1104BoardDetails boardDetails;

        /// <summary>
        /// Taken from the owner by an as-cast, so it stays null when the owner's GeneralSettings
        /// object is not a DS1104GeneralSettings; the GeneralSettings property then hands out null
        /// instead of throwing.
        /// </summary>
        GeneralSettings.DS1104GeneralSettings generalSettings;

        /// <summary>
        /// Like boardDetails, this is built once per facade and shared by every read of MemoryInfo.
        /// </summary>
        MemoryInfo.DS1104MemoryInfo memoryInfo;

        // ######## CTOR #########################################################################################
        public DS1104AutomationFacade(ExtensionNGBase owner, IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated) : base(owner, isDisconnected, isAutomated) {
            
            // None of the three helpers is reassigned elsewhere in this class. Board details and
            // memory info are new objects for each facade. General settings is the owner's
            // existing object, so changes made through it are visible to the owner as well.
            boardDetails = new DS1104BoardDetails(owner, isDisconnected, isAutomated);

            generalSettings = owner.GeneralSettings as GeneralSettings.DS1104GeneralSettings;

            memoryInfo = new MemoryInfo.DS1104MemoryInfo(owner, isDisconnected, isAutomated);
        }
        // ######## Implementation of inherited methods from class PhsAutomationFacade  ##########################

        protected override Object GetProperty(string identifier) {
            // Returns null for whatever identifier is passed, so this facade supplies no values
            // through this override.
            return null;
        }
        // ######## Implementation of IPmDS1104Platform ##########################################################
        #region IPmDS1104Platform Members
        IPmDS1104MemoryInfo IPmDS1104Platform.MemoryInfo {
            get {
                // When InvokeRequired is true, the getter does no work itself: the lambda reads
                // this same explicit property again, and only the else branch, reached when
                // InvokeRequired is false, touches the data. The same two-branch pattern repeats
                // in every member below.
                if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
                {
                    // A property cannot be converted to a delegate as a method group, so a lambda
                    // is used. The cast to IPmDS1104Platform is needed because an explicit
                    // interface member can only be reached through an interface reference.
                    STAInvoker.STACallWrapper<IPmDS1104MemoryInfo> method = () => ((IPmDS1104Platform)this).MemoryInfo;
                    // The value produced through the invoker is returned to the original caller as
                    // is.
                    return m_STAInvoker.Call(method);
                } else
                    using (new AutomationFlag(true)) {
                        // Inside an explicit implementation, the simple name MemoryInfo binds to
                        // the class's public MemoryInfo property and not to this interface member,
                        // so this returns the memoryInfo field without recursing. The
                        // AutomationFlag is disposed when the using block exits, even if the read
                        // throws.
                        return MemoryInfo;
                    }
            }
        }

        IPmDS1104BoardDetails IPmDS1104Platform.BoardDetails {
            get {
                if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
                {
                    STAInvoker.STACallWrapper<IPmDS1104BoardDetails> method = () => ((IPmDS1104Platform)this).BoardDetails;
                    return m_STAInvoker.Call(method);
                } else
                    using (new AutomationFlag(true)) {
                        // The this qualifier changes nothing about binding: as with MemoryInfo,
                        // this resolves to the public BoardDetails property and returns the field
                        // built in the constructor.
                        return this.BoardDetails;
                    }
            }
        }

        IPmDS1104GeneralSettings IPmDS1104Platform.GeneralSettings {
            get {
                if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
                {
                    STAInvoker.STACallWrapper<IPmDS1104GeneralSettings> method = () => ((IPmDS1104Platform)this).GeneralSettings;
                    return m_STAInvoker.Call(method);
                } else
                    using (new AutomationFlag(true)) {
                        // Returns the generalSettings field through the public property, and that
                        // value is null when the owner's settings were not of the DS1104 type.
                        return GeneralSettings;
                    }
            }
        }

        IPmDS1104Assignment IPmDS1104Platform.Assignment {
            get {
                if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
                {
                    STAInvoker.STACallWrapper<IPmDS1104Assignment> method = () => ((IPmDS1104Platform)this).Assignment;
                    return m_STAInvoker.Call(method);
                } else
                    using (new AutomationFlag(true)) {
                        // Resolves to the public Assignment property, so the assignment facade is
                        // fetched from the owner again on every read rather than cached here.
                        return Assignment;
                    }
            }
        }

        Object IPmDS1104Platform.AssignedPlatform {
            get {
                if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
                {
                    STAInvoker.STACallWrapper<Object> method = () => ((IPmDS1104Platform)this).AssignedPlatform;
                    return m_STAInvoker.Call(method);
                } else
                    using (new AutomationFlag(true)) {
                        // AssignedPlatform, like Name through InventoryInformation below, is not
                        // declared in this class, so these getters delegate to inherited members.
                        // The wrapper adds only the thread switch and the automation flag.
                        return AssignedPlatform;
                    }
            }
        }

        String IPmDS1104Platform.Name {
            get {
                if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
                {
                    STAInvoker.STACallWrapper<String> method = () => ((IPmDS1104Platform)this).Name;
                    return m_STAInvoker.Call(method);
                } else
                    using (new AutomationFlag(true)) {
                        return Name;
                    }
            }
        }

        String IPmDS1104Platform.DisplayName {
            get {
                if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
                {
                    STAInvoker.STACallWrapper<String> method = () => ((IPmDS1104Platform)this).DisplayName;
                    return m_STAInvoker.Call(method);
                } else
                    using (new AutomationFlag(true)) {
                        return DisplayName;
                    }
            }
        }

        String IPmDS1104Platform.UniqueName {
            get {
                if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
                {
                    STAInvoker.STACallWrapper<String> method = () => ((IPmDS1104Platform)this).UniqueName;
                    return m_STAInvoker.Call(method);
                } else
                    using (new AutomationFlag(true)) {
                        return UniqueName;
                    }
            }
        }

        Boolean IPmDS1104Platform.IsAssignable {
            get {
                if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
                {
                    // Boolean and bool are the same type, so STACallWrapper<bool> fits the
                    // member's declared Boolean return.
                    STAInvoker.STACallWrapper<bool> method = () => ((IPmDS1104Platform)this).IsAssignable;
                    return m_STAInvoker.Call(method);
                } else
                    using (new AutomationFlag(true)) {
                        return IsAssignable;
                    }
            }
        }

        ConnectionState IPmDS1104Platform.ConnectionState {
            get {
                if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
                {
                    STAInvoker.STACallWrapper<ConnectionState> method = () => ((IPmDS1104Platform)this).ConnectionState;
                    return m_STAInvoker.Call(method);
                } else
                    using (new AutomationFlag(true)) {
                        // State values such as ConnectionState, CalibrationState and
                        // MeasurementState are read from the inherited property at the moment of
                        // each call, and nothing here caches them.
                        return ConnectionState;
                    }
            }
        }

        Capabilities IPmDS1104Platform.Capabilities {
            get {
                if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
                {
                    STAInvoker.STACallWrapper<Capabilities> method = () => ((IPmDS1104Platform)this).Capabilities;
                    return m_STAInvoker.Call(method);
                } else
                    using (new AutomationFlag(true)) {
                        return Capabilities;
                    }
            }
        }

        PlatformType IPmDS1104Platform.Type {
            get {
                if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
                {
                    STAInvoker.STACallWrapper<PlatformType> method = () => ((IPmDS1104Platform)this).Type;
                    return m_STAInvoker.Call(method);
                } else
                    using (new AutomationFlag(true)) {
                        return Type;
                    }
            }
        }
        

        PlatformCalibrationState IPmDS1104Platform.CalibrationState {
            get {
                if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
                {
                    STAInvoker.STACallWrapper<PlatformCalibrationState> method = () => ((IPmDS1104Platform)this).CalibrationState;
                    return m_STAInvoker.Call(method);
                } else
                    using (new AutomationFlag(true)) {
                        return CalibrationState;
                    }
            }
        }

        PlatformProposedCalibrationState IPmDS1104Platform.ProposedCalibrationState {
            get {
                if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
                {
                    STAInvoker.STACallWrapper<PlatformProposedCalibrationState> method = () => ((IPmDS1104Platform)this).ProposedCalibrationState;
                    return m_STAInvoker.Call(method);
                } else
                    using (new AutomationFlag(true)) {
                        return ProposedCalibrationState;
                    }
            }
        }

        MeasurementState IPmDS1104Platform.MeasurementState {
            get {
                if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
                {
                    STAInvoker.STACallWrapper<MeasurementState> method = () => ((IPmDS1104Platform)this).MeasurementState;
                    return m_STAInvoker.Call(method);
                } else
                    using (new AutomationFlag(true)) {
                        return MeasurementState;
                    }
            }
        }

        IPmRealTimeApplication IPmDS1104Platform.RealTimeApplication {
            get {
                if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
                {
                    STAInvoker.STACallWrapper<IPmRealTimeApplication> method = () => ((IPmDS1104Platform)this).RealTimeApplication;
                    return m_STAInvoker.Call(method);
                } else
                    using (new AutomationFlag(true)) {
                        return RealTimeApplication;
                    }
            }
        }

        Object IPmDS1104Platform.VariableDescriptions {
            get {
                if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
                {
                    STAInvoker.STACallWrapper<Object> method = () => ((IPmDS1104Platform)this).VariableDescriptions;
                    return m_STAInvoker.Call(method);
                } else
                    using (new AutomationFlag(true)) {
                        // VariableDescriptions and ActiveVariableDescription are exposed as
                        // Object, so the interface fixes no type for them; the value is whatever
                        // the inherited member returns.
                        return VariableDescriptions;
                    }
            }
        }

        Object IPmDS1104Platform.ActiveVariableDescription {
            get {
                if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
                {
                    STAInvoker.STACallWrapper<Object> method = () => ((IPmDS1104Platform)this).ActiveVariableDescription;
                    return m_STAInvoker.Call(method);
                } else
                    using (new AutomationFlag(true)) {
                        return ActiveVariableDescription;
                    }
            }
        }

        IPmInventoryInformation IPmDS1104Platform.InventoryInformation {
            get {
                if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
                {
                    STAInvoker.STACallWrapper<IPmInventoryInformation> method = () => ((IPmDS1104Platform)this).InventoryInformation;
                    return m_STAInvoker.Call(method);
                } else
                    using (new AutomationFlag(true)) {
                        return this.InventoryInformation;
                    }
            }
        }

        void IPmDS1104Platform.Connect() {
            if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
            {
                // For void members without arguments, the method group converts directly to
                // STACallWrapperVoid. The target is still this explicit member, so the re-entered
                // call takes the else branch once InvokeRequired is false.
                STAInvoker.STACallWrapperVoid method = ((IPmDS1104Platform)this).Connect;
                m_STAInvoker.Call(method);
            } else
                using (new AutomationFlag(true)) {
                    // Calls the inherited Connect while the automation flag is held. An exception
                    // from it leaves the using block, which disposes the flag, and then reaches
                    // the automation caller.
                    Connect();
                }
        }

        void IPmDS1104Platform.Disconnect() {
            if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
            {
                STAInvoker.STACallWrapperVoid method = ((IPmDS1104Platform)this).Disconnect;
                m_STAInvoker.Call(method);
            } else
                using (new AutomationFlag(true)) {
                    Disconnect();
                }
        }

        void IPmDS1104Platform.LoadRealtimeApplication(String ApplicationFullPath) {
            if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
            {
                STAInvoker.STACallWrapperVoid<String> method = ((IPmDS1104Platform)this).LoadRealtimeApplication;
                // The one-argument wrapper carries the parameter type, and the path is passed to
                // Call alongside the delegate instead of being captured in a closure.
                m_STAInvoker.Call(method, ApplicationFullPath);
            } else
                using (new AutomationFlag(true)) {
                    LoadRealtimeApplication(ApplicationFullPath);
                }
        }

        void IPmDS1104Platform.StopRTP() {
            if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
            {
                STAInvoker.STACallWrapperVoid method = ((IPmDS1104Platform)this).StopRTP;
                m_STAInvoker.Call(method);
            } else
                using (new AutomationFlag(true)) {
                    StopRTP();
                }
        }

        void IPmDS1104Platform.ClearCompleteFlash() {
            if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
            {
                STAInvoker.STACallWrapperVoid method = ((IPmDS1104Platform)this).ClearCompleteFlash;
                m_STAInvoker.Call(method);
            } else
                using (new AutomationFlag(true)) {
                    // ClearCompleteFlash is overridden at the end of this class, so this call runs
                    // that override: the base implementation first, then the assigned platform's
                    // facade.
                    ClearCompleteFlash();
                }
        }

        /// <summary>
        /// Loading to flash is not overridden in this class, so the else branch reaches the
        /// inherited implementation directly.
        /// </summary>
        void IPmDS1104Platform.LoadRealTimeApplicationToFlash(String ApplicationFullPath) {
            if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
            {
                STAInvoker.STACallWrapperVoid<String> method = ((IPmDS1104Platform)this).LoadRealTimeApplicationToFlash;
                m_STAInvoker.Call(method, ApplicationFullPath);
            } else
                using (new AutomationFlag(true)) {
                    LoadRealTimeApplicationToFlash(ApplicationFullPath);
                }
        }

        Boolean IPmDS1104Platform.CanStartOnlineCalibration() {
            if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
            {
                // Value-returning methods can use a method group with STACallWrapper<bool>, unlike
                // the properties above, which need lambdas.
                STAInvoker.STACallWrapper<bool> method = ((IPmDS1104Platform)this).CanStartOnlineCalibration;
                return m_STAInvoker.Call(method);
            } else
                using (new AutomationFlag(true)) {
                    return CanStartOnlineCalibration();
                }
        }

        Boolean IPmDS1104Platform.CanStopOnlineCalibration() {
            if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
            {
                STAInvoker.STACallWrapper<bool> method = ((IPmDS1104Platform)this).CanStopOnlineCalibration;
                return m_STAInvoker.Call(method);
            } else
                using (new AutomationFlag(true)) {
                    return CanStopOnlineCalibration();
                }
        }

        /// <summary>
        /// A caller that checks CanStartOnlineCalibration and then calls StartOnlineCalibration
        /// makes two separate automation calls, each with its own thread check and its own flag.
        /// </summary>
        void IPmDS1104Platform.StartOnlineCalibration() {
            if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
            {
                STAInvoker.STACallWrapperVoid method = ((IPmDS1104Platform)this).StartOnlineCalibration;
                m_STAInvoker.Call(method);
            } else
                using (new AutomationFlag(true)) {
                    StartOnlineCalibration();
                }
        }

        void IPmDS1104Platform.StopOnlineCalibration() {
            if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
            {
                STAInvoker.STACallWrapperVoid method = ((IPmDS1104Platform)this).StopOnlineCalibration;
                m_STAInvoker.Call(method);
            } else
                using (new AutomationFlag(true)) {
                    StopOnlineCalibration();
                }
        }

        Boolean IPmDS1104Platform.CanStartMeasurement() {
            if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
            {
                STAInvoker.STACallWrapper<bool> method = ((IPmDS1104Platform)this).CanStartMeasurement;
                return m_STAInvoker.Call(method);
            } else
                using (new AutomationFlag(true)) {
                    return CanStartMeasurement();
                }
        }

        Boolean IPmDS1104Platform.CanStopMeasurement() {
            if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
            {
                STAInvoker.STACallWrapper<bool> method = ((IPmDS1104Platform)this).CanStopMeasurement;
                return m_STAInvoker.Call(method);
            } else
                using (new AutomationFlag(true)) {
                    return CanStopMeasurement();
                }
        }

        /// <summary>
        /// Measurement start and stop follow the same pattern as online calibration and delegate to
        /// the inherited StartMeasurement and StopMeasurement.
        /// </summary>
        void IPmDS1104Platform.StartMeasurement() {
            if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
            {
                STAInvoker.STACallWrapperVoid method = ((IPmDS1104Platform)this).StartMeasurement;
                m_STAInvoker.Call(method);
            } else
                using (new AutomationFlag(true)) {
                    StartMeasurement();
                }
        }

        void IPmDS1104Platform.StopMeasurement() {
            if (m_STAInvoker.InvokeRequired) // valid only for hardware supporting multiple threads
            {
                STAInvoker.STACallWrapperVoid method = ((IPmDS1104Platform)this).StopMeasurement;
                m_STAInvoker.Call(method);
            } else
                using (new AutomationFlag(true)) {
                    StopMeasurement();
                }
        }

        public IPmDS1104Assignment Assignment {
            get {
                // Read from the owning extension on each access. The as-cast yields null when the
                // assignment facade does not implement IPmDS1104Assignment, so callers have to
                // allow for a null result.
                return this.OwnerExtension.AssignmentFacade as IPmDS1104Assignment;
            }
        }

        public IPmDS1104BoardDetails BoardDetails {
            get {
                // Never null, because the constructor always assigns it with a new object.
                return this.boardDetails;
            }
        }

        public IPmDS1104GeneralSettings GeneralSettings {
            get {
                // May be null; see the as-cast in the constructor.
                return this.generalSettings;
            }
        }

        public IPmDS1104MemoryInfo MemoryInfo {
            get {
                return this.memoryInfo;
            }
        }

        #endregion
        public override InterfaceConnectionType ConnectionType {
            get {
                // Any read of ConnectionType on a DS1104 facade throws NotSupportedException, so
                // code reading it through the base type must not do so for this platform.
                throw new NotSupportedException();
            }
        }

        public override void ClearCompleteFlash() {
            // The base facade's flash clear runs first, and if it throws, the assigned facade is
            // never called. The assigned automation facade must implement
            // IPmRegisteredDS1104Platform, because otherwise the as-cast yields null and the
            // following call throws NullReferenceException.
            base.ClearCompleteFlash();
            (this.OwnerExtension.AssignedAutomationFacade as IPmRegisteredDS1104Platform).ClearCompleteFlash();
        }
    }
}
