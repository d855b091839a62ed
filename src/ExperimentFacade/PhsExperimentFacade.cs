/*
 * Fills in the facade's automation properties for a PHS platform: after the inherited properties
 * are created, it adds device type properties chosen by the parent platform type, then a memory
 * page description property with a fixed list of four selectable texts.
 */
using System;

using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.Common.DataTypes;
using torneTec.Common.ComBase;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Automation;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;

namespace torneTec.PhsExperimentAdapter.ExperimentFacade
{
    using System.Runtime.InteropServices;
    using torneTec.PlatformAdapterObjects.PlatformObjects;
    using Resources = torneTec.PhsExperimentAdapter.Properties.Resources;

    [ComVisible(true)]
    public class PhsExperimentFacade : ExtensionNGExperimentFacade
    {
        public PhsExperimentFacade(PhsExperimentAdapter owner) :
           base(owner)
        { }

        protected override void InitializeProperties()
        {       
            base.InitializeProperties();

  
              // Parent is cast to BasePlatform, so the switch depends on the parent being that
              // type; platform types other than DS1104 and DS1401 get neither device type
              // property.
              switch (((torneTec.PlatformManagement.PlatformObjects.BasePlatform)Parent).ProvidedPlatformType)
            {
                  case PfmPlatformType.PlatformType_DS1104:
                      // The same device type is published twice: as the enum value under
                      // DeviceTypeValue and as its integer under DeviceType.
                      AddProperty(
                              "DeviceTypeValue", 
                              DeviceTypes.MD_DS1104);
		              AddProperty(
                              "DeviceType", 
                              (int)DeviceTypes.MD_DS1104); 
                      // Only the DS1104 branch changes the reconnect concept, to connecting
                      // periodically; this property is set, not added, in this method.
                      SetProperty("AutomaticReconnectConcept", DeviceAutomaticReconnectConcept.ConnectPeriodically); 
		              break;
                  case PfmPlatformType.PlatformType_DS1401:
	                  AddProperty(
                          "DeviceTypeValue", 
                          DeviceTypes.MD_DS1401);
		              AddProperty(
                          "DeviceType", 
                          (int)DeviceTypes.MD_DS1401); 
		              break;
              }

            // MemoryPageDescription collection property (required for File Download, e.g. flash download)
            string propname = "DeviceMemoryPageDescripton_0";
            torneTec.Common.ComBase.Strings MemoryPageDescriptionNames = new StringsClass();
            MemoryPageDescriptionNames.Add(Resources.IDS_DESCUPLOAD);
            MemoryPageDescriptionNames.Add(Resources.IDS_DESCRDOWNLOAD);
            MemoryPageDescriptionNames.Add(Resources.IDS_UPL_CONNECTED);
            MemoryPageDescriptionNames.Add(Resources.IDS_DOWNL_CONNECTED);
            // The property starts out with the download description text, the second of the four
            // names listed above.
            AddProperty(propname, Resources.IDS_DESCRDOWNLOAD);
            SetPropertyVisualisation(propname, 1, MemoryPageDescriptionNames);
        }
    }
}
