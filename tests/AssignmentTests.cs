// Jobs 5 and 6: the assignment in the property grid and through automation.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PhsExperimentAdapter;
using torneTec.PhsExperimentAdapter.AssignmentFacade;
using torneTec.PlatformManagement.Automation;
using Xunit;

/// <summary>
/// The assignment is edited along two paths. The grid facade from AssignmentInternal shows and
/// accepts "---" placeholders and quietly ignores bad input. The automation Assignment from
/// NewFacade throws instead.
/// </summary>
public class AssignmentTests
{
    [Fact]
    public void GridShowsPlaceholdersOutsideAutomationAndFormatsThePortAddress()
    {
        var grid = Host.Create<DS1104ExperimentAdapter>().AssignmentInternal;
        // A fresh DS1104 is in Simulation mode, where board name, port address and connection type
        // all read "---".
        Assert.Equal(AssignmentMode.Simulation, grid.ModeInternal);
        Assert.Equal("---", grid.BoardNameInternal);
        Assert.Equal("---", grid.PortAddressInternal);
        Assert.Equal("---", grid.ConnectionTypeInternal);
        // A board name written while in Simulation is stored and becomes visible once the mode is
        // Automation.
        grid.BoardNameInternal = "board1";
        grid.ModeInternal = AssignmentMode.Automation;
        Assert.Equal("board1", grid.BoardNameInternal);
        // The port address is shown in hexadecimal with a 0x prefix.
        Assert.Equal("0x300", grid.PortAddressInternal);
        // The value 0x305 is not accepted, so the previous 0x300 stays. Compare 0x315 and 0x310 in
        // the last test of this class.
        grid.PortAddressInternal = "0x305";
        Assert.Equal("0x300", grid.PortAddressInternal);
        // Writing the placeholder stores 0, and 0 is shown back as "---".
        grid.PortAddressInternal = "---";
        Assert.Equal(0, grid.PortAddress);
        Assert.Equal("---", grid.PortAddressInternal);
        // A serial number written in Automation mode is stored but hidden. It only shows as "4711"
        // after switching to CockpitMode.
        grid.SerialNumberInternal = "4711";
        Assert.Equal("---", grid.SerialNumberInternal);
        grid.ModeInternal = AssignmentMode.CockpitMode;
        Assert.Equal("4711", grid.SerialNumberInternal);
    }

    [Fact]
    public void EditableFlagsFollowModeConnectionTypeAndConnection()
    {
        DS1401ExperimentAdapter adapter = Host.Create<DS1401ExperimentAdapter>();
        var grid = adapter.AssignmentInternal;
        // In the default mode none of board name, port address or serial number can be edited.
        Assert.False(grid.BoardNameEditable || grid.PortAddressEditable || grid.SerialNumberEditable);
        grid.ModeInternal = AssignmentMode.Automation;
        Assert.True(grid.BoardNameEditable && grid.PortAddressEditable && grid.ConnectionTypeEditable);
        Assert.False(grid.NetClientEditable);
        // The connection type is set through the typed property and then the mode is set again.
        // After that the net client becomes editable, while the connection type string reads
        // "---".
        grid.ConnectionType = InterfaceConnectionType.Network;
        grid.ModeInternal = AssignmentMode.Automation;
        Assert.True(grid.NetClientEditable);
        Assert.Equal("---", grid.ConnectionTypeInternal);
        // CockpitMode swaps editability: the serial number can be edited, the board name cannot.
        grid.ModeInternal = AssignmentMode.CockpitMode;
        Assert.True(grid.SerialNumberEditable);
        Assert.False(grid.BoardNameEditable);
        // Once connected, both the serial number and the assignment mode are locked.
        Host.Connect(adapter);
        Assert.False(grid.SerialNumberEditable || grid.AssignmentModeEditable);
    }

    [Fact]
    public void NetClientPlaceholderIsStoredEmptyAndRealClientsAreRemembered()
    {
        DS1401ExperimentAdapter adapter = Host.Create<DS1401ExperimentAdapter>();
        var grid = adapter.AssignmentInternal;
        grid.ModeInternal = AssignmentMode.Automation;
        grid.ConnectionType = InterfaceConnectionType.Network;
        // The dirty flag is cleared first, so the next assertion proves that the net client write
        // itself set it.
        adapter.IsPlatformDirty = false;
        grid.IPAddressInternal = "mabx-lab";
        Assert.True(adapter.IsPlatformDirty);
        Assert.Equal("mabx-lab", grid.IPAddressInternal);
        // The newly entered client is placed at index 0 of the recent list.
        Assert.Equal("mabx-lab", grid.RecentNetworkClients[0]);
        // "<Default>" is stored as an empty string, and an empty client is shown as "---".
        grid.IPAddressInternal = "<Default>";
        Assert.Equal(string.Empty, grid.NetClient);
        Assert.Equal("---", grid.IPAddressInternal);
        // In the grid, an invalid host name is ignored without an exception and the empty value
        // stays. The automation setter throws instead, as the last test shows.
        grid.IPAddressInternal = "not a host!";
        Assert.Equal(string.Empty, grid.NetClient);
    }

