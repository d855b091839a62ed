/*
 * Exposes the general settings of a DS1104 platform to COM automation through
 * IPmDS1104GeneralSettings by wrapping settings the class inherits. Every explicit interface
 * member follows one pattern: when m_STAInvoker reports InvokeRequired, the call is handed to it
 * and re-enters the same member; otherwise the inherited value is read or written inside an
 * AutomationFlag scope. Setters call ThrowIfConfigurationNotAllowed before writing, so a refusal
 * recorded in the AppDomain data stops the change and reports the stored reason.
 */
using System;
using System.Windows.Forms;
using torneTec.Common.Automation;
using torneTec.Common.DataTypes;
using torneTec.Common.DesignInformationInterfaces;
using torneTec.InterfaceDefinitions.PlatformManagement.Automation;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation.UI;
using torneTec.PlatformObjects.Common.Resources;

namespace torneTec.PhsExperimentAdapter.GeneralSettings
{
    using System.Runtime.InteropServices;

    using torneTec.PlatformAdapterObjects.PlatformObjects;
    using torneTec.PlatformObjects.Common;
    using torneTec.PhsExperimentAdapter.Automation;

    [ComDefaultInterface(typeof(IPmDS1104GeneralSettings))]
    [ComVisible(true)]
    public class DS1104GeneralSettings : PhsGeneralSettings, IPmDS1104GeneralSettings
    {
        /// <summary>
        /// Hidden from property browsers; it reads and writes the inherited DynamicProperties value
        /// with no thread or configuration check, unlike the interface version below.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool EnableDynamicProperties
        {
            get
            {
                return DynamicProperties;
            }

            set
            {
                DynamicProperties = value;
            }
        }

        bool IPmDS1104GeneralSettings.EnableDynamicProperties
        {
            get
            {
                // Off the required thread the getter is re-run through m_STAInvoker, so the code
                // after this block runs only when no invocation is required.
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<bool>(new STAInvoker.STACallWrapper<bool>(() => ((IPmDS1104GeneralSettings)this).EnableDynamicProperties));
                }
                // The using block releases the AutomationFlag even if the read throws.
                using (new AutomationFlag(true))
                {
                    return EnableDynamicProperties;
                }
            }

            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The setter passes value as the invoker's argument and returns at once, so
                    // the write is not done a second time on this thread.
                    m_STAInvoker.Call<bool>(new STAInvoker.STACallWrapperVoid<bool>(newValue => ((IPmDS1104GeneralSettings)this).EnableDynamicProperties = newValue), value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    // Checked before the write, so a refused configuration leaves the setting
                    // unchanged.
                    ThrowIfConfigurationNotAllowed();
                    EnableDynamicProperties = value;
                }
            }
        }

        OnlineCalibrationBehavior IPmDS1104GeneralSettings.StartOnlineCalibrationBehavior
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<OnlineCalibrationBehavior>(new STAInvoker.STACallWrapper<OnlineCalibrationBehavior>(() => ((IPmDS1104GeneralSettings)this).StartOnlineCalibrationBehavior));
                }
                using (new AutomationFlag(true))
                {
                    return StartOnlineCalibrationBehavior;
                }
            }

            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call<OnlineCalibrationBehavior>(new STAInvoker.STACallWrapperVoid<OnlineCalibrationBehavior>(newValue => ((IPmDS1104GeneralSettings)this).StartOnlineCalibrationBehavior = newValue), value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    ThrowIfConfigurationNotAllowed();
                    StartOnlineCalibrationBehavior = value;
                }
            }
        }

        bool IPmDS1104GeneralSettings.EnableResynchronizePlatform
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<bool>(new STAInvoker.STACallWrapper<bool>(() => ((IPmDS1104GeneralSettings)this).EnableResynchronizePlatform));
                }
                using (new AutomationFlag(true))
                {
                    // base. reads the inherited member directly rather than this interface
                    // property, which would call itself.
                    return base.EnableResynchronizePlatform;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call<bool>(new STAInvoker.STACallWrapperVoid<bool>(newValue => ((IPmDS1104GeneralSettings)this).EnableResynchronizePlatform = newValue), value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    ThrowIfConfigurationNotAllowed();
                    base.EnableResynchronizePlatform = value;
                }
            }
        }       

        bool IPmDS1104GeneralSettings.EnablePlatform
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<bool>(new STAInvoker.STACallWrapper<bool>(() => ((IPmDS1104GeneralSettings)this).EnablePlatform));
                }
                using (new AutomationFlag(true))
                {
                    return base.EnablePlatform;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call<bool>(new STAInvoker.STACallWrapperVoid<bool>(newValue => ((IPmDS1104GeneralSettings)this).EnablePlatform = newValue), value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    ThrowIfConfigurationNotAllowed();
                    base.EnablePlatform = value;
                }
            }
        }

        /// <summary>
        /// The argument travels through the invoker's two-type Call overload. Inside the class, the
        /// unqualified call below binds to the inherited method, not to this explicit
        /// implementation, so it does not recurse.
        /// </summary>
        bool IPmDS1104GeneralSettings.SupportsStartOnlineCalibrationBehavior(OnlineCalibrationBehavior Behavior)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                return m_STAInvoker.Call<bool, OnlineCalibrationBehavior>(new STAInvoker.STACallWrapper<bool, OnlineCalibrationBehavior>(behavior => ((IPmDS1104GeneralSettings)this).SupportsStartOnlineCalibrationBehavior(behavior)), Behavior);
            }
            using (new AutomationFlag(true))
            {
                return SupportsStartOnlineCalibrationBehavior(Behavior);
            }
        }

        /// <summary>
        /// Each instance has its own invoker; as a field initializer it is assigned before the base
        /// constructor runs.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        public DS1104GeneralSettings(IsDisconnectedDelegate disconnected, IsAutomatedDelegate automated, ExtensionNGBase parent)
            :base(disconnected,automated,parent)
        {
        }

        /// <summary>
        /// Reads an object array from the AppDomain slot named below and throws
        /// InvalidOperationException carrying its second element only when the array has exactly
        /// two entries, the first is the boolean false and the second is a non-null string. Every
        /// other case returns silently, for example a missing slot, { true, "x" } or { false, null
        /// }. Being static, it sees the same AppDomain data for every instance.
        /// </summary>
        private static void ThrowIfConfigurationNotAllowed()
        {
            object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
            if (configurationAllowed != null && configurationAllowed.Length == 2 && configurationAllowed[0] is bool && !(bool)configurationAllowed[0])
            {
                string reason = configurationAllowed[1] as string;
                if (reason != null)
                {
                    throw new InvalidOperationException(reason);
                }
            }
        }
    }
}
