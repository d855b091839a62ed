/*
 * Provides DS1005 and DS1006 general settings to COM automation clients through two parallel
 * classes. Each class implements its platform's interface explicitly over PhsGeneralSettings. Each
 * explicit member either forwards itself through its own STAInvoker, as a delegate built from its
 * reflected name, or works directly inside an AutomationFlag(true) scope against the same-named
 * member reached by simple name. The setter adds a gate: before assigning, it consults an
 * AppDomain-wide data slot and may refuse the change with InvalidOperationException. The two
 * classes differ only in the interface they name.
 */
using System;

using torneTec.PlatformAdapterObjects;

using torneTec.Common.Automation;
using System.Runtime.InteropServices;
using torneTec.PlatformManagement.Automation;

using torneTec.PlatformManagement.PlatformObjects;

namespace torneTec.PhsExperimentAdapter.GeneralSettings
{
	/// <summary>
	/// COM sees a late-bound dispatch class interface with IPmDS1005GeneralSettings as default. The
	/// calibration members are explicit, so clients must go through that interface.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(torneTec.PlatformManagement.Automation.IPmDS1005GeneralSettings))]
	public class DS1005GeneralSettings : PhsGeneralSettings, torneTec.PlatformManagement.Automation.IPmDS1005GeneralSettings
	{
		#region Members
		/// <summary>
		/// STAInvoker that is used to forward platform functions calls to 
		/// the STA thread.
		/// </summary>
		private STAInvoker m_STAInvoker = new STAInvoker();
		#endregion

		#region C'tor
		/// <summary>
		/// The argument order differs from the board detail classes: delegates come first, then the
		/// parent, all passed unchanged to the base.
		/// </summary>
		public DS1005GeneralSettings(IsDisconnectedDelegate disconnected, IsAutomatedDelegate automated, ExtensionNGBase parent)
			: base(disconnected, automated, parent)
		{
		}
		#endregion

		#region Attributes
		torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior IPmDS1005GeneralSettings.StartOnlineCalibrationBehavior
		{
			get {
				if (m_STAInvoker.InvokeRequired)
				{
					// The name string must match this explicit getter's reflected name. A mismatch
					// surfaces only at run time, as an ArgumentException from CreateDelegate.
					STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior> wrapper = (STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>), this, "torneTec.PlatformManagement.Automation.IPmDS1005GeneralSettings.get_StartOnlineCalibrationBehavior");
					return m_STAInvoker.Call<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>(wrapper);
				}

				// Reads the non-interface member of the same name, since the explicit property
				// itself cannot be named unqualified.
				using(new AutomationFlag(true))
				return StartOnlineCalibrationBehavior;
			}
			set {
				if (m_STAInvoker.InvokeRequired)
				{
					// The void wrapper type takes the new value as its one argument, and the
					// invoker passes value along. The forwarded call re-enters this setter, so the
					// allowance check below runs there rather than here.
					STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior> wrapper = (STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>), this, "torneTec.PlatformManagement.Automation.IPmDS1005GeneralSettings.set_StartOnlineCalibrationBehavior");
					m_STAInvoker.Call<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>(wrapper, value);
					// Without this return, the assignment would also run on the current thread
					// after the forwarded one.
					return;
				}

