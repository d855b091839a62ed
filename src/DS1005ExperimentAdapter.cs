using System;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.Automation;
using torneTec.Visualization.PropertyGrid;
using torneTec.Visualization;
using torneTec.PhsExperimentAdapter.GeneralSettings;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PhsExperimentAdapter.Automation;
using System.ComponentModel;
using torneTec.PhsExperimentAdapter.Design;
using torneTec.PhsExperimentAdapter.Properties;
using torneTec.PhsExperimentAdapter.AssignmentFacade;
using torneTec.PhsExperimentAdapter.MemoryInfo;
using torneTec.Common.Automation;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.Common.MessageHandler;

namespace torneTec.PhsExperimentAdapter
{
    #region Class

    /// <summary>
    /// DS1005 experiment adapter implementation. Provides functionality to
    /// represent a device alone or with whole system in 
    /// ControlDesk's language
    /// </summary>
    public sealed class DS1005ExperimentAdapter : PhsExperimentAdapter
    {
        #region Methods
        /// <summary>
        /// Initializes the experiment adapter instance.
        /// </summary>
        public DS1005ExperimentAdapter()
        {
            // The base class works with these types rather than instances, so each must name the
            // DS1005-specific class or DS1005 platforms would be handled with the wrong substitute
            // or assignment facade.
            substituteType = typeof(DS1005Substitute);
            assignmentFacadeType = typeof(DS1005AssignmentFacade);

            // The first delegate reports "disconnected" as true whenever no platform is assigned;
            // it is re-evaluated on each call, so assigning or releasing a platform later is
            // reflected without rebuilding the settings.
            generalSettings = new DS1005GeneralSettings(delegate()
            {
                if (AssignedPlatform == null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }, delegate()
            {
                // The second delegate always reports false, so these settings never see themselves
                // as automated, unlike the automation facade below.
                return false;
            }, this);

        }

        #endregion
        #region Overrides PhsExperimentAdapter

        /// <summary>
        /// Provides the technical platform type you can use to address your platform in ControlDesk.
        /// </summary>
        public override PlatformType ProvidedPlatformType
        {
            get
            {
                return PlatformType.DS1005;
            }
        }


        /// <summary>
        /// This method returns the automation facade of this extension,
        /// creating it on first use.
        /// </summary>
        /// <returns>It always returns the automation facade of this extension</returns>
        public override object NewFacade(IHardwareNode node)
        {
            // The facade is created once and cached; later calls return the same object whatever
            // node is passed, so the node argument only matters for the first call's caller.
            if (this.AutomationFacade == null)
                this.AutomationFacade = new DS1005AutomationFacade(this,
                delegate()
                {
                    if (AssignedPlatform == null)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                },
                delegate()
                {
                    // Reads the current automation state at call time, so the facade knows whether
                    // the access came through an automation client.
                    return AutomationFlag.IsAutomated;
                });
            return this.AutomationFacade;
        }


        /// <summary>
        /// Implements getting required information
        /// This can be called even if no platform or module is selected.
        /// The module description is provided here, all other information
        /// is provided by the base class.
        /// </summary>
        /// <param name="information">The kind of information that is requested.</param>
        /// <returns>The requested information.</returns>
        public override object GetInformation(ExtensionInformation information)
        {
            switch (information)
            {
                // Only the module description is answered locally; every other request, including
                // while no platform or module is selected, goes to the base class.
                case ExtensionInformation.ModuleDescription:
                    return "DS1005 PPC Board";
                default:
                    return base.GetInformation(information);
            }

        }
        #endregion
        #region General Settings

        /// <summary>
        /// This type returns the general settings of the assigned object
        /// </summary>
        [Browsable(false)]
        public IPmDS1005GeneralSettings GeneralSettings
        {
            get
            {
                // Returns null if the stored settings object does not implement
                // IPmDS1005GeneralSettings.
                return this.generalSettings as IPmDS1005GeneralSettings;
            }
        }
        #endregion
        #region Platform Type

        /// <summary>
        /// This property overrides the TypeInternal property from PhsExperimentAdapter
        /// and returns the DS1005 display string.
        /// </summary>
        [SortOrder(8000), HelpID(50344028),
        Browsable(true),
        LocalizableDisplayName("IDS_DISPLAY_NAME_PLATFORM_TYPE", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase"),
        LocalizableCategory("IDS_CATEGORY_COMMON", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", 90000),
        LocalizableDescription("IDS_DESCRIPTION_PLATFORM_TYPE", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase")]
        public new string TypeInternal
        {
            get
            {
                // Hides the base TypeInternal with "new", so the DS1005 display string is only
                // seen through a reference typed as this class; the attributes place it in the
                // common property grid category.
                return Resources.PlatformTypeDS1005;
            }
        }

        #endregion
    }
    #endregion
}
