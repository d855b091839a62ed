/*
 * Exposes details of a DS1104 board to COM clients, with IPmDS1104BoardDetails as the class's
 * default COM interface. Each explicit interface getter first asks m_STAInvoker whether the call
 * must be handed off. If so, it runs itself again through Call; otherwise it reads the public
 * property of the same name inside an AutomationFlag scope. Those public properties, inherited
 * from PhsBoardDetails or declared here, check access and then call GetProperty. GetProperty
 * fetches the value by name from the BoardDetails of the owner extension's assigned automation
 * facade.
 */
using System.Runtime.InteropServices;
using torneTec.Common.Automation;
using torneTec.PhsExperimentAdapter.Automation;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Automation;

namespace torneTec.PhsExperimentAdapter.BoardDetails
{
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmDS1104BoardDetails))]
    public class DS1104BoardDetails : PhsBoardDetails, IPmDS1104BoardDetails
    {
        /// <summary>
        /// One invoker per instance, shared by all seven interface getters below; its
        /// InvokeRequired picks between the direct read and Call.
        /// </summary>
        private readonly STAInvoker m_STAInvoker = new STAInvoker();
        string IPmDS1104BoardDetails.ProcessorType
        {
            get
            {
                // When InvokeRequired is true, the lambda calls this same interface getter again
                // and Call returns its result. The direct branch is reached wherever that repeated
                // call sees InvokeRequired as false.
                if (m_STAInvoker.InvokeRequired)
                {
                    var method = new STAInvoker.STACallWrapper<string>(() => ((IPmDS1104BoardDetails)this).ProcessorType);
                    return m_STAInvoker.Call<string>(method);
                }
                // The flag is disposed when the read returns or throws, so its scope covers only
                // this one property read.
                using (new AutomationFlag(true))
                {
                    // Inside an explicit implementation the bare name binds to the public
                    // ProcessorType inherited from PhsBoardDetails, not to this interface member,
                    // so this line does not recurse.
                    return ProcessorType;
                }
            }
        }
        ProcessorState IPmDS1104BoardDetails.ProcessorState
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var method = new STAInvoker.STACallWrapper<ProcessorState>(() => ((IPmDS1104BoardDetails)this).ProcessorState);
                    return m_STAInvoker.Call<ProcessorState>(method);
                }
                using (new AutomationFlag(true))
                {
                    return ProcessorState;
                }
            }
        }
        /// <summary>
        /// PhsBoardDetails has no SlaveProcessorState, so the direct branch here reads the public
        /// property declared at the end of this class.
        /// </summary>
        ProcessorState IPmDS1104BoardDetails.SlaveProcessorState
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var method = new STAInvoker.STACallWrapper<ProcessorState>(() => ((IPmDS1104BoardDetails)this).SlaveProcessorState);
                    return m_STAInvoker.Call<ProcessorState>(method);
                }
                using (new AutomationFlag(true))
                {
                    return SlaveProcessorState;
                }
            }
        }
        double IPmDS1104BoardDetails.ProcessorFrequency
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var method = new STAInvoker.STACallWrapper<double>(() => ((IPmDS1104BoardDetails)this).ProcessorFrequency);
                    return m_STAInvoker.Call<double>(method);
                }
                using (new AutomationFlag(true))
                {
                    return ProcessorFrequency;
                }
            }
        }
        int IPmDS1104BoardDetails.SerialNumber
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var method = new STAInvoker.STACallWrapper<int>(() => ((IPmDS1104BoardDetails)this).SerialNumber);
                    return m_STAInvoker.Call<int>(method);
                }
                using (new AutomationFlag(true))
                {
                    return SerialNumber;
                }
            }
        }

        string IPmDS1104BoardDetails.BoardVersion
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var method = new STAInvoker.STACallWrapper<string>(() => ((IPmDS1104BoardDetails)this).BoardVersion);
                    return m_STAInvoker.Call<string>(method);
                }
                using (new AutomationFlag(true))
                {
                    return BoardVersion;
                }
            }
        }
        double IPmDS1104BoardDetails.BusFrequency
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var method = new STAInvoker.STACallWrapper<double>(() => ((IPmDS1104BoardDetails)this).BusFrequency);
                    return m_STAInvoker.Call<double>(method);
                }
                using (new AutomationFlag(true))
                {
                    return BusFrequency;
                }
            }
        }
        /// <summary>
        /// All arguments pass unchanged to PhsBoardDetails; this class adds no state beyond
        /// m_STAInvoker.
        /// </summary>
        public DS1104BoardDetails(ExtensionNGBase owner, IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated)
            :
                base(owner, isDisconnected, isAutomated)
        {
        }

        /// <summary>
        /// Tests identifier against seven names in turn, using the ordinal, case-sensitive string
        /// ==, and returns the facade value as object. Any other name leaves prop null; this
        /// includes PortAddress and ProcessorTemperature, which PhsBoardDetails also asks for. For
        /// example "SerialNumber" returns the facade's SerialNumber, while "serialNumber" returns
        /// null.
        /// </summary>
        protected override object GetProperty(string identifier)
        {
            object prop = null;
            if (identifier == "BoardVersion")
            {
                // The facade is read afresh on every call and cast with as. If it is not an
                // IPmRegisteredDS1104Platform, the cast yields null and the BoardDetails access
                // throws NullReferenceException; every branch shares this.
                prop = (OwnerExtension.AssignedAutomationFacade as IPmRegisteredDS1104Platform).BoardDetails.BoardVersion;
            }
            else if (identifier == "BusFrequency")
            {
                prop = (OwnerExtension.AssignedAutomationFacade as IPmRegisteredDS1104Platform).BoardDetails.BusFrequency;
            }
            else if (identifier == "ProcessorFrequency")
            {
                prop = (OwnerExtension.AssignedAutomationFacade as IPmRegisteredDS1104Platform).BoardDetails.ProcessorFrequency;
            }
            else if (identifier == "ProcessorState")
            {
                prop = (OwnerExtension.AssignedAutomationFacade as IPmRegisteredDS1104Platform).BoardDetails.ProcessorState;
            }
            else if (identifier == "ProcessorType")
            {
                prop = (OwnerExtension.AssignedAutomationFacade as IPmRegisteredDS1104Platform).BoardDetails.ProcessorType;
            }
            else if (identifier == "SerialNumber")
            {
                prop = (OwnerExtension.AssignedAutomationFacade as IPmRegisteredDS1104Platform).BoardDetails.SerialNumber;
            }
            else if (identifier == "SlaveProcessorState")
            {
                prop = (OwnerExtension.AssignedAutomationFacade as IPmRegisteredDS1104Platform).BoardDetails.SlaveProcessorState;
            }
            return prop;
        }

        /// <summary>
        /// Declared only in this class, not in PhsBoardDetails; it follows the same
        /// check-then-fetch pattern as the base-class properties.
        /// </summary>
        public ProcessorState SlaveProcessorState
        {
            get
            {
                // The exception is built on every read, even when access is allowed;
                // ThrowIfNotAccessible decides whether to throw it.
                ThrowIfNotAccessible(new COMException(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
                // The unboxing cast needs a ProcessorState from GetProperty; a null result throws
                // NullReferenceException.
                return (ProcessorState)GetProperty("SlaveProcessorState");
            }
        }
    }
}
