/*
 * Exposes board details to COM clients, with IPmMABXBoardDetails as the default COM interface. The
 * values are read through an IPmRegisteredMABXPlatform facade. It serves ten values: the eight
 * properties of PhsBoardDetails plus BatteryVoltage and BoardTemperature, which are declared here.
 * Each explicit getter either hands itself to m_STAInvoker.Call or reads the matching public
 * property under an AutomationFlag. The public property checks access, then fetches its value by
 * name from GetProperty, which reads the facade's BoardDetails afresh each time.
 */
using System.Runtime.InteropServices;
using torneTec.Common.Automation;
using torneTec.PhsExperimentAdapter.Automation;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.Common.Resources;

namespace torneTec.PhsExperimentAdapter.BoardDetails
{
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmMABXBoardDetails))]
    public class DS1401BoardDetails : PhsBoardDetails, IPmMABXBoardDetails
    {
        /// <summary>
        /// Created once per instance and used by all ten interface getters to choose between the
        /// direct read and a call through Call.
        /// </summary>
        private readonly STAInvoker m_STAInvoker = new STAInvoker();
        double IPmMABXBoardDetails.BoardTemperature
        {
            get
            {
                // Call runs the lambda, which re-enters this interface getter, and returns its
                // double result. The direct branch below runs only where InvokeRequired is false.
                if (m_STAInvoker.InvokeRequired)
                {
                    var method = new STAInvoker.STACallWrapper<double>(() => ((IPmMABXBoardDetails)this).BoardTemperature);
                    return m_STAInvoker.Call<double>(method);
                }
                // Held in a using block, so the flag is disposed when the read finishes, including
                // when the access check throws.
                using (new AutomationFlag(true))
                {
                    // Binds to the public BoardTemperature declared further down in this class,
                    // not back to this interface member.
                    return BoardTemperature;
                }
            }
        }
        double IPmMABXBoardDetails.BatteryVoltage
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var method = new STAInvoker.STACallWrapper<double>(() => ((IPmMABXBoardDetails)this).BatteryVoltage);
                    return m_STAInvoker.Call<double>(method);
                }
                using (new AutomationFlag(true))
                {
                    return BatteryVoltage;
                }
            }
        }
        /// <summary>
        /// ProcessorTemperature and PortAddress are inherited from PhsBoardDetails. Unlike the
        /// DS1104 override, this class's GetProperty has a branch for both names.
        /// </summary>
        double IPmMABXBoardDetails.ProcessorTemperature
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var method = new STAInvoker.STACallWrapper<double>(() => ((IPmMABXBoardDetails)this).ProcessorTemperature);
                    return m_STAInvoker.Call<double>(method);
                }
                using (new AutomationFlag(true))
                {
                    return ProcessorTemperature;
                }
            }
        }
        /// <summary>
        /// The direct branch unboxes GetProperty("PortAddress") as int, so the facade value must be
        /// a boxed int.
        /// </summary>
        int IPmMABXBoardDetails.PortAddress
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var method = new STAInvoker.STACallWrapper<int>(() => ((IPmMABXBoardDetails)this).PortAddress);
                    return m_STAInvoker.Call<int>(method);
                }
                using (new AutomationFlag(true))
                {
                    return PortAddress;
                }
            }
        }
        string IPmMABXBoardDetails.ProcessorType
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var method = new STAInvoker.STACallWrapper<string>(() => ((IPmMABXBoardDetails)this).ProcessorType);
                    return m_STAInvoker.Call<string>(method);
                }
                using (new AutomationFlag(true))
                {
                    return ProcessorType;
                }
            }
        }
        /// <summary>
        /// Same pattern for the enum. This interface has no slave processor member, unlike
        /// IPmDS1104BoardDetails.
        /// </summary>
        ProcessorState IPmMABXBoardDetails.ProcessorState
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var method = new STAInvoker.STACallWrapper<ProcessorState>(() => ((IPmMABXBoardDetails)this).ProcessorState);
                    return m_STAInvoker.Call<ProcessorState>(method);
                }
                using (new AutomationFlag(true))
                {
                    return ProcessorState;
                }
            }
        }
        double IPmMABXBoardDetails.ProcessorFrequency
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var method = new STAInvoker.STACallWrapper<double>(() => ((IPmMABXBoardDetails)this).ProcessorFrequency);
                    return m_STAInvoker.Call<double>(method);
                }
                using (new AutomationFlag(true))
                {
                    return ProcessorFrequency;
                }
            }
        }
        int IPmMABXBoardDetails.SerialNumber
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var method = new STAInvoker.STACallWrapper<int>(() => ((IPmMABXBoardDetails)this).SerialNumber);
                    return m_STAInvoker.Call<int>(method);
                }
                using (new AutomationFlag(true))
                {
                    return SerialNumber;
                }
            }
        }
        string IPmMABXBoardDetails.BoardVersion
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var method = new STAInvoker.STACallWrapper<string>(() => ((IPmMABXBoardDetails)this).BoardVersion);
                    return m_STAInvoker.Call<string>(method);
                }
                using (new AutomationFlag(true))
                {
                    return BoardVersion;
                }
            }
        }
        double IPmMABXBoardDetails.BusFrequency
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var method = new STAInvoker.STACallWrapper<double>(() => ((IPmMABXBoardDetails)this).BusFrequency);
                    return m_STAInvoker.Call<double>(method);
                }
                using (new AutomationFlag(true))
                {
                    return BusFrequency;
                }
            }
        }
        /// <summary>
        /// Arguments go unchanged to PhsBoardDetails; the only added state is m_STAInvoker.
        /// </summary>
        public DS1401BoardDetails(ExtensionNGBase owner, IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated)
            :
                base(owner, isDisconnected, isAutomated)
        {
        }

        /// <summary>
        /// PhsBoardDetails has no such member, so it is declared here. The value is unboxed as
        /// double: a boxed value of another type throws InvalidCastException, and null throws
        /// NullReferenceException.
        /// </summary>
        public double BatteryVoltage
        {
            get
            {
                // The exception is allocated before the check on every read, whether or not it is
                // thrown.
                ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
                return (double)GetProperty("BatteryVoltage");
            }
        }
        /// <summary>
        /// Same check-then-fetch pattern as BatteryVoltage, keyed by the name "BoardTemperature".
        /// </summary>
        public double BoardTemperature
        {
            get
            {
                ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
                return (double)GetProperty("BoardTemperature");
            }
        }

        /// <summary>
        /// Tests identifier against ten names in turn with ordinal, case-sensitive equality; each
        /// branch reads a fresh value from the facade's BoardDetails. For example, the inherited
        /// ProcessorTemperature getter passes "ProcessorTemperature", which matches the eighth test
        /// and returns the facade's ProcessorTemperature as object.
        /// </summary>
        protected override object GetProperty(string identifier)
        {
            object prop = null;
            if (identifier == "BatteryVoltage")
            {
                // If the assigned facade is not an IPmRegisteredMABXPlatform, the as cast yields
                // null and the BoardDetails access throws NullReferenceException; every branch
                // behaves the same way.
                prop = (OwnerExtension.AssignedAutomationFacade as IPmRegisteredMABXPlatform).BoardDetails.BatteryVoltage;
            }
            else if (identifier == "BoardTemperature")
            {
                prop = (OwnerExtension.AssignedAutomationFacade as IPmRegisteredMABXPlatform).BoardDetails.BoardTemperature;
            }
            else if (identifier == "BoardVersion")
            {
                prop = (OwnerExtension.AssignedAutomationFacade as IPmRegisteredMABXPlatform).BoardDetails.BoardVersion;
            }
            else if (identifier == "BusFrequency")
            {
                prop = (OwnerExtension.AssignedAutomationFacade as IPmRegisteredMABXPlatform).BoardDetails.BusFrequency;
            }
            else if (identifier == "PortAddress")
            {
                prop = (OwnerExtension.AssignedAutomationFacade as IPmRegisteredMABXPlatform).BoardDetails.PortAddress;
            }
            else if (identifier == "ProcessorFrequency")
            {
                prop = (OwnerExtension.AssignedAutomationFacade as IPmRegisteredMABXPlatform).BoardDetails.ProcessorFrequency;
            }
            else if (identifier == "ProcessorState")
            {
                prop = (OwnerExtension.AssignedAutomationFacade as IPmRegisteredMABXPlatform).BoardDetails.ProcessorState;
            }
            else if (identifier == "ProcessorTemperature")
            {
                prop = (OwnerExtension.AssignedAutomationFacade as IPmRegisteredMABXPlatform).BoardDetails.ProcessorTemperature;
            }
            else if (identifier == "ProcessorType")
            {
                prop = (OwnerExtension.AssignedAutomationFacade as IPmRegisteredMABXPlatform).BoardDetails.ProcessorType;
            }
            else if (identifier == "SerialNumber")
            {
                prop = (OwnerExtension.AssignedAutomationFacade as IPmRegisteredMABXPlatform).BoardDetails.SerialNumber;
            }
            // Null here means no branch matched. The callers' value-type casts then throw
            // NullReferenceException, while their as-string casts return null.
            return prop;
        }
    }
}