				using(new AutomationFlag(true))
				{
					// check that at least one configuration (Architecture.xml) is open for modifying -> otherwise no
					// modification is allowed
					object[] allowanceInformation = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
					// Only one shape vetoes the change: a two-element array whose first item is
					// the bool false and whose second is a string. For example, {false, "config
					// closed"} throws with that text as the message. By contrast, {false, null},
					// {true, ...}, a three-element array or a missing slot all let the assignment
					// go ahead.
					if (allowanceInformation != null)
						if (allowanceInformation.Length == 2)
							if (allowanceInformation[0] is bool)
								if ((bool)allowanceInformation[0] != true)
								{
									// return the reason which disallows the modification operation
									string reason = allowanceInformation[1] as string;
									// A false flag without a string reason does not block the
									// change; execution falls through to the assignment.
									if (reason != null)
										throw new System.InvalidOperationException(reason);
								}
					StartOnlineCalibrationBehavior = value;
				}
			}
		}
		#endregion

		#region Functions
		/// <summary>
		/// This function is used to check if a specified 
		/// <see cref="torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior"/> is supported 
		/// (get property is supported) by the PHS or not.
		/// </summary>
		/// <param name="behavior">Specifies the 
		/// <see cref="torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior"/> to check.</param>
		/// <returns>True if specified 
		/// <see cref="torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior"/> is supported, else false.</returns>
		bool IPmDS1005GeneralSettings.SupportsStartOnlineCalibrationBehavior(torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior behavior)
		{
			// Forwards both the delegate and the behavior argument, so the answer is computed on
			// the invoker's side by re-entering this method.
			if (m_STAInvoker.InvokeRequired)
			{
				STAInvoker.STACallWrapper<bool, torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior> wrapper = (STAInvoker.STACallWrapper<bool, torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool, torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>), this, "torneTec.PlatformManagement.Automation.IPmDS1005GeneralSettings.SupportsStartOnlineCalibrationBehavior");
				return m_STAInvoker.Call<bool, torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>(wrapper, behavior);
			}

			// Calls the non-explicit method of the same name with the caller's behavior. This
			// wrapper adds only the threading check and the AutomationFlag scope; it does not
			// alter the answer.
			using(new AutomationFlag(true))
			return SupportsStartOnlineCalibrationBehavior(behavior);
		}
		#endregion
	}

	/// <summary>
	/// Same as DS1005GeneralSettings but bound to IPmDS1006GeneralSettings, which its reflected
	/// member names and default COM interface must match.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(torneTec.PlatformManagement.Automation.IPmDS1006GeneralSettings))]
	public class DS1006GeneralSettings : PhsGeneralSettings, torneTec.PlatformManagement.Automation.IPmDS1006GeneralSettings
	{
		#region Members
		/// <summary>
		/// STAInvoker that is used to forward platform functions calls to 
		/// the STA thread.
		/// </summary>
		private STAInvoker m_STAInvoker = new STAInvoker();
		#endregion

		#region C'tor
		public DS1006GeneralSettings(IsDisconnectedDelegate disconnected, IsAutomatedDelegate automated, ExtensionNGBase parent)
			: base(disconnected, automated, parent)
		{
		}
		#endregion

		#region Attributes
		torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior IPmDS1006GeneralSettings.StartOnlineCalibrationBehavior
		{
			get {
				if (m_STAInvoker.InvokeRequired)
				{
					// The reflected name here must use IPmDS1006GeneralSettings; copying the
					// DS1005 string unchanged would fail in CreateDelegate at run time.
					STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior> wrapper = (STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>), this, "torneTec.PlatformManagement.Automation.IPmDS1006GeneralSettings.get_StartOnlineCalibrationBehavior");
					return m_STAInvoker.Call<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>(wrapper);
				}

				using(new AutomationFlag(true))
				return StartOnlineCalibrationBehavior;
			}
			set {
				if (m_STAInvoker.InvokeRequired)
				{
					// Forwarded calls come back into this setter, so the allowance check runs only
					// on the direct path.
					STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior> wrapper = (STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>), this, "torneTec.PlatformManagement.Automation.IPmDS1006GeneralSettings.set_StartOnlineCalibrationBehavior");
					m_STAInvoker.Call<torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>(wrapper, value);
					return;
				}

				using(new AutomationFlag(true))
				{
					// check that at least one configuration (Architecture.xml) is open for modifying -> otherwise no
					// modification is allowed
					object[] allowanceInformation = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
					// As in the DS1005 setter, only a two-element array with bool false first and
					// a string second throws. Any other content permits the change.
					if (allowanceInformation != null)
						if (allowanceInformation.Length == 2)
							if (allowanceInformation[0] is bool)
								if ((bool)allowanceInformation[0] != true)
								{
									// return the reason which disallows the modification operation
									string reason = allowanceInformation[1] as string;
									if (reason != null)
										throw new System.InvalidOperationException(reason);
								}
					StartOnlineCalibrationBehavior = value;
				}
			}
		}
		#endregion

		#region Functions
		/// <summary>
		/// This function is used to check if a specified 
		/// <see cref="torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior"/> is supported 
		/// (get property is supported) by the PHS or not.
		/// </summary>
		/// <param name="behavior">Specifies the 
		/// <see cref="torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior"/> to check.</param>
		/// <returns>True if specified 
		/// <see cref="torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior"/> is supported, else false.</returns>
		bool IPmDS1006GeneralSettings.SupportsStartOnlineCalibrationBehavior(torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior behavior)
		{
			if (m_STAInvoker.InvokeRequired)
			{
				STAInvoker.STACallWrapper<bool, torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior> wrapper = (STAInvoker.STACallWrapper<bool, torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool, torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>), this, "torneTec.PlatformManagement.Automation.IPmDS1006GeneralSettings.SupportsStartOnlineCalibrationBehavior");
				return m_STAInvoker.Call<bool, torneTec.PlatformManagement.Automation.OnlineCalibrationBehavior>(wrapper, behavior);
			}

			// The direct path mirrors DS1005: the same-named non-interface method answers inside
			// an AutomationFlag(true) scope.
			using(new AutomationFlag(true))
			return SupportsStartOnlineCalibrationBehavior(behavior);
		}
		#endregion
	}
}
