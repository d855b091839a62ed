/*
 * Base for these general settings. It keeps the parent ExtensionNGBase, ties editability to the
 * disconnected state, narrows the enum values allowed for several property names, and adds an
 * EnableDynamicProperties entry to the serialized settings. That entry is taken from, and restored
 * to, the device property of the same name on parent.PoInternalInterfaces when that object
 * implements IDeviceProperties. Serialization and deserialization each call the base first and add
 * their entry only when the base succeeded and the stream is an IDSSerializeExt.
 */
using System;
using torneTec.PlatformAdapterObjects;
using System.ComponentModel;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Common.Serialization;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.Common;
using torneTec.Common.InterfaceDefinitions;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;



namespace torneTec.PhsExperimentAdapter.GeneralSettings
{
    /// <summary>
    /// Represents a base class for implementing general settings for a ControlDesk Phs Adapter functionality.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class PhsGeneralSettings : torneTec.PlatformAdapterObjects.GeneralSettings, IRestrictEnumeration
    {
        /// <summary>
        /// Read by serialization through parent.PoInternalInterfaces; the constructor leaves it
        /// null when it receives null.
        /// </summary>
        private torneTec.PlatformAdapterObjects.ExtensionNGBase parent;

        /// <summary>
        /// Constructor to initialize the object with the parent object and pass the callbacks <br />
        /// to check if an object is connected or configuration is allowed at the time.
        /// </summary>
        /// <param name="disconnected">Callback to check if an object is connected at the time.</param>
        /// <param name="automated">Callback to check if configuartion is allowed at the time.</param>
        /// <param name="parent">Object providing the callback.</param>
        public PhsGeneralSettings(IsDisconnectedDelegate disconnected,
                              IsAutomatedDelegate automated,
                              ExtensionNGBase parent)
            : base(disconnected, automated, parent)

        {
            // store parent for further evaluation
            if (null != parent)
            {
                this.parent = parent;
            }

        }
#region override

        /// <summary>
        /// Editable exactly while IsDisconnected() returns true; the DependencyInvokeBinding
        /// attributes here and in DS1401GeneralSettings name this property.
        /// </summary>
        [Browsable(false)]
        public override bool GeneralSettingsModeEditable
        {
            get { return this.IsDisconnected(); }
        }
#endregion

#region serialization

        protected override bool SerializeMemberGeneralSettings(object stream)
        {
            bool ret = base.SerializeMemberGeneralSettings(stream);
            if (ret == true)
            {
                IDSSerializeExt strm = stream as IDSSerializeExt;
                if (strm != null)
                {
                    // Defaults to 1 when the parent offers no IDeviceProperties, so the entry is
                    // always written once the base has succeeded.
                    int dyn_state = 1;
                    if (parent.PoInternalInterfaces is IDeviceProperties iDeviceProp)
                    {
                        object obj;
                        iDeviceProp.GetProperty("EnableDynamicProperties", out obj);
                        // The fetched value is unboxed as bool; true is written as 1 and false as
                        // 0.
                        dyn_state = ((bool)obj == true ? 1 : 0);
                    }

                    strm.WriteData("EnableDynamicProperties", dyn_state);
                    ret = true;
                }
            }

            return ret;

        }

        protected override bool DeserializeMemberGeneralSettings(object stream)
        {
            bool ret = base.DeserializeMemberGeneralSettings(stream);
            if (ret == true)
            {

                IDSSerializeExt strm = stream as IDSSerializeExt;
                if (strm != null)
                {
                    string propname = "EnableDynamicProperties";
                    object propStr;
                    int propInt = 0;
                    // Without IDeviceProperties nothing is read, and the base result is returned
                    // unchanged.
                    if (!(parent.PoInternalInterfaces is IDeviceProperties iDeviceProp))
                    {
                        return ret;
                    }

                    strm.ReadData(ref propname, out propStr);

                    // Starts true, so a stored value that does not parse still sets the device
                    // property to true.
                    bool state = true;
                    if (propStr != null)
                    {
                        // The stored value is cast to string before parsing. "0" gives false and
                        // "1" or "7" gives true, while "abc" sets ret to false, so the method
                        // reports failure even though the property is still set to true.
                        ret = int.TryParse((string)propStr, out propInt);
                        if (ret == true)
                        {
                            state = (propInt != 0);
                        }

                        iDeviceProp.SetProperty("EnableDynamicProperties", state);
                    }
                    else
                    {
                        // When the stream holds no value, the property is added with true rather
                        // than set.
                        iDeviceProp.AddProperty("EnableDynamicProperties", true);
                    }
                }
            }

            return ret;
        }
#endregion

        /// <summary>
        /// Restricts enum choices per property name, and names not matched here fall through to the
        /// base. Each branch unboxes enumValue as the named enum, so it must be boxed as exactly
        /// that type.
        /// </summary>
        public override bool IsValidEnumValue(string propertyName, Type enumType, object enumValue)
        {

            if (propertyName == @"StartOnlineCalibrationBehavior" ||
                propertyName == @"ResumeOnlineCalibrationBehavior")
            {
                OnlineCalibrationBehavior inEnum = (OnlineCalibrationBehavior)enumValue;
                switch (inEnum)
                {
                    case OnlineCalibrationBehavior.ResetCalibration:
                    case OnlineCalibrationBehavior.MakeFlash:
                    case OnlineCalibrationBehavior.MakeVolatile:
                    case OnlineCalibrationBehavior.TransferSegmentFromTargetToVolatile:
                    case OnlineCalibrationBehavior.TransferSegmentFromTargetToFlash:
                        return true;
                    default:
                        return false;
                }

            }
            else if (propertyName == @"MeasurementServiceType")
            {
                // Only AUTO and OWN are accepted for the name MeasurementServiceType.
                MeasurementServiceType msType = (MeasurementServiceType)enumValue;
                switch (msType)
                {
                    case MeasurementServiceType.AUTO:
                    case MeasurementServiceType.OWN:
                        return true;
                    default:
                        return false;
                }
            }
            else if (propertyName == @"AutomaticReconnectBehavior")
            {
                // Only LastOnlineCalibration is accepted; every other reconnect behaviour is
                // rejected.
                AutomaticReconnectBehavior reconnectBehavior = (AutomaticReconnectBehavior)enumValue;
                switch (reconnectBehavior)
                {
                    case AutomaticReconnectBehavior.LastOnlineCalibration:
                        return true;
                    default:
                        return false;
                }
            }

            return base.IsValidEnumValue(propertyName, enumType, enumValue);
        }

        /// <summary>
        /// Visible counterpart of the hidden EnableDynamicProperties alias in
        /// DS1401GeneralSettings. The accessors only forward to the base, and editability follows
        /// GeneralSettingsModeEditable.
        /// </summary>
        [Browsable(true)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_DYN_PROPERTIES", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_DYN_PROPERTIES", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", -10000)]
        [DependencyInvokeBinding("GeneralSettingsModeEditable", true)]
        [SortOrder(-10350)]
        [HelpID(50491924)]
        public override bool DynamicProperties
        {
            get
            {
                return base.DynamicProperties;
            }
            set
            {
                base.DynamicProperties = value;
            }
        }
    }
}
