/*
 * Supplies memory sizes of PHS platforms to COM automation. The abstract PhsMemoryInfo holds the
 * public size properties, each of which first calls ThrowIfNotAccessible and then unboxes the
 * object that the subclass's GetProperty override returns for the property's name.
 * DS1104MemoryInfo and DS1401MemoryInfo implement their platform's memory interface; each
 * interface getter is marshalled through m_STAInvoker when required and otherwise reads the public
 * property inside an AutomationFlag scope. Each GetProperty override fetches the value from the
 * MemoryInfo of the owner extension's assigned automation facade, cast to that platform's
 * registered interface.
 */
using torneTec.Common.Automation;
using torneTec.Common.ComBase;
using torneTec.Common.DataTypes;
using torneTec.Common.DesignInformationInterfaces;
using torneTec.PlatformManagement.Foundation.InternalObjects;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Automation;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.Common.Resources;


namespace torneTec.PhsExperimentAdapter.MemoryInfo
{
    using System.Runtime.InteropServices;
    using torneTec.PhsExperimentAdapter.Automation;

    /// <summary>
    /// DS1104 variant exposing flash EPROM and global RAM sizes.
    /// </summary>
    [ComDefaultInterface(typeof(IPmDS1104MemoryInfo))]
    [ComVisible(true)]
    public class DS1104MemoryInfo :  PhsMemoryInfo, IPmDS1104MemoryInfo
    {
        int IPmDS1104MemoryInfo.FlashEPROMSize
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Re-enters this interface getter through the invoker when the current thread
                    // cannot serve it.
                    return m_STAInvoker.Call<int>(new STAInvoker.STACallWrapper<int>(() => ((IPmDS1104MemoryInfo)this).FlashEPROMSize));
                }
                using (new AutomationFlag(true))
                {
                    return FlashEPROMSize;
                }
            }
        }

        int IPmDS1104MemoryInfo.GlobalRAMSize
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<int>(new STAInvoker.STACallWrapper<int>(() => ((IPmDS1104MemoryInfo)this).GlobalRAMSize));
                }
                using (new AutomationFlag(true))
                {
                    return GlobalRAMSize;
                }
            }
        }

        /// <summary>
        /// Each instance keeps its own invoker.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        public DS1104MemoryInfo(ExtensionNGBase owner, IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated) :
        base(owner, isDisconnected, isAutomated)
        {
        }

        /// <summary>
        /// Maps an identifier to a value read from the DS1104 registered platform; any identifier
        /// not listed leaves returnValue null.
        /// </summary>
        protected override object GetProperty(string identifier)
        {
            object returnValue = null;
            switch (identifier)
            {
                case "FlashEPROMSize":
                    // The facade is fetched and cast on each call, so the size is read afresh
                    // every time rather than cached.
                    returnValue = (this.OwnerExtension.AssignedAutomationFacade as IPmRegisteredDS1104Platform).MemoryInfo.FlashEPROMSize;
                    break;
                case "GlobalRAMSize":
                    returnValue = (this.OwnerExtension.AssignedAutomationFacade as IPmRegisteredDS1104Platform).MemoryInfo.GlobalRAMSize;
                    break;
            }
            return returnValue;  
        }
    }

    /// <summary>
    /// DS1401 variant implementing IPmMABXMemoryInfo; it adds local RAM to the base properties and
    /// reads all sizes from the MABX registered platform interface.
    /// </summary>
    [ComDefaultInterface(typeof(IPmMABXMemoryInfo))]
    [ComVisible(true)]
    public class DS1401MemoryInfo : PhsMemoryInfo, IPmMABXMemoryInfo
    {
        int IPmMABXMemoryInfo.GlobalRAMSize
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<int>(new STAInvoker.STACallWrapper<int>(() => ((IPmMABXMemoryInfo)this).GlobalRAMSize));
                }
                using (new AutomationFlag(true))
                {
                    return GlobalRAMSize;
                }
            }
        }

        int IPmMABXMemoryInfo.LocalRAMSize
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<int>(new STAInvoker.STACallWrapper<int>(() => ((IPmMABXMemoryInfo)this).LocalRAMSize));
                }
                using (new AutomationFlag(true))
                {
                    return LocalRAMSize;
                }
            }
        }

        int IPmMABXMemoryInfo.FlashEPROMSize
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<int>(new STAInvoker.STACallWrapper<int>(() => ((IPmMABXMemoryInfo)this).FlashEPROMSize));
                }
                using (new AutomationFlag(true))
                {
                    return FlashEPROMSize;
                }
            }
        }

        private STAInvoker m_STAInvoker = new STAInvoker();

        public DS1401MemoryInfo(ExtensionNGBase owner, IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated) :
        base(owner, isDisconnected, isAutomated)
        {

        }

        /// <summary>
        /// Same mapping as the DS1104 version, with LocalRAMSize added and the facade cast to
        /// IPmRegisteredMABXPlatform; other identifiers give null.
        /// </summary>
        protected override object GetProperty(string identifier)
        {
            object returnValue = null;
            switch (identifier)
            {
                case "FlashEPROMSize":
                    returnValue = (this.OwnerExtension.AssignedAutomationFacade as IPmRegisteredMABXPlatform).MemoryInfo.FlashEPROMSize;
                    break;
                case "GlobalRAMSize":
                    returnValue = (this.OwnerExtension.AssignedAutomationFacade as IPmRegisteredMABXPlatform).MemoryInfo.GlobalRAMSize;
                    break;
                case "LocalRAMSize":
                    returnValue = (this.OwnerExtension.AssignedAutomationFacade as IPmRegisteredMABXPlatform).MemoryInfo.LocalRAMSize;
                    break;
            }
            return returnValue;  
        }

        /// <summary>
        /// Defined only on this subclass, since only the MABX interface carries a local RAM size;
        /// it follows the same check-then-unbox pattern as the base properties.
        /// </summary>
        public int LocalRAMSize
        {
            get
            {
                // Checked before GetProperty so an inaccessible state raises the COM exception
                // before the facade is touched.
                ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
                return (int)GetProperty("LocalRAMSize");
            }
        }
  }

    /// <summary>
    /// Common class of memory information
    /// </summary>
    public abstract class PhsMemoryInfo : BaseAutomation
    {
        /// <summary>
        /// Forwards the owner and the two state delegates to BaseAutomation; although public, it is
        /// reachable only through subclasses because the class is abstract.
        /// </summary>
        public PhsMemoryInfo(ExtensionNGBase owner, IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated) :
        base(owner, isDisconnected, isAutomated)
        {

        }

        /// <summary>
        /// Returns the PHS system size of flash EPROM in bytes
        /// </summary>
        public int FlashEPROMSize
        {
            get
            {
                ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
                // The string identifier must match a case in the subclass's GetProperty; the
                // returned object is unboxed to int.
                return (int)GetProperty("FlashEPROMSize");
            }
        }

        /// <summary>
        /// Returns the PHS system size of globel RAM in bytes
        /// </summary>
        public int GlobalRAMSize
        {
            get
            {
                ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
                return (int)GetProperty("GlobalRAMSize");
            }
        }

        /// <summary>
        /// Returns the PHS system size of L2 cache in bytes
        /// </summary>
        public int L2CacheSize
        {
            get
            {
                ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
                return (int)GetProperty("L2CacheSize");
            }
        }

    }
 }
