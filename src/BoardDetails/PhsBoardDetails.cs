/*
 * Base for the board-detail classes. It declares eight read-only properties that check access
 * through ThrowIfNotAccessible, then ask GetProperty for their value by name and cast the result.
 * Subclasses decide where values come from by overriding GetProperty; this class only supplies the
 * identifier and the cast.
 */
using System.Runtime.InteropServices;
using torneTec.PhsExperimentAdapter.Automation;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.Common.Resources;

namespace torneTec.PhsExperimentAdapter.BoardDetails
{
    public abstract class PhsBoardDetails : BaseAutomation
    {
        public PhsBoardDetails(ExtensionNGBase owner, IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated)
            :
                base(owner, isDisconnected, isAutomated)
        {
        }

        public string BoardVersion
        {
            get
            {
                // The COMException is allocated before the check on every read; its message is the
                // resource text for reads while disconnected.
                ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
                // The as cast returns null both for a null result and for a non-string, so this
                // getter never throws on the value itself.
                return GetProperty("BoardVersion") as string;
            }
        }
        public double BusFrequency
        {
            get
            {
                ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
                // Unboxing needs a boxed double: null throws NullReferenceException, and another
                // numeric type throws InvalidCastException.
                return (double)GetProperty("BusFrequency");
            }
        }
        public int PortAddress
        {
            get
            {
                ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
                // Only the DS1401 GetProperty answers "PortAddress"; the DS1104 override returns
                // null for it.
                return (int)GetProperty("PortAddress");
            }
        }
        public double ProcessorFrequency
        {
            get
            {
                ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
                return (double)GetProperty("ProcessorFrequency");
            }
        }
        public ProcessorState ProcessorState
        {
            get
            {
                ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
                return (ProcessorState)GetProperty("ProcessorState");
            }
        }
        public double ProcessorTemperature
        {
            get
            {
                ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
                // As with PortAddress, only the DS1401 override answers "ProcessorTemperature".
                return (double)GetProperty("ProcessorTemperature");
            }
        }
        public string ProcessorType
        {
            get
            {
                ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
                return GetProperty("ProcessorType") as string;
            }
        }
        public int SerialNumber
        {
            get
            {
                ThrowIfNotAccessible(new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED));
                return (int)GetProperty("SerialNumber");
            }
        }
    }
}
