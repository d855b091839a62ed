/*
 * Exposes a DS1006 board's details to COM automation clients through explicit
 * IPmDS1006BoardDetails getters, plus a name-keyed GetProperty lookup. Each getter checks the
 * class's STAInvoker. When forwarding is required, the getter turns itself into a delegate and
 * runs it through the invoker. Otherwise it returns the same-named member, reached by simple name,
 * inside an AutomationFlag(true) scope. GetProperty bypasses those getters and reads the values
 * from the owner extension's assigned automation facade, cast to IPmDS1006Platform.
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
	/// The default COM interface is IPmDS1006BoardDetails, and all board values are explicit
	/// implementations of it. Clients must therefore go through that interface, or through
	/// late-bound dispatch, to reach them.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[ComDefaultInterface(typeof(torneTec.PlatformManagement.Automation.IPmDS1006BoardDetails))]
	public class DS1006BoardDetails : PhsBoardDetails, torneTec.PlatformManagement.Automation.IPmDS1006BoardDetails
	{
		/// <summary>
		/// STAInvoker that is used to forward platform functions calls to 
		/// the STA thread.
		/// </summary>
		private STAInvoker m_STAInvoker = new STAInvoker();

		#region C'tor
		/// <summary>
		/// Holds nothing beyond the invoker; all three arguments pass straight to the base
		/// constructor.
		/// </summary>
		public DS1006BoardDetails(ExtensionNGBase owner, IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated)
			: base(owner, isDisconnected, isAutomated)
		{
		}
		#endregion

		#region Attributes
		/// <summary>
		/// All eight getters share this shape, differing only in the value type, the reflected name
		/// and the member read on the direct path.
		/// </summary>
		double IPmDS1006BoardDetails.ProcessorTemperature
		{
			get 
			{
				// When true, the call is handed off. The handed-off delegate re-enters this same
				// getter, so the check is repeated on the invoker's side.
				if (m_STAInvoker.InvokeRequired)
				{
					// The reflected name must use IPmDS1006BoardDetails. A string copied from the
					// DS1005 class unchanged would make CreateDelegate throw ArgumentException at
					// run time.
					STAInvoker.STACallWrapper<double> wrapper = (STAInvoker.STACallWrapper<double>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<double>), this, "torneTec.PlatformManagement.Automation.IPmDS1006BoardDetails.get_ProcessorTemperature");
					return m_STAInvoker.Call<double>(wrapper);
				}

				// The simple name cannot reach this explicit getter, so it reads the other
				// ProcessorTemperature member. The AutomationFlag scope ends once that value is
				// obtained or the read throws.
				using(new AutomationFlag(true))
				return ProcessorTemperature;
			}
		}

		int IPmDS1006BoardDetails.PortAddress
		{
			get 
			{
				if (m_STAInvoker.InvokeRequired)
				{
					STAInvoker.STACallWrapper<int> wrapper = (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmDS1006BoardDetails.get_PortAddress");
					return m_STAInvoker.Call<int>(wrapper);
				}

				using(new AutomationFlag(true))
				return PortAddress;
			}
		}

		string IPmDS1006BoardDetails.ProcessorType
		{
			get 
			{
				if (m_STAInvoker.InvokeRequired)
				{
					STAInvoker.STACallWrapper<string> wrapper = (STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this, "torneTec.PlatformManagement.Automation.IPmDS1006BoardDetails.get_ProcessorType");
					return m_STAInvoker.Call<string>(wrapper);
				}

				using(new AutomationFlag(true))
				return ProcessorType;
			}
		}

		torneTec.PlatformManagement.Automation.ProcessorState IPmDS1006BoardDetails.ProcessorState
		{
			get 
			{
				if (m_STAInvoker.InvokeRequired)
				{
					STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.ProcessorState> wrapper = (STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.ProcessorState>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.ProcessorState>), this, "torneTec.PlatformManagement.Automation.IPmDS1006BoardDetails.get_ProcessorState");
					return m_STAInvoker.Call<torneTec.PlatformManagement.Automation.ProcessorState>(wrapper);
				}

				using(new AutomationFlag(true))
				return ProcessorState;
			}
		}

		double IPmDS1006BoardDetails.ProcessorFrequency
		{
			get 
			{
				if (m_STAInvoker.InvokeRequired)
				{
					STAInvoker.STACallWrapper<double> wrapper = (STAInvoker.STACallWrapper<double>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<double>), this, "torneTec.PlatformManagement.Automation.IPmDS1006BoardDetails.get_ProcessorFrequency");
					return m_STAInvoker.Call<double>(wrapper);
				}

				using(new AutomationFlag(true))
				return ProcessorFrequency;
			}
		}

		int IPmDS1006BoardDetails.SerialNumber
		{
			get 
			{
				if (m_STAInvoker.InvokeRequired)
				{
					STAInvoker.STACallWrapper<int> wrapper = (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmDS1006BoardDetails.get_SerialNumber");
					return m_STAInvoker.Call<int>(wrapper);
				}

				using(new AutomationFlag(true))
				return SerialNumber;
			}
		}

		string IPmDS1006BoardDetails.BoardVersion
		{
			get 
			{
				if (m_STAInvoker.InvokeRequired)
				{
					STAInvoker.STACallWrapper<string> wrapper = (STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this, "torneTec.PlatformManagement.Automation.IPmDS1006BoardDetails.get_BoardVersion");
					return m_STAInvoker.Call<string>(wrapper);
				}

				using(new AutomationFlag(true))
				return BoardVersion;
			}
		}


		double IPmDS1006BoardDetails.BusFrequency
		{
			get 
			{
				if (m_STAInvoker.InvokeRequired)
				{
					STAInvoker.STACallWrapper<double> wrapper = (STAInvoker.STACallWrapper<double>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<double>), this, "torneTec.PlatformManagement.Automation.IPmDS1006BoardDetails.get_BusFrequency");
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
			// Any identifier outside the eight exact, case-sensitive names below leaves this null.
			object result = null;

			switch(identifier)
			{
				case "BoardVersion" :
					// The facade must implement IPmDS1006Platform. Otherwise the as-cast yields
					// null and dereferencing it throws NullReferenceException. Numeric and enum
					// values are boxed when stored in result.
					result = (this.OwnerExtension.AssignedAutomationFacade as 
						torneTec.PlatformManagement.Automation.IPmDS1006Platform).BoardDetails.BoardVersion;
					break;
				case "BusFrequency" :
					result = (this.OwnerExtension.AssignedAutomationFacade as 
						torneTec.PlatformManagement.Automation.IPmDS1006Platform).BoardDetails.BusFrequency;
					break;
				case "PortAddress" :
					result = (this.OwnerExtension.AssignedAutomationFacade as 
						torneTec.PlatformManagement.Automation.IPmDS1006Platform).BoardDetails.PortAddress;
					break;
				case "ProcessorFrequency" :
					result = (this.OwnerExtension.AssignedAutomationFacade as 
						torneTec.PlatformManagement.Automation.IPmDS1006Platform).BoardDetails.ProcessorFrequency;
					break;
				case "ProcessorState" :
					result = (this.OwnerExtension.AssignedAutomationFacade as 
						torneTec.PlatformManagement.Automation.IPmDS1006Platform).BoardDetails.ProcessorState;
					break;
				case "ProcessorTemperature" :
					result = (this.OwnerExtension.AssignedAutomationFacade as 
						torneTec.PlatformManagement.Automation.IPmDS1006Platform).BoardDetails.ProcessorTemperature;
					break;
				case "ProcessorType" :
					result = (this.OwnerExtension.AssignedAutomationFacade as 
						torneTec.PlatformManagement.Automation.IPmDS1006Platform).BoardDetails.ProcessorType;
					break;
				case "SerialNumber" :
					result = (this.OwnerExtension.AssignedAutomationFacade as 
						torneTec.PlatformManagement.Automation.IPmDS1006Platform).BoardDetails.SerialNumber;
					break;
			}

			// Either the boxed value or null; nothing is delegated to the base implementation.
			return result;
		}
		#endregion
	}
}
