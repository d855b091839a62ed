using System;
using Adapt = torneTec.PlatformAdapterObjects;
using Auto = torneTec.PlatformManagement.Automation;
using Adstub = torneTec.PlatformAdapterObjects.StubObjects;

namespace torneTec.PhsExperimentAdapter
{
	/// <summary>
	/// Substitute that reports itself as a DS1005 platform.
	/// </summary>
	class DS1005Substitute : PhsSubstitute
	{
        #region Public Properties
		/// <summary>
		/// Type of platform this object is a substitute for
		/// </summary>
        public override torneTec.PlatformManagement.Automation.PlatformType ProvidedPlatformType
		{
			// Fixed value; no state of the object changes what is returned.
			get
			{
                return torneTec.PlatformManagement.Automation.PlatformType.DS1005;
			}
		}
        #endregion
	}
}
