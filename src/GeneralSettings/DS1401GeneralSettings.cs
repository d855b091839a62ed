/*
 * Exposes general settings to automation clients through the explicit IPmMABXGeneralSettings
 * implementation. The public overrides only re-attach property-grid attributes and forward to the
 * base class. Each interface member follows one path. If m_STAInvoker reports InvokeRequired, the
 * call is wrapped in a delegate that re-enters the same interface member and is handed to
 * m_STAInvoker.Call. Otherwise the work runs inside an AutomationFlag(true) scope, and setters
 * first consult the AppDomain entry ConfigurationAllowed and throw before writing when it vetoes
 * the change. Every read and write ends on a public or base member, so the values themselves are
 * held by PhsGeneralSettings and its base.
 */
using System;
using System.ComponentModel;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Automation;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Common.Automation;
using System.Runtime.InteropServices;

namespace torneTec.PhsExperimentAdapter.GeneralSettings
{
    ///<summary>
    ///Provides the platform specific general settings based on <see cref="PhsGeneralSettings"/> and exposes them via automation.
    ///</summary>
    [ComVisible(true), ComDefaultInterface(typeof(IPmMABXGeneralSettings))]
    public class DS1401GeneralSettings : PhsGeneralSettings, IPmMABXGeneralSettings
    {
        /// <summary>
        /// Helper to execute calls on STA thread.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// Constructor to initialize the object with the parent object and callbacks to check <br />
        /// if an object is connected or configuration is allowed at the time. The callbacks are <br />
        /// delivered by the parent object derived from ExtensionNGBase.
        /// </summary>
        /// <param name="disconnected">Callback to check if an object is connected at the time.</param>
        /// <param name="automated">Callback to check if configuartion is allowed at the time.</param>
        /// <param name="parent">Object providing the callback.</param>
        public DS1401GeneralSettings(IsDisconnectedDelegate disconnected, IsAutomatedDelegate automated, torneTec.PlatformAdapterObjects.ExtensionNGBase parent)
            : base(disconnected, automated, parent)
        {
        }

