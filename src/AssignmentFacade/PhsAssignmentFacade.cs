/*
 * Exposes one platform assignment to a property grid and to automation: mode, connection type,
 * network client, board name, serial number and port address. Every value lives in the base
 * class's AssignmentInfoInternal record. The non-browsable properties throw COMException while
 * connected. The browsable "...Internal" properties show "---" for fields that do not apply to the
 * current mode. CalculateEditables sets the flags named in each DependencyInvokeBinding attribute,
 * so the editable grid rows follow mode and connection type. Most setters pass old and new values
 * to Parent.CheckIsPlatformDirty before writing, then raise OnPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation.Utils;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.PlatformObjects.Common;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformObjects.Controls;
using torneTec.PlatformObjects.UITypeEditors;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using Resources = torneTec.PlatformObjects.RDV.Resources;

namespace torneTec.PhsExperimentAdapter.AssignmentFacade;

/// <summary>
/// ExpandableObjectConverter lets the grid show this object as an expandable node with its
/// browsable properties as child rows.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class PhsAssignmentFacade : AssignmentFacade<AssignmentInfo>, INotifyPropertyChanged, IRestrictEnumeration
{
    /// <summary>
    /// Backing flag for PortAddressEditable; CalculateEditables rewrites it whenever it runs.
    /// </summary>
    private bool portAddressEditable;
    /// <summary>
    /// Owning extension; AssignFromRegisterInfo casts it to IPlatformAssignment2 and
    /// IPlatformRegister, and setters report changes to it through CheckIsPlatformDirty.
    /// </summary>
    protected ExtensionNGBase Parent { get; set; }

    /// <summary>
    /// Backing flag for SerialNumberEditable, cleared and set by CalculateEditables.
    /// </summary>
    private bool serialNumberEditable;
    /// <summary>
    /// Starts as a local simulation assignment with port address 768 (0x300), a multiple of 16 that
    /// the PortAddress rule accepts, then computes the edit flags for that state.
    /// </summary>
    public PhsAssignmentFacade(IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated, ExtensionNGBase parent)
        : base(isDisconnected, isAutomated, parent)
    {
        AssignmentInfoInternal.ConnectionType = PfmInterfaceConnectionType.Local;
        AssignmentInfoInternal.Mode = PfmAssignmentMode.Simulation;
        AssignmentInfoInternal.PortAddress = 768;
        CalculateEditables();
        Parent = parent;
    }

    /// <summary>
    /// Rebuilds the assignment from register info, or, when none is passed, from the register info
    /// of the parent's currently assigned platform. With no register info at all, only PlatformType
    /// is set and mode is not applied. Example: mode Automation on a SCALEXIO over a non-network
    /// connection copies BoardName only; any other platform or a network connection copies
    /// PortAddress instead; CockpitMode copies SerialNumber.
    /// </summary>
    public override void AssignFromRegisterInfo(PfmAssignmentMode mode, IPlatformRegisterInfo registerInfo)
    {
        if ((null == registerInfo) && (((IPlatformAssignment2)Parent).AssignedPlatform != null))
        {
            registerInfo = ((IPlatformRegister)((IPlatformAssignment2)Parent).AssignedPlatform).RegisterInfo;
        }

        // A fresh record replaces the old one, so any field not copied below holds what a new
        // AssignmentInfo holds, not its previous value.
        AssignmentInfoInternal = new AssignmentInfo();
        AssignmentInfoInternal.PlatformType = Parent.ProvidedPlatformType;
        if (registerInfo != null)
        {
            AssignmentInfoInternal.ConnectionType = registerInfo.ConnectionType;
            AssignmentInfoInternal.NetClient = registerInfo.IPAddress;
            AssignmentInfoInternal.Mode = mode;
            switch (mode)
            {
                case PfmAssignmentMode.Simulation:
                    break;
                case PfmAssignmentMode.Automation:
                    if ((AssignmentInfoInternal.PlatformType == PfmPlatformType.SCALEXIO) && (AssignmentInfoInternal.ConnectionType != PfmInterfaceConnectionType.Network))
                    {
                        AssignmentInfoInternal.BoardName = registerInfo.BoardName;
                        break;
                    }
                    AssignmentInfoInternal.PortAddress = registerInfo.PortAddress;
                    break;
                case PfmAssignmentMode.CockpitMode:
                    AssignmentInfoInternal.SerialNumber = registerInfo.SerialNumber;
                    break;
                default:
                    break;
            }
        }

        // Mode and connection type may have changed, so the edit flags are recomputed before
        // listeners are told.
        CalculateEditables();
        OnPropertyChanged();
    }

    /// <summary>
    /// Automation-facing view of the connection type; it casts between the public and internal enum
    /// types.
    /// </summary>
    [Browsable(false)]
    public virtual InterfaceConnectionType ConnectionType
    {
        get
        {
            return (InterfaceConnectionType)AssignmentInfoInternal.ConnectionType;
        }

        set
        {
            if (IsDisconnected.Invoke())
            {
                // The dirty check runs before the write, so it compares the stored old value with
                // the new one.
                Parent.CheckIsPlatformDirty(Resources.RDVResources.IDS_DISPLAY_NAME_CONNECTION_TYPE, AssignmentInfoInternal.ConnectionType, value);
                AssignmentInfoInternal.ConnectionType = (PfmInterfaceConnectionType)value;
                OnPropertyChanged();
            }
            else
            {
                throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED);
            }
        }
    }

    /// <summary>
    /// Automation-facing port address.
    /// </summary>
    [Browsable(false)]
    public int PortAddress
    {
        get
        {
            return AssignmentInfoInternal.PortAddress;
        }

        set
        {
            if (IsDisconnected.Invoke())
            {
                // Only values 0 to 0xFFF0 that are multiples of 16 are stored, e.g. 0x310 is kept
                // but 0x305 or 0xFFF8 is dropped silently; the change event fires either way and
                // no dirty check is made.
                if ((value >= 0) && (value <= 0xFFF0) && (0 == (value % 16)))
                {
                    AssignmentInfoInternal.PortAddress = value;
                }

                OnPropertyChanged();
            }
            else
            {
                throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED);
            }
        }
    }

    /// <summary>
    /// Serial number is stored as a string; this integer view returns 0 for empty or non-numeric
    /// text such as "12a". The setter stores the decimal text of the value.
    /// </summary>
    [Browsable(false)]
    public int SerialNumber
    {
        get
        {
            if (string.IsNullOrEmpty(AssignmentInfoInternal.SerialNumber))
            {
                return 0;
            }

            int result = 0;
            if (int.TryParse(AssignmentInfoInternal.SerialNumber, out result))
            {
                return result;
            }

            return 0;
        }

        set
        {
            if (IsDisconnected.Invoke())
            {
                AssignmentInfoInternal.SerialNumber = value.ToString();
                OnPropertyChanged();
            }
            else
            {
                throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED);
            }
        }
    }
    
    
    /// <summary>
    /// Automation-facing board name, writable only while disconnected.
    /// </summary>
    [Browsable(false)]
    public override string BoardName
    {
        get
        {
            return AssignmentInfoInternal.BoardName;
        }

        set
        {
            if (IsDisconnected.Invoke())
            {
                Parent.CheckIsPlatformDirty(Resources.RDVResources.IDS_DISPLAY_NAME_BOARD_NAME, AssignmentInfoInternal.BoardName, value);
                AssignmentInfoInternal.BoardName = value;
                OnPropertyChanged();
            }
            else
            {
                throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED);
            }
        }
    }

    /// <summary>
    /// Grid row for the assignment mode; the setter does no connection check itself, and its
    /// editability comes from AssignmentModeEditable.
    /// </summary>
    [HelpID(50344066)]
    [SortOrder(8000)]
    [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 80000)]
    [LocalizableDescription("IDS_DESCRIPTION_ASSIGNMENT_MODE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
    [LocalizableDisplayName("IDS_DISPLAY_NAME_ASSIGNMENT_MODE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
    [Browsable(true)]
    [Editor(typeof(RestrictedEnumUITypeEditor), typeof(UITypeEditor))]
    [DependencyInvokeBinding("AssignmentModeEditable", true)]
    public virtual AssignmentMode ModeInternal
    {
        get
        {
            return (AssignmentMode)AssignmentInfoInternal.Mode;
        }

        set
        {
            Parent.CheckIsPlatformDirty(Resources.RDVResources.IDS_DISPLAY_NAME_ASSIGNMENT_MODE, AssignmentInfoInternal.Mode, value);
            AssignmentInfoInternal.Mode = (PfmAssignmentMode)value;
            // Which rows are editable depends on mode, so the flags are recomputed on every mode
            // change.
            CalculateEditables();
            OnPropertyChanged();
        }
    }
    
    /// <summary>
    /// Grid row for the board name: shows the stored name only in Automation mode, otherwise "---".
    /// The setter stores the text as given.
    /// </summary>
    [SortOrder(6000)]
    [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 80000)]
    [LocalizableDescription("IDS_DESCRIPTION_ASSIGNMENT_BOARDNAME", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
    [HelpID(50344065)]
    [LocalizableDisplayName("IDS_DISPLAY_NAME_ASSIGNMENT_BOARDNAME", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
    [Browsable(true)]
    [DependencyInvokeBinding("BoardNameEditable", true)]
    public string BoardNameInternal
    {
        get
        {
            string value = (AssignmentInfoInternal.Mode == PfmAssignmentMode.Automation) ? AssignmentInfoInternal.BoardName : string.Empty;
            return StringToDefaultString(value);
        }

        set
        {
            Parent.CheckIsPlatformDirty(Resources.RDVResources.IDS_DISPLAY_NAME_ASSIGNMENT_BOARDNAME, AssignmentInfoInternal.BoardName, value);
            AssignmentInfoInternal.BoardName = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Automation-facing network client; the value goes by reference to the validator and whatever
    /// it leaves there is what gets stored.
    /// </summary>
    [Browsable(false)]
    public override string NetClient
    {
        get
        {
            return AssignmentInfoInternal.NetClient;
        }

        set
        {
            if (IsDisconnected.Invoke())
            {
                if (NetworkClientsHelper.IsValidIpAddressOrHostName(ref value))
                {
                    AssignmentInfoInternal.NetClient = value;
                    OnPropertyChanged();
                }
                else
                {
                    throw new COMException(CommonResources.IDS_EXCEPT_INVALID_ASSIGNMENT_IPADDRESS);
                }
            }
            else
            {
                throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED);
            }
        }
    }

    /// <summary>
    /// Grid row for the IP address or host name, shown only for Automation over a Network
    /// connection.
    /// </summary>
    [Editor(typeof(RecentNetworkClientsTypeEditor), typeof(UITypeEditor))]
    [LocalizableDisplayName("IDS_DISPLAY_NAME_ASSIGNMENT_NETCLIENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
    [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 80000)]
    [LocalizableDescription("IDS_DESCRIPTION_ASSIGNMENT_NETCLIENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
    [HelpID(50344061)]
    [SortOrder(3000)]
    [Browsable(true)]
    [DependencyInvokeBinding("NetClientEditable", true)]
    public virtual string IPAddressInternal
    {
        get
        {
            var value = ((AssignmentInfoInternal.Mode == PfmAssignmentMode.Automation) && (ConnectionType == InterfaceConnectionType.Network)) ? AssignmentInfoInternal.NetClient : string.Empty;
            return StringToDefaultString(value);
        }

        set
        {
            // Accepts a valid address or the localized default-value text; anything else is
            // ignored without a change event.
            if (NetworkClientsHelper.IsValidIpAddressOrHostName(ref value) || (Resources.RDVResources.IDS_DEFAULT_VALUE == value))
            {
                Parent.CheckIsPlatformDirty(Resources.RDVResources.IDS_DISPLAY_NAME_IPADDRESS, AssignmentInfoInternal.NetClient, value);
                if (Resources.RDVResources.IDS_DEFAULT_VALUE != value)
                {
                    // Only real addresses go into the recent-clients list kept in user
                    // configuration data.
                    RecentNetworkClientsUCDHelper.AddToRecentNetworkClientsInUCD(value, RecentNetworkClientsUCDEntryName);
                }

                // The default-value text is stored as an empty string, which the getter shows as
                // "---" again.
                AssignmentInfoInternal.NetClient = (Resources.RDVResources.IDS_DEFAULT_VALUE == value) ? string.Empty : value;
                OnPropertyChanged();
            }
        }
    }
    
    /// <summary>
    /// Grid row for the serial number, shown only in CockpitMode with a non-empty value; the setter
    /// stores any text without validation or a dirty check.
    /// </summary>
    [SortOrder(5000)]
    [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 80000)]
    [HelpID(50344064)]
    [LocalizableDisplayName("IDS_DISPLAY_NAME_ASSIGNMENT_SERIALNUMBER", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
    [LocalizableDescription("IDS_DESCRIPTION_ASSIGNMENT_SERIALNUMBER", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
    [Browsable(true)]
    [DependencyInvokeBinding("SerialNumberEditable", true)]
    public string SerialNumberInternal
    {
        get
        {
            if (string.IsNullOrEmpty(AssignmentInfoInternal.SerialNumber) ||
                (AssignmentInfoInternal.Mode == PfmAssignmentMode.Simulation) ||
                (AssignmentInfoInternal.Mode == PfmAssignmentMode.Automation))
            {
                return "---";
            }

            return AssignmentInfoInternal.SerialNumber;
        }

        set
        {
            AssignmentInfoInternal.SerialNumber = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Grid row for the port address, shown as a hex string in Automation mode when non-zero. Its
    /// validation is RotarySwitch.IsValidPortString, not the range check in PortAddress.
    /// </summary>
    [HelpID(50344067)]
    [SortOrder(7000)]
    [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 80000)]
    [LocalizableDescription("IDS_DESCRIPTION_ASSIGNMENT_PORTADDRESS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
    [LocalizableDisplayName("IDS_DISPLAY_NAME_ASSIGNMENT_PORTADDRESS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
    [Editor(typeof(RotarySwitchTypeEditor), typeof(UITypeEditor))]
    [Browsable(true)]
    [DependencyInvokeBinding("PortAddressEditable", true)]
    public virtual string PortAddressInternal
    {
        get
        {
            if ((AssignmentInfoInternal.PortAddress == 0) || (AssignmentInfoInternal.Mode != PfmAssignmentMode.Automation))
            {
                return "---";
            }

            return FormatHelper.GetHexString(AssignmentInfoInternal.PortAddress);
        }

        set
        {
            // "---" in any letter case clears the port address to 0; an invalid string leaves it
            // unchanged, but the change event still fires.
            if (value.Equals("---", StringComparison.InvariantCultureIgnoreCase))
            {
                AssignmentInfoInternal.PortAddress = 0;
            }
            else if (RotarySwitch.IsValidPortString(value))
            {
                AssignmentInfoInternal.PortAddress = FormatHelper.GetHexValue(value, 0);
            }

            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Grid row for the connection type, "---" in Simulation and CockpitMode.
    /// </summary>
    [HelpID(50344060)]
    [SortOrder(4000)]
    [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 80000)]
    [LocalizableDescription("IDS_DESCRIPTION_ASSIGNMENT_CONNECTIONTYPE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
    [LocalizableDisplayName("IDS_DISPLAY_NAME_ASSIGNMENT_CONNECTIONTYPE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
    [Browsable(true)]
    [DependencyInvokeBinding("ConnectionTypeEditable", true)]
    [TypeConverter(typeof(ConnectionTypeConverter))]
    public virtual string ConnectionTypeInternal
    {
        get
        {
            if ((AssignmentInfoInternal.Mode == PfmAssignmentMode.Simulation) || (AssignmentInfoInternal.Mode == PfmAssignmentMode.CockpitMode))
            {
                return "---";
            }

            return ConnectionType.ToString();
        }

        set
        {
            // Any text other than the name of Network, including "---", selects Local. Going
            // through ConnectionType keeps its dirty check and its COMException while connected.
            ConnectionType = (value == InterfaceConnectionType.Network.ToString()) ? InterfaceConnectionType.Network : InterfaceConnectionType.Local;
            // NetClientEditable depends on the connection type, so the flags are recomputed after
            // it changes.
            CalculateEditables();
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Bound to ModeInternal: the mode is editable exactly while disconnected.
    /// </summary>
    [Browsable(false)]
    public bool AssignmentModeEditable
    {
        get
        {
            return IsDisconnected.Invoke();
        }
    }

    /// <summary>
    /// Clears the port, serial and net client flags, then enables rows by state. Example:
    /// disconnected in Automation over Network enables connection type, net client, board name and
    /// port address; over Local, net client stays off; in CockpitMode only the serial number; while
    /// connected none of the three. ConnectionTypeEditable and BoardNameEditable are only ever set
    /// true here, so any false value for them comes from base.CalculateEditables.
    /// </summary>
    protected override void CalculateEditables()
    {
        base.CalculateEditables();
        this.portAddressEditable = false;
        this.serialNumberEditable = false;
        this.NetClientEditable = false;
        if (IsDisconnected.Invoke())
        {
            if (AssignmentInfoInternal.Mode == PfmAssignmentMode.Automation)
            {
                ConnectionTypeEditable = true;
                NetClientEditable = (AssignmentInfoInternal.ConnectionType == PfmInterfaceConnectionType.Network);
                BoardNameEditable = true;
                portAddressEditable = true;
            }
            else if (AssignmentInfoInternal.Mode == PfmAssignmentMode.CockpitMode)
            {
                serialNumberEditable = true;
            }
        }
    }

    /// <summary>
    /// Maps null or empty to the "---" placeholder that the grid rows use for "not applicable".
    /// </summary>
    private string StringToDefaultString(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            value = "---";
        }

        return value;
    }
    #region Properties for PropertyGrid restriction

    [Browsable(false)]
    public bool PortAddressEditable
    {
        get
        {
            return portAddressEditable;
        }

        set
        {
            this.portAddressEditable = value;
        }
    }

    [Browsable(false)]
    public bool SerialNumberEditable
    {
        get
        {
            return serialNumberEditable;
        }

        set
        {
            this.serialNumberEditable = value;
        }
    }
    #endregion
    #region Recent net clients

    /// <summary>
    /// Key for the recent-clients entry in user configuration data; using the platform type name
    /// gives each platform type its own list.
    /// </summary>
    [Browsable(false)]
    private string RecentNetworkClientsUCDEntryName
    {
        get
        {
            return AssignmentInfoInternal.PlatformType.ToString();
        }
    }

    /// <summary>
    /// Gets or sets recently used host names or ip addresses from user configuration data
    /// </summary>
    [Browsable(false)]
    public List<string> RecentNetworkClients
    {
        get
        {
            // Read from user configuration data on every get, with nothing cached in this object.
            return RecentNetworkClientsUCDHelper.ReadRecentNetworkClientsFromUCD(RecentNetworkClientsUCDEntryName);
        }

        set
        {
            // Replaces the stored list for this platform type with the given one.
            RecentNetworkClientsUCDHelper.WriteRecentNetworkClientsToUCD(value, RecentNetworkClientsUCDEntryName);
        }
    }
    #endregion
}