    [Fact]
    public void AssignFromRegisterInfoCopiesTheIdentityOfTheMode()
    {
        DS1104ExperimentAdapter ds1104 = Host.Create<DS1104ExperimentAdapter>();
        Host.Connect(ds1104);
        // SetByName copies only the board name and leaves SerialNumber null. SetBySerialNumber
        // does the reverse, so the assignment info carries one identity at a time.
        ds1104.AssignmentInternal.AssignFromRegisterInfo(PfmAssignmentMode.SetByName, null);
        Assert.Equal("board1", ds1104.AssignmentInfo.BoardName);
        Assert.Null(ds1104.AssignmentInfo.SerialNumber);
        ds1104.AssignmentInternal.AssignFromRegisterInfo(PfmAssignmentMode.SetBySerialNumber, null);
        Assert.Equal("4711", ds1104.AssignmentInfo.SerialNumber);
        Assert.Null(ds1104.AssignmentInfo.BoardName);

        DS1401ExperimentAdapter ds1401 = Host.Create<DS1401ExperimentAdapter>();
        Host.Connect(ds1401);
        // Automation mode copies the port address and net client and records the platform type.
        ds1401.AssignmentInternal.AssignFromRegisterInfo(PfmAssignmentMode.Automation, null);
        Assert.Equal(0x300, ds1401.AssignmentInfo.PortAddress);
        Assert.Equal("localhost", ds1401.AssignmentInfo.NetClient);
        Assert.Equal(PfmPlatformType.PlatformAdapter, ds1401.AssignmentInfo.PlatformType);

        // A disconnected reassignment into automation over the network opens the fields of that mode.
        foreach (PhsExperimentAdapter fresh in new PhsExperimentAdapter[] { Host.Create<DS1104ExperimentAdapter>(), Host.Create<DS1401ExperimentAdapter>() })
        {
            // Passes the register info of a platform that is plugged but not connected.
            fresh.AssignmentInternal.AssignFromRegisterInfo(PfmAssignmentMode.Automation, Host.Plug(fresh).RegisterInfo);
            Assert.True(fresh.AssignmentInternal.NetClientEditable && fresh.AssignmentInternal.PortAddressEditable);
        }
    }

    [Fact]
    public void ConnectionTypeConverterOffersOnlyPciAndTcpip()
    {
        var converter = new ConnectionTypeConverter();
        // The values are exclusive, so the grid offers no free text. Only PCI and TCPIP are
        // offered, in that order, although the enum also has Bus and Network.
        Assert.True(converter.GetStandardValuesExclusive(null));
        Assert.Equal(new object[] { InterfaceConnectionType.PCI, InterfaceConnectionType.TCPIP }, converter.GetStandardValues(null).Cast<object>());
    }

    [Fact]
    public void AutomationWritesTheAssignmentOnlyWhileDisconnectedAndUnlocked()
    {
        DS1104ExperimentAdapter adapter = Host.Create<DS1104ExperimentAdapter>();
        var assignment = ((IPmDS1104Platform)adapter.NewFacade(null)).Assignment;
        assignment.BoardName = "board1";
        assignment.SerialNumber = 4711;
        // Choosing SetBySerialNumber through automation appears as PfmAssignmentMode.CockpitMode
        // in the assignment info.
        assignment.Mode = AssignmentMode.SetBySerialNumber;
        Assert.Equal("4711", adapter.AssignmentInfo.SerialNumber);
        Assert.Equal(PfmAssignmentMode.CockpitMode, adapter.AssignmentInfo.Mode);
        Assert.True(assignment.SupportsAssignmentMode(AssignmentMode.Simulation));
        // The undefined value 7 is reported as unsupported.
        Assert.False(assignment.SupportsAssignmentMode((AssignmentMode)7));
        // While Host.Locked runs its action, setters throw InvalidOperationException, with the
        // lock reason as the message.
        Host.Locked("experiment is running", () =>
            Assert.Equal("experiment is running", Assert.Throws<InvalidOperationException>(() => assignment.BoardName = "other").Message));
        Host.Connect(adapter);
        // After connecting, setters throw COMException, and the board name keeps its earlier
        // value.
        Assert.Throws<COMException>(() => assignment.BoardName = "other");
        Assert.Throws<COMException>(() => assignment.SerialNumber = 1);
        Assert.Equal("board1", assignment.BoardName);
    }

    [Fact]
    public void SerialNumbersAndPortAddressesAndNetClientsAreChecked()
    {
        DS1401ExperimentAdapter adapter = Host.Create<DS1401ExperimentAdapter>();
        var assignment = ((IPmMABXPlatform)adapter.NewFacade(null)).Assignment;
        var facade = adapter.AssignmentInternal;
        // A non-numeric serial number typed into the grid leaves the stored value at 0.
        facade.SerialNumberInternal = "abc";
        Assert.Equal(0, assignment.SerialNumber);
        // 0x315 and 0x10000 are both rejected, so the accepted 0x310 remains.
        facade.PortAddress = 0x310;
        facade.PortAddress = 0x315;
        facade.PortAddress = 0x10000;
        Assert.Equal(0x310, facade.PortAddress);
        // Unlike the grid, the automation setter throws COMException for an invalid host name.
        Assert.Throws<COMException>(() => assignment.NetClient = "not a host!");
        // An IP address literal is accepted, and the connection type can then be set to TCPIP.
        assignment.NetClient = "127.0.0.1";
        assignment.ConnectionType = InterfaceConnectionType.TCPIP;
        Assert.Equal("127.0.0.1", assignment.NetClient);
        Assert.Equal(InterfaceConnectionType.TCPIP, assignment.ConnectionType);
    }
}
