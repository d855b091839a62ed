/*
 * Exposes a DS1006 board's L2 cache, global RAM and flash EPROM sizes to COM automation clients.
 * Each interface getter first checks its STAInvoker and, if a hop is required, routes the call
 * through it; otherwise it reads the class's own property of the same name inside an
 * AutomationFlag scope. GetProperty resolves a property name by reading the owner extension's
 * assigned automation facade as an IPmDS1006Platform.
 */
using System;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Automation;
using torneTec.Common.Automation;
using Adapt = torneTec.PlatformAdapterObjects;
using Auto = torneTec.PlatformManagement.Automation;
using Adstub = torneTec.PlatformAdapterObjects.StubObjects;

namespace torneTec.PhsExperimentAdapter.MemoryInfo
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
    [System.Runtime.InteropServices.ComDefaultInterface(typeof(IPmDS1006MemoryInfo))]
    public class DS1006MemoryInfo : PhsMemoryInfo, IPmDS1006MemoryInfo
    {
        #region Fields
        /// <summary>
        /// One invoker per instance; its InvokeRequired check decides, on each call, whether a
        /// getter must be passed through Call instead of running directly.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();
        #endregion

        #region Constructors
        public DS1006MemoryInfo(ExtensionNGBase owner, IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated) : base(owner, isDisconnected, isAutomated)
        {
        }
        #endregion

        #region Protected Members

        /// <summary>
        /// Maps a property name to the matching value from the facade's MemoryInfo; the match is
        /// case-sensitive, and any identifier other than the three listed returns null.
        /// </summary>
        protected override object GetProperty(string identifier)
        {
            object result = null;
            switch (identifier)
            {
                case "L2CacheSize":
                    result = (OwnerExtension.AssignedAutomationFacade as IPmDS1006Platform).MemoryInfo.L2CacheSize;
                    break;
                case "GlobalRAMSize":
                    result = (OwnerExtension.AssignedAutomationFacade as IPmDS1006Platform).MemoryInfo.GlobalRAMSize;
                    break;
                case "FlashEPROMSize":
                    result = (OwnerExtension.AssignedAutomationFacade as IPmDS1006Platform).MemoryInfo.FlashEPROMSize;
                    break;
            }
            return result;
        }
        #endregion

        #region IPmDS1006MemoryInfo Members
        int IPmDS1006MemoryInfo.L2CacheSize
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The method name string must exactly match the explicit interface getter's
                    // full name, namespace included; if the interface or namespace is renamed
                    // without updating it, CreateDelegate throws ArgumentException at runtime.
                    STAInvoker.STACallWrapper <int> callWrapper = (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmDS1006MemoryInfo.get_L2CacheSize");
                    return (int)m_STAInvoker.Call(callWrapper);
                }

                int result;
                // The flag scope covers only the property read and is disposed even if that read
                // throws.
                using (new AutomationFlag(true))
                {
                    result = this.L2CacheSize;
                }
                return result;
            }
        }

        int IPmDS1006MemoryInfo.GlobalRAMSize
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same marshalling pattern as L2CacheSize; this string must track the
                    // GlobalRAMSize getter's full name.
                    STAInvoker.STACallWrapper<int> callWrapper = (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmDS1006MemoryInfo.get_GlobalRAMSize");
                    return (int)m_STAInvoker.Call(callWrapper);
                }

                int result;
                using (new AutomationFlag(true))
                {
                    result = this.GlobalRAMSize;
                }
                return result;
            }
        }

        int IPmDS1006MemoryInfo.FlashEPROMSize
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same marshalling pattern; this string must track the FlashEPROMSize getter's
                    // full name.
                    STAInvoker.STACallWrapper<int> callWrapper = (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmDS1006MemoryInfo.get_FlashEPROMSize");
                    return (int)m_STAInvoker.Call(callWrapper);
                }

                int result;
                using (new AutomationFlag(true))
                {
                    result = this.FlashEPROMSize;
                }
                return result;
            }
        }
        #endregion
    }
}
