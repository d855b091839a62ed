/*
 * Exposes a DS1005 board's details to COM automation clients through explicit
 * IPmDS1005BoardDetails getters, and offers a name-keyed GetProperty lookup. Each getter first
 * asks the class's STAInvoker whether the call must be forwarded. If so, it wraps itself in a
 * delegate and hands that to the invoker. Otherwise it reads the same-named member, reached by
 * simple name, inside an AutomationFlag(true) scope. GetProperty takes a different route and reads
 * every value through the owner extension's assigned automation facade, cast to IPmDS1005Platform.
 */
using System;
using System.Runtime.InteropServices;

using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Automation;
using torneTec.Common.Automation;

using torneTec.PlatformManagement.PlatformObjects;

namespace torneTec.PhsExperimentAdapter.BoardDetails
{
	/// <summary>
	/// COM clients get a late-bound dispatch class interface whose default is
	/// IPmDS1005BoardDetails. Every board value is implemented explicitly, so it is reachable only
	/// through that interface and not through a reference typed as this class.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[ComDefaultInterface(typeof(torneTec.PlatformManagement.Automation.IPmDS1005BoardDetails))]
	public class DS1005BoardDetails : PhsBoardDetails, torneTec.PlatformManagement.Automation.IPmDS1005BoardDetails
	{
		/// <summary>
		/// STAInvoker that is used to forward platform functions calls to 
		/// the STA thread.
		/// </summary>
		private STAInvoker m_STAInvoker = new STAInvoker();

		#region C'tor
		/// <summary>
		/// Adds no state of its own beyond the invoker field; the owner and both delegates go
		/// unchanged to the base class.
		/// </summary>
		public DS1005BoardDetails(ExtensionNGBase owner, IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated)
			: base(owner, isDisconnected, isAutomated)
		{
		}
		#endregion

		#region Attributes
		/// <summary>
		/// Every getter below follows the same two-path shape. A new board value must copy it with
		/// its own delegate type and reflected method name.
		/// </summary>
		double IPmDS1005BoardDetails.ProcessorTemperature
		{
			get 
			{
				// True when this call must be forwarded. The forwarded delegate targets this same
				// getter, so these checks run again on the invoker's side.
				if (m_STAInvoker.InvokeRequired)
				{
					// The string must equal the name this explicit getter carries under
					// reflection: the full interface name, then get_ and the property. Renaming
					// the interface, its namespace or the property only fails at run time, when
					// CreateDelegate throws ArgumentException.
					STAInvoker.STACallWrapper<double> wrapper = (STAInvoker.STACallWrapper<double>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<double>), this, "torneTec.PlatformManagement.Automation.IPmDS1005BoardDetails.get_ProcessorTemperature");
					return m_STAInvoker.Call<double>(wrapper);
				}

				// Unqualified ProcessorTemperature cannot bind to this explicit implementation, so
				// it reads another member of that name. The AutomationFlag scope is disposed after
				// the value is read, even if the read throws.
				using(new AutomationFlag(true))
				return ProcessorTemperature;
			}
		}

		int IPmDS1005BoardDetails.PortAddress
		{
			get 
			{
				if (m_STAInvoker.InvokeRequired)
				{
					STAInvoker.STACallWrapper<int> wrapper = (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmDS1005BoardDetails.get_PortAddress");
					return m_STAInvoker.Call<int>(wrapper);
				}

				using(new AutomationFlag(true))
				return PortAddress;
			}
		}

		string IPmDS1005BoardDetails.ProcessorType
		{
			get 
			{
				if (m_STAInvoker.InvokeRequired)
				{
					STAInvoker.STACallWrapper<string> wrapper = (STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this, "torneTec.PlatformManagement.Automation.IPmDS1005BoardDetails.get_ProcessorType");
					return m_STAInvoker.Call<string>(wrapper);
				}

				using(new AutomationFlag(true))
				return ProcessorType;
			}
		}

		torneTec.PlatformManagement.Automation.ProcessorState IPmDS1005BoardDetails.ProcessorState
		{
			get 
			{
				if (m_STAInvoker.InvokeRequired)
				{
					STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.ProcessorState> wrapper = (STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.ProcessorState>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.ProcessorState>), this, "torneTec.PlatformManagement.Automation.IPmDS1005BoardDetails.get_ProcessorState");
					return m_STAInvoker.Call<torneTec.PlatformManagement.Automation.ProcessorState>(wrapper);
				}

				using(new AutomationFlag(true))
				return ProcessorState;
			}
		}

