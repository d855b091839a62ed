using torneTec.PlatformManagement.Automation;
using System.Runtime.InteropServices;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Foundation;
using torneTec.Visualization;
using torneTec.PhsExperimentAdapter.ExecutionSettings;
using torneTec.Common.Automation;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PhsExperimentAdapter.Properties;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.PhsExperimentAdapter.MemoryInfo
{
    #region Class

    /// <summary>
    /// This clas provides basic functionality for memory information on
    /// DS1005 platforms
    /// </summary>
    [ComVisible(true),
    ComDefaultInterface(typeof(IPmDS1005MemoryInfo)),
    ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class DS1005MemoryInfo : PhsMemoryInfo, IPmDS1005MemoryInfo
    {
        /// <summary>
        /// Each instance owns its own invoker, used by the interface getters below to marshal calls
        /// onto the STA thread.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        #region CTor

        /// <summary>
        /// Initializes a new instance of the DS1005MemoryInfo class.
        /// </summary>
        public DS1005MemoryInfo(ExtensionNGBase owner, IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated)
            : base(owner, isDisconnected, isAutomated)
        {
        }
        #endregion
        #region PhsMemoryInfo overrides

        /// <summary>
        /// This method implements the specific properties for the experiment adapter classes
        /// by reading them from the memory info of the assigned platform.
        /// </summary>
        /// <param name="identifier">Identifier string of information about a specific property,
        /// that is required.</param>
        protected override object GetProperty(string identifier)
        {
            // Stays null for any identifier not listed, so unknown identifiers yield null rather
            // than throwing.
            object result = null;
            switch (identifier)
            {
                case "FlashEPROMSize":
                    // The "as" cast gives null if the assigned facade is not a DS1005 platform,
                    // and the member access then throws; callers rely on a DS1005 platform being
                    // assigned.
                    result = (this.OwnerExtension.AssignedAutomationFacade as IPmDS1005Platform).MemoryInfo.FlashEPROMSize;
                    break;
                case "GlobalRAMSize":
                    result = (this.OwnerExtension.AssignedAutomationFacade as IPmDS1005Platform).MemoryInfo.GlobalRAMSize;
                    break;
                case "L2CacheSize":
                    result = (this.OwnerExtension.AssignedAutomationFacade as IPmDS1005Platform).MemoryInfo.L2CacheSize;
                    break;
            }
            return result;
        }
        #endregion
        #region IPmDS1005MemoryInfo Members
        /// <summary>
        /// Provides the L2 cache size of the assigned platform in bytes, if the platform is assigned
        /// and connected, otherwise it returns 0.
        /// </summary>
        int IPmDS1005MemoryInfo.L2CacheSize
        {
            get
            {
                // When called off the STA thread, the getter re-enters itself through the
                // interface on the STA thread and returns that result, so the code after this
                // block always runs on the right thread.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> dele =
                    new STAInvoker.STACallWrapper<int>(() => ((IPmDS1005MemoryInfo)this).L2CacheSize);
                    return m_STAInvoker.Call<int>(dele);
                }

                // The flag marks this read as automation-driven for its duration and is reset when
                // disposed, including if the read throws.
                using (AutomationFlag flag = new AutomationFlag(true))
                {
                    // Resolves to the inherited L2CacheSize member, not this explicit interface
                    // implementation, so there is no recursion.
                    return this.L2CacheSize;
                }
            }
        }

        /// <summary>
        /// Provides the global RAM of the assigned platform in bytes, if the platform is assigned
        /// and connected, otherwise it returns 0.
        /// </summary>
        int IPmDS1005MemoryInfo.GlobalRAMSize
        {
            get
            {
                // Same STA marshalling as L2CacheSize: the call repeats on the STA thread and
                // returns its result.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> dele =
                        new STAInvoker.STACallWrapper<int>(() => ((IPmDS1005MemoryInfo)this).GlobalRAMSize);
                    return m_STAInvoker.Call<int>(dele);
                }

                // Scoped automation flag, as for L2CacheSize.
                using (AutomationFlag flag = new AutomationFlag(true))
                {
                    return this.GlobalRAMSize;
                }
            }
        }

        /// <summary>
        /// Provides the flashEPROM size of the assigned platform in bytes, if the platform is assigned
        /// and connected, otherwise it returns 0.
        /// </summary>
        int IPmDS1005MemoryInfo.FlashEPROMSize
        {
            get
            {
                // Same STA marshalling as the other size getters.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> dele =
                        new STAInvoker.STACallWrapper<int>(() => ((IPmDS1005MemoryInfo)this).FlashEPROMSize);
                    return m_STAInvoker.Call<int>(dele);
                }

                // Scoped automation flag, as for the other size getters.
                using (AutomationFlag flag = new AutomationFlag(true))
                {
                    return this.FlashEPROMSize;
                }
            }
        }

        #endregion
    }
    #endregion
}
