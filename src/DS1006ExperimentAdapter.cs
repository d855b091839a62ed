#region Using Directives
using System.ComponentModel;

using torneTec.PlatformManagement.Automation;
using torneTec.PlatformAdapterObjects;
#endregion
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Common.Automation;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;


namespace torneTec.PhsExperimentAdapter
{
    /// <summary>
    /// Defines a DS1006 PHS experiment adapter.
    /// </summary>
    public sealed class DS1006ExperimentAdapter : PhsExperimentAdapter
    {
        #region Construction
        /// <summary>
        /// Initializes a new instance of <see cref="DS1006ExperimentAdapter"/>.
        /// </summary>
        public DS1006ExperimentAdapter()
        {
            // The base class is expected to create the substitute and assignment facade from these
            // types, so they must be set before any of them is needed.
            this.substituteType = typeof(DS1006Substitute);
            this.assignmentFacadeType = typeof(torneTec.PhsExperimentAdapter.AssignmentFacade.DS1006AssignmentFacade);
            // The settings get two callbacks: the first reports disconnected while no platform is
            // assigned, the second always reports not automated, unlike the automation facade.
            this.generalSettings = new GeneralSettings.DS1006GeneralSettings(() =>
                    {
                        // determine is Adapter is disconnected
                        if (this.AssignedPlatform == null)
                        {
                            return true;
                        }
                        return false;
                    }, () =>
                    {
                        // determine if Adapter is automated
                        return false;
                    }, this);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the platform type.
        /// </summary>
        public override PlatformType ProvidedPlatformType
        {
            get { return PlatformType.DS1006; }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Gets, and on demand creates, the automation facade for the DS1006 PHS experiment adapter.
        /// </summary>
        /// <param name="node">Node.</param>
        /// <returns>The automation facade of the DS1006 PHS experiment adapter.</returns>
        public override object NewFacade(IHardwareNode node)
        {

            // The facade is created once and reused, so the node argument is ignored after the
            // first call and never used for creation.
            if (this.AutomationFacade == null)
            {
                // Both callbacks are evaluated on each query, so the disconnected state follows
                // later platform assignment and removal.
                this.AutomationFacade = new Automation.DS1006AutomationFacade(this, () =>
                {
                    // determine is Adapter is disconnected
                    if (this.AssignedPlatform == null)
                    {
                        return true;
                    }
                    return false;
                }, () =>
                {
                    // determine if Adapter is automated
                    return AutomationFlag.IsAutomated;
                });                
            }
            return this.AutomationFacade;
        }

        /// <summary>
        /// Gets information data of the requested type.
        /// </summary>
        /// <param name="information">The type of requested information data.</param>
        /// <returns>The requested information data.</returns>
        public override object GetInformation(ExtensionInformation information)
        {
            switch (information)
            {
                // Only the short processing-unit name is overridden; every other information
                // request goes to the base class.
                case ExtensionInformation.ProcessingUnitNameShort: return "DS1006 Processor Board"; 
                default: return base.GetInformation(information);
            }
        }

        /// <summary>
        /// Gets access to the general settings of the PHS experiment adapter.
        /// </summary>
        [Browsable(false)]
        public IPmDS1006GeneralSettings GeneralSettings
        {
            get
            {
                // The cast yields null if the settings object does not implement the DS1006
                // interface.
                return this.generalSettings as IPmDS1006GeneralSettings;
            }
        }

        /// <summary>
        /// This hides the base TypeInternal with a localized DS1006 label for the property grid;
        /// callers through the base type still get the base value.
        /// </summary>
        [LocalizableDisplayName("IDS_DISPLAY_NAME_PLATFORM_TYPE", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_PLATFORM_TYPE", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_COMMON", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", 90000)]
        [Browsable(true)]
        [HelpID(50344028)]
        [SortOrder(8000)]
        public new string TypeInternal
        {
            get { return Properties.Resources.PlatformTypeDS1006; }
        }

        #endregion
    }
}
