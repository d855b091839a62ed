/*
 * Exposes a platform board assignment to COM automation clients through IPmMABXAssignment, with
 * the platform type and connection type fixed when the object is built. Each explicit interface
 * member checks the per-instance STAInvoker and, when called from another thread, re-enters the
 * same interface member through a wrapper delegate run by the invoker. On the invoker's thread it
 * opens an AutomationFlag scope and reaches the class's own or inherited members. Every setter
 * first reads an AppDomain data slot that can block configuration, throwing
 * InvalidOperationException with the stored message instead of writing.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Automation;

namespace torneTec.PhsExperimentAdapter.AssignmentFacade
{
    [ComDefaultInterface(typeof(IPmMABXAssignment))]
    [ComVisible(true)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DS1401AssignmentFacade : PhsAssignmentFacade, IPmMABXAssignment
    {
        /// <summary>
        /// One invoker per instance. Its InvokeRequired result decides, in every interface member
        /// below, whether the call is marshalled or handled directly.
        /// </summary>
        private readonly torneTec.Common.Automation.STAInvoker m_STAInvoker = new torneTec.Common.Automation.STAInvoker();

        public DS1401AssignmentFacade(IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated,
            ExtensionNGBase parent)
            : base(isDisconnected, isAutomated, parent)
        {
            // Runs after the base constructor, so these values replace whatever the base stored in
            // AssignmentInfoInternal for these two fields.
            AssignmentInfoInternal.PlatformType = PfmPlatformType.PfmPT_PHScalexa;
            AssignmentInfoInternal.ConnectionType = PfmInterfaceConnectionType.PfmICT_Pci;
        }

        /// <summary>
        /// Hidden from property grids. Expansion itself comes from the ExpandableObjectConverter on
        /// the class. Reads and writes pass straight through to the base.
        /// </summary>
        [Browsable(false)]
        public override string PortAddressInternal
        {
            get => base.PortAddressInternal;
            set => base.PortAddressInternal = value;
        }

        [Browsable(false)]
        public override string ConnectionTypeInternal
        {
            // Always reports the fixed text "---", and the setter discards any value, so nothing
            // assigned here is kept.
            get => "---";
            set { }
        }

        /// <summary>
        /// Hides the base Mode with a public forwarding property. The unqualified Mode inside the
        /// explicit interface member resolves to this property.
        /// </summary>
        public new AssignmentMode Mode
        {
            get => base.Mode;
            set => base.Mode = value;
        }

        /// <summary>
        /// Hides the base method and forwards to it. The explicit interface SupportsAssignmentMode
        /// reaches the base through this method.
        /// </summary>
        public new bool SupportsAssignmentMode(AssignmentMode mode)
        {
            return base.SupportsAssignmentMode(mode);
        }

        string IPmMABXAssignment.BoardName
        {
            get
            {
                // From a foreign thread, the lambda calls this same interface getter again and the
                // invoker runs it. This ends after one hop only if InvokeRequired is false on the
                // invoker's thread; otherwise the call would be marshalled again.
                if (m_STAInvoker.InvokeRequired)
                {
                    var d =
                        new torneTec.Common.Automation.STAInvoker.STACallWrapper<string>(
                            () => ((IPmMABXAssignment) this).BoardName);
                    return m_STAInvoker.Call(d);
                }

                // The flag is a disposable scope, so it is disposed when the block ends, even if
                // the read throws.
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    // An explicit interface member cannot be reached by its simple name, so this
                    // reads the class's own or inherited BoardName and does not recurse.
                    return BoardName;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var d =
                        new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<string>(
                            v => ((IPmMABXAssignment) this).BoardName = v);
                    // The write has already been done by the marshalled call. The return keeps it
                    // from being repeated on the calling thread.
                    m_STAInvoker.Call(d, value);
                    return;
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    // Blocks only when the slot holds an object[] of exactly two items, with a
                    // false bool first and a string second. For example, {false, "Locked"} throws
                    // with "Locked". A missing slot, {true, "x"}, or a one-item array lets the
                    // write go ahead.
                    if (AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") is
                        object[] muteState &&
                        muteState.Length == 2 &&
                        muteState[0] is bool &&
                        !(bool) muteState[0] &&
                        muteState[1] is string message)
                    {
                        // Thrown before the assignment, so BoardName keeps its old value. The
                        // AutomationFlag scope is still disposed.
                        throw new InvalidOperationException(message);
                    }

                    BoardName = value;
                }
            }
        }

        /// <summary>
        /// Uses the same marshal, flag and guard pattern as BoardName, applied to the serial
        /// number.
        /// </summary>
        int IPmMABXAssignment.SerialNumber
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var d = new torneTec.Common.Automation.STAInvoker.STACallWrapper<int>(
                        () => ((IPmMABXAssignment) this).SerialNumber);
                    return m_STAInvoker.Call(d);
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return SerialNumber;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var d =
                        new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<int>(
                            v => ((IPmMABXAssignment) this).SerialNumber = v);
                    m_STAInvoker.Call(d, value);
                    return;
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    // Same configuration guard. A blocked write leaves SerialNumber unchanged.
                    if (AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") is
                        object[] muteState &&
                        muteState.Length == 2 &&
                        muteState[0] is bool &&
                        !(bool) muteState[0] &&
                        muteState[1] is string message)
                    {
                        throw new InvalidOperationException(message);
                    }

                    SerialNumber = value;
                }
            }
        }

        /// <summary>
        /// The interface uses InterfaceConnectionType, while the constructor sets a
        /// PfmInterfaceConnectionType on AssignmentInfoInternal. These getters and setters go
        /// through the inherited ConnectionType member instead.
        /// </summary>
        InterfaceConnectionType IPmMABXAssignment.ConnectionType
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var d = new torneTec.Common.Automation.STAInvoker.STACallWrapper<InterfaceConnectionType>(
                        () => ((IPmMABXAssignment) this).ConnectionType);
                    return m_STAInvoker.Call(d);
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return ConnectionType;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var d =
                        new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<InterfaceConnectionType>(
                            v => ((IPmMABXAssignment) this).ConnectionType = v);
                    m_STAInvoker.Call(d, value);
                    return;
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    // Same configuration guard. A blocked write throws before ConnectionType is
                    // assigned.
                    if (AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") is
                        object[] muteState &&
                        muteState.Length == 2 &&
                        muteState[0] is bool &&
                        !(bool) muteState[0] &&
                        muteState[1] is string message)
                    {
                        throw new InvalidOperationException(message);
                    }

                    ConnectionType = value;
                }
            }
        }

        /// <summary>
        /// Same pattern for the network client string. The value is passed through without any
        /// check here.
        /// </summary>
        string IPmMABXAssignment.NetClient
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var d =
                        new torneTec.Common.Automation.STAInvoker.STACallWrapper<string>(
                            () => ((IPmMABXAssignment) this).NetClient);
                    return m_STAInvoker.Call(d);
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return NetClient;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var d =
                        new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<string>(
                            v => ((IPmMABXAssignment) this).NetClient = v);
                    m_STAInvoker.Call(d, value);
                    return;
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    // Same configuration guard. A blocked write leaves NetClient untouched.
                    if (AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") is
                        object[] muteState &&
                        muteState.Length == 2 &&
                        muteState[0] is bool &&
                        !(bool) muteState[0] &&
                        muteState[1] is string message)
                    {
                        throw new InvalidOperationException(message);
                    }

                    NetClient = value;
                }
            }
        }

        /// <summary>
        /// The unqualified Mode below is the public forwarding property, so reads and writes end up
        /// on base.Mode.
        /// </summary>
        AssignmentMode IPmMABXAssignment.Mode
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var d =
                        new torneTec.Common.Automation.STAInvoker.STACallWrapper<AssignmentMode>(
                            () => ((IPmMABXAssignment) this).Mode);
                    return m_STAInvoker.Call(d);
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return Mode;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var d =
                        new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<AssignmentMode>(
                            v => ((IPmMABXAssignment) this).Mode = v);
                    m_STAInvoker.Call(d, value);
                    return;
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    // Same configuration guard. When it blocks, base.Mode is not changed.
                    if (AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") is
                        object[] muteState &&
                        muteState.Length == 2 &&
                        muteState[0] is bool &&
                        !(bool) muteState[0] &&
                        muteState[1] is string message)
                    {
                        throw new InvalidOperationException(message);
                    }

                    Mode = value;
                }
            }
        }

        bool IPmMABXAssignment.SupportsAssignmentMode(AssignmentMode mode)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                // The interface method is converted to a wrapper delegate that takes the mode.
                // Call passes the mode on, and the method is re-entered on the invoker's thread.
                var d =
                    new torneTec.Common.Automation.STAInvoker.STACallWrapper<bool, AssignmentMode>(
                        ((IPmMABXAssignment) this).SupportsAssignmentMode);
                return m_STAInvoker.Call(d, mode);
            }

            using (new torneTec.Common.Automation.AutomationFlag(true))
            {
                // Resolves to the public hiding method, which forwards to the base implementation.
                // Because an explicit member cannot be named this way, this does not recurse.
                return SupportsAssignmentMode(mode);
            }
        }
    }
}