        #region Overridden properties
        /// <summary>
        /// Re-declares the inherited property only to attach grid metadata. DependencyInvokeBinding
        /// names GeneralSettingsModeEditable, which PhsGeneralSettings computes from
        /// IsDisconnected(), so this entry is tied to the disconnected state.
        /// </summary>
        [Browsable(true), DependencyInvokeBinding("GeneralSettingsModeEditable", true)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_DISPLAY_STATUS_INFORMATION", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_DISPLAY_STATUS_INFORMATION", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", 10000)]
        [SortOrder(-10300)]
        [HelpID(50344008)]
        public override bool DisplayStatusInformation
        {

            get
            {
                return base.DisplayStatusInformation;
            }

            set
            {
                // This override adds no check or notification of its own; whatever the base setter
                // does is the whole behaviour.
                base.DisplayStatusInformation = value;
            }
        }

        /// <summary>
        /// Uses RestrictedEnumUITypeEditor. PhsGeneralSettings implements IRestrictEnumeration, and
        /// its IsValidEnumValue accepts only ResetCalibration, MakeFlash, MakeVolatile and the two
        /// TransferSegmentFromTarget values for this property name.
        /// </summary>
        [Browsable(true), DependencyInvokeBinding("GeneralSettingsModeEditable", true)]
        [Editor(typeof(RestrictedEnumUITypeEditor), typeof(System.Drawing.Design.UITypeEditor)),
        LocalizableDisplayName("IDS_DISPLAY_NAME_RESUME_ONLINE_CALIBRATION_BEHAVIOUR", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_RESUME_ONLINE_CALIBRATION_BEHAVIOUR", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", 10000)]
        [SortOrder(-10500)]
        [HelpID(50344006)]
        public override OnlineCalibrationBehavior ResumeOnlineCalibrationBehavior
        {
            get
            {
                return base.ResumeOnlineCalibrationBehavior;
            }
            set
            {
                // Pure pass-through; the restriction to five values lives in IsValidEnumValue, not
                // in this setter, so a value outside that set is not rejected here.
                base.ResumeOnlineCalibrationBehavior = value;
            }
        }

        /// <summary>
        /// Unlike the other overrides here, its DependencyInvokeBinding names
        /// MeasurementServiceCmbEnabled instead of GeneralSettingsModeEditable. Its category also
        /// carries -10000 where the others use 10000.
        /// </summary>
        [Browsable(true)]
        [Editor(typeof(RestrictedEnumUITypeEditor), typeof(System.Drawing.Design.UITypeEditor)),
        LocalizableDisplayName("IDS_DISPLAY_NAME_MEASUREMENT_SERVICE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_MEASUREMENT_SERVICE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", -10000)]
        [SortOrder(-10550)]
        [DependencyInvokeBinding("MeasurementServiceCmbEnabled", true)]
        [HelpID(50344074)]
        public override MeasurementServiceType MeasurementService
        {
            get
            {
                return base.MeasurementService;
            }
            set
            {
                base.MeasurementService = value;
            }
        }

        #endregion

        #region GUI-unique properties

        /// <summary>
        /// Hidden from the grid, so only DynamicProperties from PhsGeneralSettings is shown there.
        /// This alias reads and writes that same value and is the target that the interface member
        /// EnableDynamicProperties forwards to.
        /// </summary>
        [Browsable(false)]
        public bool EnableDynamicProperties
        {
            get { return DynamicProperties; }
            set { DynamicProperties = value; }
        }
        #endregion

        #region Interface IPmMABXGeneralSettings implementation

        /// <summary>
        /// Explicit interface implementation, reachable only through an IPmMABXGeneralSettings
        /// reference. Inside it, this.MeasurementService resolves to the public override above, not
        /// back to this member, so there is no self-recursion on the direct path.
        /// </summary>
        MeasurementServiceType IPmMABXGeneralSettings.MeasurementService
        {
            get
            {
                // When InvokeRequired is true, the lambda re-enters this same interface getter
                // through the cast, and m_STAInvoker.Call runs it and returns its result. The flag
                // scope below is therefore entered only from inside that call, not directly on
                // this path.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<MeasurementServiceType> del = new STAInvoker.STACallWrapper<MeasurementServiceType>(() => (this as IPmMABXGeneralSettings).MeasurementService);
                    return m_STAInvoker.Call(del);
                }

                // The flag is held only for the duration of the read and is disposed by using even
                // if the getter throws.
                using (AutomationFlag af = new AutomationFlag(true))
                {
                    return this.MeasurementService;
                }
            }
            set
            {
                // Same redirection for writes: the value travels as the argument of the void
                // wrapper, and the return stops this path from also performing the write a second
                // time.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<MeasurementServiceType> del = new STAInvoker.STACallWrapperVoid<MeasurementServiceType>(v => (this as IPmMABXGeneralSettings).MeasurementService = v);
                    m_STAInvoker.Call(del, value);
                    return;
                }

                using (AutomationFlag af = new AutomationFlag(true))
                {
                    // Vetoes the write only when the AppDomain data under this key is an object[]
                    // of exactly two items, the first the bool false and the second a string. For
                    // example {false, "busy"} throws with message busy, while null, {true, "x"},
                    // {false, 5} or a three-item array let the write through.
                    if ((AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") is object[] data) &&
                        (data.Length == 2) &&
                        (data[0] is bool) &&
                        ((bool)data[0] == false) &&
                        (data[1] is string))
                    {
                        // Thrown before the assignment, so a rejected write leaves the stored
                        // value unchanged; the AutomationFlag is still disposed by the using
                        // block.
                        throw (new InvalidOperationException((string)data[1]));
                    }

                    // Goes through the public override, which only forwards to the base setter.
                    this.MeasurementService = value;
                }
            }
        }

        /// <summary>
        /// Same dispatch, flag and veto handling as MeasurementService. Reads and writes go through
        /// the hidden EnableDynamicProperties alias, so they end on DynamicProperties.
        /// </summary>
        bool IPmMABXGeneralSettings.EnableDynamicProperties
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<bool> del = new STAInvoker.STACallWrapper<bool>(() => (this as IPmMABXGeneralSettings).EnableDynamicProperties);
                    return m_STAInvoker.Call(del);
                }

                using (AutomationFlag af = new AutomationFlag(true))
                {
                    return this.EnableDynamicProperties;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<bool> del = new STAInvoker.STACallWrapperVoid<bool>(v => (this as IPmMABXGeneralSettings).EnableDynamicProperties = v);
                    m_STAInvoker.Call(del, value);
                    return;
                }

