/*
 * Publishes PHS inventory information to COM through IPmInventoryInformation. Each interface
 * getter is marshalled through m_STAInvoker when required and otherwise reads the public property
 * of the same name inside an AutomationFlag scope. Both public properties first let
 * ThrowIfNotAccessible raise a COM exception built from the not-readable-while-disconnected
 * resource text, and otherwise return an empty string; GetProperty returns null for any
 * identifier.
 */
using torneTec.Common.Automation;
using torneTec.Common.DataTypes;

using torneTec.PlatformManagement.Foundation.InternalObjects;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Automation;
using torneTec.PlatformAdapterObjects;


namespace torneTec.PhsExperimentAdapter.InventoryInformation
{
    using System.Runtime.InteropServices;
    using torneTec.PhsExperimentAdapter.Automation;
    using PlatformManagement.Automation;
    using PlatformObjects.Common.Resources;

    [ComDefaultInterface(typeof(IPmInventoryInformation))]
    [ComVisible(true)]
    public class PhsInventoryInformation : BaseAutomation, IPmInventoryInformation
    {
        string IPmInventoryInformation.XMLInventoryInformation
        {
            get
            {
                // When an invoke is required the same interface getter is re-entered through the
                // invoker and its string returned.
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<string>(new STAInvoker.STACallWrapper<string>(() => ((IPmInventoryInformation)this).XMLInventoryInformation));
                }
                using (new AutomationFlag(true))
                {
                    return XMLInventoryInformation;
                }
            }
        }

        string IPmInventoryInformation.ModuleVersion
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<string>(new STAInvoker.STACallWrapper<string>(() => ((IPmInventoryInformation)this).ModuleVersion));
                }
                using (new AutomationFlag(true))
                {
                    return ModuleVersion;
                }
            }
        }

        /// <summary>
        /// Per-instance invoker shared by both interface getters.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        public PhsInventoryInformation(ExtensionNGBase owner, IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated) :
        base(owner, isDisconnected, isAutomated)
        {
        }

        /// <summary>
        /// No identifier is handled here; every lookup yields null.
        /// </summary>
        protected override object GetProperty(string identifier)
        {
            return null;
        }

        /// <summary>
        /// Module version of the PHS system
        /// </summary>
        public string ModuleVersion
        {
            get
            {
                // The exception object is built on every read and handed to ThrowIfNotAccessible,
                // which decides whether it is thrown.
                ThrowIfNotAccessible(new System.Runtime.InteropServices.COMException(
                                         CommonResources
                                             .IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
                // When accessible, the module version is reported as an empty string, as is the
                // XML description below.
                return string.Empty;
            }
        }

        /// <summary>
        /// XML Description of the available Inventory Information of a PHS system
        /// </summary>
        public string XMLInventoryInformation
        {
            get
            {
                ThrowIfNotAccessible(new System.Runtime.InteropServices.COMException(
                                     CommonResources
                                         .IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
                return string.Empty;
            }
        }
    }
}