		double IPmDS1005BoardDetails.ProcessorFrequency
		{
			get 
			{
				if (m_STAInvoker.InvokeRequired)
				{
					STAInvoker.STACallWrapper<double> wrapper = (STAInvoker.STACallWrapper<double>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<double>), this, "torneTec.PlatformManagement.Automation.IPmDS1005BoardDetails.get_ProcessorFrequency");
					return m_STAInvoker.Call<double>(wrapper);
				}

				using(new AutomationFlag(true))
				return ProcessorFrequency;
			}
		}

		int IPmDS1005BoardDetails.SerialNumber
		{
			get 
			{
				if (m_STAInvoker.InvokeRequired)
				{
					STAInvoker.STACallWrapper<int> wrapper = (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmDS1005BoardDetails.get_SerialNumber");
					return m_STAInvoker.Call<int>(wrapper);
				}

				using(new AutomationFlag(true))
				return SerialNumber;
			}
		}

		string IPmDS1005BoardDetails.BoardVersion
		{
			get 
			{
				if (m_STAInvoker.InvokeRequired)
				{
					STAInvoker.STACallWrapper<string> wrapper = (STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this, "torneTec.PlatformManagement.Automation.IPmDS1005BoardDetails.get_BoardVersion");
					return m_STAInvoker.Call<string>(wrapper);
				}

				using(new AutomationFlag(true))
				return BoardVersion;
			}
		}


		double IPmDS1005BoardDetails.BusFrequency
		{
			get 
			{
				if (m_STAInvoker.InvokeRequired)
				{
					STAInvoker.STACallWrapper<double> wrapper = (STAInvoker.STACallWrapper<double>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<double>), this, "torneTec.PlatformManagement.Automation.IPmDS1005BoardDetails.get_BusFrequency");
					return m_STAInvoker.Call<double>(wrapper);
				}

				using(new AutomationFlag(true))
				return BusFrequency;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// See <see cref="ExtensionNGBase.GetProperty"/>.
		/// </summary>
		/// <param name="identifier">Name of the requested property</param>
		/// <returns>Requested PropertyObject</returns>
		override protected object GetProperty(string identifier)
		{
			// Stays null for any identifier not matched below, including case variants such as
			// "boardversion", because the switch compares exactly.
			object result = null;

			switch(identifier)
			{
				case "BoardVersion" :
					// Requires the assigned facade to implement IPmDS1005Platform; otherwise the
					// as-cast gives null and the member access throws NullReferenceException.
					// Value-typed results such as the double frequencies are boxed into result.
					result = (this.OwnerExtension.AssignedAutomationFacade as 
						torneTec.PlatformManagement.Automation.IPmDS1005Platform).BoardDetails.BoardVersion;
					break;
				case "BusFrequency" :
					result = (this.OwnerExtension.AssignedAutomationFacade as 
						torneTec.PlatformManagement.Automation.IPmDS1005Platform).BoardDetails.BusFrequency;
					break;
				case "PortAddress" :
					result = (this.OwnerExtension.AssignedAutomationFacade as 
						torneTec.PlatformManagement.Automation.IPmDS1005Platform).BoardDetails.PortAddress;
					break;
				case "ProcessorFrequency" :
					result = (this.OwnerExtension.AssignedAutomationFacade as 
						torneTec.PlatformManagement.Automation.IPmDS1005Platform).BoardDetails.ProcessorFrequency;
					break;
				case "ProcessorState" :
					result = (this.OwnerExtension.AssignedAutomationFacade as 
						torneTec.PlatformManagement.Automation.IPmDS1005Platform).BoardDetails.ProcessorState;
					break;
				case "ProcessorTemperature" :
					result = (this.OwnerExtension.AssignedAutomationFacade as 
						torneTec.PlatformManagement.Automation.IPmDS1005Platform).BoardDetails.ProcessorTemperature;
					break;
				case "ProcessorType" :
					result = (this.OwnerExtension.AssignedAutomationFacade as 
						torneTec.PlatformManagement.Automation.IPmDS1005Platform).BoardDetails.ProcessorType;
					break;
				case "SerialNumber" :
					result = (this.OwnerExtension.AssignedAutomationFacade as 
						torneTec.PlatformManagement.Automation.IPmDS1005Platform).BoardDetails.SerialNumber;
					break;
			}

			// Returns the boxed value or null; this override never consults the base
			// implementation.
			return result;
		}
		#endregion
	}
}