                using (AutomationFlag af = new AutomationFlag(true))
                {
                    // The same ConfigurationAllowed check is repeated verbatim in every setter of
                    // this interface, so a change to the veto format must be made in each copy.
                    if ((AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") is object[] data) &&
                        (data.Length == 2) &&
                        (data[0] is bool) &&
                        ((bool)data[0] == false) &&
                        (data[1] is string))
                    {
                        throw (new InvalidOperationException((string)data[1]));
                    }

                    this.EnableDynamicProperties = value;
                }
            }
        }

        /// <summary>
        /// StartOnlineCalibrationBehavior is not overridden in this class, so both accessors land
        /// directly on the inherited member. IsValidEnumValue restricts it to the same five values
        /// as ResumeOnlineCalibrationBehavior.
        /// </summary>
        OnlineCalibrationBehavior IPmMABXGeneralSettings.StartOnlineCalibrationBehavior
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<OnlineCalibrationBehavior> del = new STAInvoker.STACallWrapper<OnlineCalibrationBehavior>(() => (this as IPmMABXGeneralSettings).StartOnlineCalibrationBehavior);
                    return m_STAInvoker.Call(del);
                }

                using (AutomationFlag af = new AutomationFlag(true))
                {
                    return this.StartOnlineCalibrationBehavior;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<OnlineCalibrationBehavior> del = new STAInvoker.STACallWrapperVoid<OnlineCalibrationBehavior>(v => (this as IPmMABXGeneralSettings).StartOnlineCalibrationBehavior = v);
                    m_STAInvoker.Call(del, value);
                    return;
                }

                using (AutomationFlag af = new AutomationFlag(true))
                {
                    if ((AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") is object[] data) &&
                        (data.Length == 2) &&
                        (data[0] is bool) &&
                        ((bool)data[0] == false) &&
                        (data[1] is string))
                    {
                        throw (new InvalidOperationException((string)data[1]));
                    }

                    this.StartOnlineCalibrationBehavior = value;
                }
            }
        }

        /// <summary>
        /// Forwards to the public override of ResumeOnlineCalibrationBehavior, which in turn
        /// forwards to the base.
        /// </summary>
        OnlineCalibrationBehavior IPmMABXGeneralSettings.ResumeOnlineCalibrationBehavior
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<OnlineCalibrationBehavior> del = new STAInvoker.STACallWrapper<OnlineCalibrationBehavior>(() => (this as IPmMABXGeneralSettings).ResumeOnlineCalibrationBehavior);
                    return m_STAInvoker.Call(del);
                }

                using (AutomationFlag af = new AutomationFlag(true))
                {
                    return this.ResumeOnlineCalibrationBehavior;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<OnlineCalibrationBehavior> del = new STAInvoker.STACallWrapperVoid<OnlineCalibrationBehavior>(v => (this as IPmMABXGeneralSettings).ResumeOnlineCalibrationBehavior = v);
                    m_STAInvoker.Call(del, value);
                    return;
                }

                using (AutomationFlag af = new AutomationFlag(true))
                {
                    if ((AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") is object[] data) &&
                        (data.Length == 2) &&
                        (data[0] is bool) &&
                        ((bool)data[0] == false) &&
                        (data[1] is string))
                    {
                        throw (new InvalidOperationException((string)data[1]));
                    }

                    this.ResumeOnlineCalibrationBehavior = value;
                }
            }
        }

        /// <summary>
        /// Inherited member, not overridden here. IsValidEnumValue accepts only
        /// LastOnlineCalibration for this property name.
        /// </summary>
        AutomaticReconnectBehavior IPmMABXGeneralSettings.AutomaticReconnectBehavior
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<AutomaticReconnectBehavior> del = new STAInvoker.STACallWrapper<AutomaticReconnectBehavior>(() => (this as IPmMABXGeneralSettings).AutomaticReconnectBehavior);
                    return m_STAInvoker.Call(del);
                }

                using (AutomationFlag af = new AutomationFlag(true))
                {
                    return this.AutomaticReconnectBehavior;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<AutomaticReconnectBehavior> del = new STAInvoker.STACallWrapperVoid<AutomaticReconnectBehavior>(v => (this as IPmMABXGeneralSettings).AutomaticReconnectBehavior = v);
                    m_STAInvoker.Call(del, value);
                    return;
                }

                using (AutomationFlag af = new AutomationFlag(true))
                {
                    if ((AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") is object[] data) &&
                        (data.Length == 2) &&
                        (data[0] is bool) &&
                        ((bool)data[0] == false) &&
                        (data[1] is string))
                    {
                        throw (new InvalidOperationException((string)data[1]));
                    }

                    this.AutomaticReconnectBehavior = value;
                }
            }
        }

        /// <summary>
        /// Forwards to the public override, whose grid entry is bound to
        /// GeneralSettingsModeEditable.
        /// </summary>
        bool IPmMABXGeneralSettings.DisplayStatusInformation
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<bool> del = new STAInvoker.STACallWrapper<bool>(() => (this as IPmMABXGeneralSettings).DisplayStatusInformation);
                    return m_STAInvoker.Call(del);
                }

                using (AutomationFlag af = new AutomationFlag(true))
                {
                    return this.DisplayStatusInformation;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<bool> del = new STAInvoker.STACallWrapperVoid<bool>(v => (this as IPmMABXGeneralSettings).DisplayStatusInformation = v);
                    m_STAInvoker.Call(del, value);
                    return;
                }

                using (AutomationFlag af = new AutomationFlag(true))
                {
                    if ((AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") is object[] data) &&
                        (data.Length == 2) &&
                        (data[0] is bool) &&
                        ((bool)data[0] == false) &&
                        (data[1] is string))
                    {
                        throw (new InvalidOperationException((string)data[1]));
                    }

                    this.DisplayStatusInformation = value;
                }
            }
        }

        /// <summary>
        /// Inherited and not overridden; this class adds no grid metadata for it, only the
        /// automation access with the usual dispatch and veto.
        /// </summary>
        bool IPmMABXGeneralSettings.EnableResynchronizePlatform
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<bool> del = new STAInvoker.STACallWrapper<bool>(() => (this as IPmMABXGeneralSettings).EnableResynchronizePlatform);
                    return m_STAInvoker.Call(del);
                }

                using (AutomationFlag af = new AutomationFlag(true))
                {
                    return this.EnableResynchronizePlatform;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<bool> del = new STAInvoker.STACallWrapperVoid<bool>(v => (this as IPmMABXGeneralSettings).EnableResynchronizePlatform = v);
                    m_STAInvoker.Call(del, value);
                    return;
                }

                using (AutomationFlag af = new AutomationFlag(true))
                {
                    if ((AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") is object[] data) &&
                        (data.Length == 2) &&
                        (data[0] is bool) &&
                        ((bool)data[0] == false) &&
                        (data[1] is string))
                    {
                        throw (new InvalidOperationException((string)data[1]));
                    }

                    this.EnableResynchronizePlatform = value;
                }
            }
        }

        /// <summary>
        /// Unlike the other properties, both accessors call base.EnablePlatform explicitly. This is
        /// a non-virtual call, so any override of EnablePlatform in this class or a subclass is
        /// bypassed.
        /// </summary>
        bool IPmMABXGeneralSettings.EnablePlatform
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<bool> del = new STAInvoker.STACallWrapper<bool>(() => (this as IPmMABXGeneralSettings).EnablePlatform);
                    return m_STAInvoker.Call(del);
                }

                using (AutomationFlag af = new AutomationFlag(true))
                {
                    return base.EnablePlatform;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<bool> del = new STAInvoker.STACallWrapperVoid<bool>(v => (this as IPmMABXGeneralSettings).EnablePlatform = v);
                    m_STAInvoker.Call(del, value);
                    return;
                }

                using (AutomationFlag af = new AutomationFlag(true))
                {
                    if ((AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") is object[] data) &&
                        (data.Length == 2) &&
                        (data[0] is bool) &&
                        ((bool)data[0] == false) &&
                        (data[1] is string))
                    {
                        throw (new InvalidOperationException((string)data[1]));
                    }

                    base.EnablePlatform = value;
                }
            }
        }

        /// <summary>
        /// The method group of this interface method is wrapped, so Call passes Behavior back into
        /// this same method. The this. call below binds to the inherited public method, because an
        /// explicit implementation cannot be called through this.
        /// </summary>
        bool IPmMABXGeneralSettings.SupportsStartOnlineCalibrationBehavior(OnlineCalibrationBehavior Behavior)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<bool, OnlineCalibrationBehavior> del = new STAInvoker.STACallWrapper<bool, OnlineCalibrationBehavior>((this as IPmMABXGeneralSettings).SupportsStartOnlineCalibrationBehavior);
                return m_STAInvoker.Call(del, Behavior);
            }

            using (AutomationFlag af = new AutomationFlag(true))
            {
                return this.SupportsStartOnlineCalibrationBehavior(Behavior);
            }
        }

        /// <summary>
        /// Same as the start variant, except that the final call uses base., which bypasses any
        /// override of SupportsResumeOnlineCalibrationBehavior in this class or a subclass.
        /// </summary>
        bool IPmMABXGeneralSettings.SupportsResumeOnlineCalibrationBehavior(OnlineCalibrationBehavior Behavior)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<bool, OnlineCalibrationBehavior> del = new STAInvoker.STACallWrapper<bool, OnlineCalibrationBehavior>((this as IPmMABXGeneralSettings).SupportsResumeOnlineCalibrationBehavior);
                return m_STAInvoker.Call(del, Behavior);
            }

            using (AutomationFlag af = new AutomationFlag(true))
            {
                return base.SupportsResumeOnlineCalibrationBehavior(Behavior);
            }
        }
        #endregion
    }
}
