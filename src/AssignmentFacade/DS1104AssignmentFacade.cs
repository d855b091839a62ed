/*
 * Exposes the assignment of a DS1104 board both for editing in a property grid and through the
 * IPmDS1104Assignment automation interface. The constructor marks the assignment as DS1104.
 * AssignFromRegisterInfo rebuilds the whole assignment from a register info record, either passed
 * in or taken from the parent's assigned platform, then recalculates editability and raises a
 * change notification. Each explicit interface member first asks m_STAInvoker whether invocation
 * is required and, if so, re-enters itself through it. Otherwise it runs inside an
 * AutomationFlag(true) scope and forwards to the class's own members, with setters first checking
 * an app-domain value that can veto configuration.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;

using torneTec.PlatformManagement.Foundation.Resources;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Automation;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.PlatformAdapterObjects;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using System.Xml.Serialization;
using torneTec.Common.Automation;

#pragma warning disable CS0108

namespace torneTec.PhsExperimentAdapter.AssignmentFacade
{
    #region DS1104AssignmentFacade

    [ComVisible(true), TypeConverter(typeof(ExpandableObjectConverter))]
    public class DS1104AssignmentFacade : PhsAssignmentFacade, IPmDS1104Assignment
    {
        /// <summary>
        /// One invoker per facade; every explicit interface member below consults it before
        /// touching the base state.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();


        #region constructor
        public DS1104AssignmentFacade(IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated,
            ExtensionNGBase parent) :
            base(isDisconnected, isAutomated, parent)
        {
            // Set here so the assignment reports DS1104 from construction on;
            // AssignFromRegisterInfo later replaces the whole AssignmentInfo and takes the type
            // from the parent instead.
            this.AssignmentInfoInternal.PlatformType = PfmPlatformType.PltDS1104;
        }
        #endregion constructor

        #region public members

        #region PortAddressInternal
        /// <summary>
        /// Like the two overrides below, this only forwards to the base; its visible effect is that
        /// Browsable(false) keeps the value out of the property grid.
        /// </summary>
        [Browsable(false)]
        public override string PortAddressInternal
        {
            get
            {
                return base.PortAddressInternal;
            }
            set
            {
                base.PortAddressInternal = value;
            }
        }
        #endregion PortAddressInternal

        #region ConnectionTypeInternal
        [Browsable(false)]
        public override string ConnectionTypeInternal
        {
            get { return base.ConnectionTypeInternal; }
            set
            {
                base.ConnectionTypeInternal = value;
            }
        }

        #endregion ConnectionTypeInternal

        #region IPAddressInternal
        [Browsable(false)]
        public override string IPAddressInternal
        {
            get { return base.IPAddressInternal; }
            set
            {
                base.IPAddressInternal = value;
            }
        }

        #endregion IPAddressInternal


        public override void AssignFromRegisterInfo(PfmAssignmentMode mode, IPlatformRegisterInfo registerInfo)
        {
            // A null argument falls back to the register info of the parent's assigned platform;
            // if nothing is assigned either, registerInfo stays null.
            if (null == registerInfo && ((IPlatformAssignment2)this.Parent).AssignedPlatform != null)
            {
                registerInfo = ((IPlatformRegister)(((IPlatformAssignment2)this.Parent).AssignedPlatform)).RegisterInfo;
            }

            // A fresh AssignmentInfo discards any board name, serial number or mode from an
            // earlier assignment, so with null register info only the platform type is set.
            this.AssignmentInfoInternal = new AssignmentInfo();
            this.AssignmentInfoInternal.PlatformType = this.Parent.ProvidedPlatformType;
            if (registerInfo != null)
            {
                this.AssignmentInfoInternal.ConnectionType = registerInfo.ConnectionType;
                this.AssignmentInfoInternal.NetClient = registerInfo.IPAddress;
                // Connection type and IP address are copied for every mode, but only the
                // identifier matching the mode follows: SetByName takes BoardName,
                // SetBySerialNumber takes SerialNumber, any other mode copies neither.
                this.AssignmentInfoInternal.Mode = mode;
                switch (mode)
                {
                    case PfmAssignmentMode.SetByName:
                        this.AssignmentInfoInternal.BoardName = registerInfo.BoardName;
                        break;
                    case PfmAssignmentMode.SetBySerialNumber:
                        this.AssignmentInfoInternal.SerialNumber = registerInfo.SerialNumber;
                        break;
                }
            }
            // Runs only after the new info is fully filled, so both this and the notification work
            // on the new assignment rather than the replaced one.
            this.CalculateEditables();
            this.OnPropertyChanged();
        }

        #endregion public members

        #region IPmDS1104Assignment

        /// <summary>
        /// Hides the inherited Mode from the property grid while still forwarding to base.Mode; the
        /// explicit interface Mode below resolves to this property.
        /// </summary>
        [Browsable(false)]
        public new AssignmentMode Mode
        {
            get { return base.Mode; }
            set { base.Mode = value; }
        }

        public new bool SupportsAssignmentMode(AssignmentMode mode)
        {
            return base.SupportsAssignmentMode(mode);
        }


        string IPmDS1104Assignment.BoardName
        {
            get 
            {
                // When the invoker reports that a call is required, the same explicit getter is
                // handed to m_STAInvoker.Call and its result returned, so the body below runs only
                // when no such hop is needed.
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<string>(new STAInvoker.STACallWrapper<string>(() => ((IPmDS1104Assignment)this).BoardName));
                }
                using (new AutomationFlag(true))
                {
                    return BoardName;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The new value travels as the wrapper's argument, and the early return keeps
                    // the assignment from also running on this path.
                    m_STAInvoker.Call(new STAInvoker.STACallWrapperVoid<string>(newValue => ((IPmDS1104Assignment)this).BoardName = newValue), value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    // Configuration can be vetoed through app-domain data under this key: only an
                    // object[] of exactly two items, false followed by a string, blocks the write,
                    // and the string becomes the exception message. For example {false, "locked"}
                    // throws with "locked", while {true, "locked"}, no entry or a three-item array
                    // lets the assignment proceed.
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (data != null && data.Length == 2 && data[0] is bool && !(bool)data[0] && data[1] is string)
                    {
                        throw new InvalidOperationException((string)data[1]);
                    }
                    BoardName = value;
                }
            }
        }

        int IPmDS1104Assignment.SerialNumber
        {
            get 
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<int>(new STAInvoker.STACallWrapper<int>(() => ((IPmDS1104Assignment)this).SerialNumber));
                }
                using (new AutomationFlag(true))
                {
                    return SerialNumber;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call(new STAInvoker.STACallWrapperVoid<int>(newValue => ((IPmDS1104Assignment)this).SerialNumber = newValue), value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    // Same veto as the BoardName setter, checked after the invoker hop and inside
                    // the AutomationFlag scope; a blocked call leaves SerialNumber unchanged.
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (data != null && data.Length == 2 && data[0] is bool && !(bool)data[0] && data[1] is string)
                    {
                        throw new InvalidOperationException((string)data[1]);
                    }
                    SerialNumber = value;
                }
            }
        }

        AssignmentMode IPmDS1104Assignment.Mode
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<AssignmentMode>(new STAInvoker.STACallWrapper<AssignmentMode>(() => ((IPmDS1104Assignment)this).Mode));
                }
                using (new AutomationFlag(true))
                {
                    return Mode;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call(new STAInvoker.STACallWrapperVoid<AssignmentMode>(newValue => ((IPmDS1104Assignment)this).Mode = newValue), value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    // Same veto check; a blocked call leaves Mode unchanged.
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (data != null && data.Length == 2 && data[0] is bool && !(bool)data[0] && data[1] is string)
                    {
                        throw new InvalidOperationException((string)data[1]);
                    }
                    Mode = value;
                }
            }
        }

        bool IPmDS1104Assignment.SupportsAssignmentMode(AssignmentMode mode)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                // The explicit method itself is passed as the wrapper, so the invoked call
                // re-enters this same method with mode.
                return m_STAInvoker.Call<bool, AssignmentMode>(new STAInvoker.STACallWrapper<bool, AssignmentMode>(((IPmDS1104Assignment)this).SupportsAssignmentMode), mode);
            }
            using (new AutomationFlag(true))
            {
                // Resolves to the public new SupportsAssignmentMode, which in turn calls the base
                // implementation.
                return SupportsAssignmentMode(mode);
            }
        }

        #endregion

    }

    #endregion DS1104AssignmentFacade
}
