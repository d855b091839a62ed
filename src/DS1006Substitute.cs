using torneTec.PlatformManagement.Automation;
using torneTec.PhsExperimentAdapter;
using torneTec.PlatformAdapterObjects;
using torneTec.Visualization.PropertyGrid;
using torneTec.Common.Automation;
using torneTec.Visualization;
using torneTec.PhsExperimentAdapter.GeneralSettings;
using torneTec.PhsExperimentAdapter.Properties;
using torneTec.PlatformAdapterObjects.Design;
using torneTec.PhsExperimentAdapter.MemoryInfo;
using torneTec.Common.MessageHandler;

namespace torneTec.PhsExperimentAdapter
{
    #region Class

    /// <summary>
    /// Platform substitute for a DS1006 platform.
    /// </summary>
    internal class DS1006Substitute : PhsSubstitute
    {
        #region Constructor

        /// <summary>
        /// Initializes the DS1006Substitute instance.
        /// </summary>
        public DS1006Substitute()
        {
        }
        #endregion
        #region Properties

        /// <summary>
        /// Provides the technical platform type you can use to address your platform in ControlDesk.
        /// </summary>
        public override PlatformType ProvidedPlatformType
        {
            get
            {
                // Only the reported platform type is overridden here; all other substitute
                // behaviour comes from PhsSubstitute unchanged.
                return PlatformType.DS1006;
            }
        }

        #endregion
    }

    #endregion
}
