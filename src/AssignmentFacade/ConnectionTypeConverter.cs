/*
 * Supplies a property grid with a closed drop-down of connection types: GetStandardValuesSupported
 * turns the list on, GetStandardValues fills it, and GetStandardValuesExclusive rejects any value
 * outside it.
 */
using System.Windows.Forms;
using System.ComponentModel;
using torneTec.PlatformManagement.Foundation.Resources;
using torneTec.PlatformManagement.Automation;

#pragma warning disable CS0108

namespace torneTec.PhsExperimentAdapter.AssignmentFacade
{
    public class ConnectionTypeConverter : TypeConverter
    {
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Only PCI and TCPIP are offered, in that order.
            return new StandardValuesCollection(new object[]{InterfaceConnectionType.PCI,
                                                             InterfaceConnectionType.TCPIP});
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
