// Stand-in for the host's framework: threading helpers, messages, resources, property grid attributes and editors,
// small helpers, the experiment stream and the services the host registers. The host is not available here.
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace torneTec.Common.Automation
{
    /// <summary>Runs automation calls on a single-threaded apartment thread.</summary>
    public class STAInvoker
    {
        public delegate T STACallWrapper<T>();
        public delegate TResult STACallWrapper<TResult, TArg>(TArg arg);
        public delegate void STACallWrapperVoid();
        public delegate void STACallWrapperVoid<T>(T arg);

        public bool InvokeRequired => Thread.CurrentThread.GetApartmentState() != ApartmentState.STA;

        public T Call<T>(STACallWrapper<T> method)
        {
            T result = default;
            Run(() => result = method());
            return result;
        }

        public TResult Call<TResult, TArg>(STACallWrapper<TResult, TArg> method, TArg arg)
        {
            TResult result = default;
            Run(() => result = method(arg));
            return result;
        }

        public void Call(STACallWrapperVoid method) => Run(() => method());

        public void Call<T>(STACallWrapperVoid<T> method, T arg) => Run(() => method(arg));

        private static void Run(Action action)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }
    }

    /// <summary>Marks calls as coming from automation until disposed.</summary>
    public sealed class AutomationFlag : IDisposable
    {
        private readonly bool previous;

        public AutomationFlag(bool isAutomated)
        {
            previous = IsAutomated;
            IsAutomated = isAutomated;
        }

        public static bool IsAutomated { get; private set; }

        public void Dispose() => IsAutomated = previous;
    }
}

namespace torneTec.Common.MessageHandler
{
    public enum Severity { Error, Warning }

    public enum DialogFormat { TitleMessageDetailDataTable, StopErrorTitleMessageDetail, TitleOnly }

    public class BaseMessage
    {
        public BaseMessage(Severity severity) { Severity = severity; }

        public Severity Severity { get; }
        public string ModuleName { get; set; }
        public int MainModuleNumber { get; set; }
        public int SubModuleNumber { get; set; }
        public int MessageCode { get; set; }
        public DialogFormat DialogFormat { get; set; }
        public List<object> Parameters { get; } = new List<object>();

        public void AddParameter(object parameter) => Parameters.Add(parameter);

        public override string ToString() => $"{Severity} {GetType().Name}({string.Join(", ", Parameters)})";
    }
}

namespace torneTec.Common.Serialization
{
    /// <summary>An experiment stream of name/value pairs, saved to a file one "name=value" a line.</summary>
    public class NameValueStream : IDSSerializeExt
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public void WriteData(string name, object value) => values[name] = Convert.ToString(value, CultureInfo.InvariantCulture);

        public void ReadData(ref string name, out object value) => value = values.TryGetValue(name, out string text) ? text : null;

        public void Save(string path) => File.WriteAllLines(path, values.Select(pair => pair.Key + "=" + pair.Value));

        public static NameValueStream Open(string path)
        {
            NameValueStream stream = new NameValueStream();
            foreach (string line in File.ReadAllLines(path))
            {
                int separator = line.IndexOf('=');
                stream.values[line.Substring(0, separator)] = line.Substring(separator + 1);
            }
            return stream;
        }
    }
}

namespace torneTec.Common.PlatformServices
{
    /// <summary>Display names of the platforms the host knows, by experiment name.</summary>
    public class PlatformNameProvider : IPlatformNameProvider
    {
        public Dictionary<string, string> DisplayNames { get; } = new Dictionary<string, string>();
        public string GetPlatformDisplayName(string experimentName) => DisplayNames.TryGetValue(experimentName, out string name) ? name : experimentName;
    }
}

namespace torneTec.CmnDSMDMInterfacesLib
{
    /// <summary>The flight recorder upload service: keeps the boards it uploaded from.</summary>
    public class FlightRecorderUpload : IDSMeasurementFlightRecorderUpload
    {
        public List<string> Uploads { get; } = new List<string>();
        public void Upload(string boardName, string netAddress) => Uploads.Add(boardName + "@" + netAddress);
    }
}

namespace torneTec.PlatformManagement.Foundation.Utils
{
    public abstract class DisposableClass : IDisposable
    {
        protected bool Disposed { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) => Disposed = true;
    }

    public static class FormatHelper
    {
        public static string GetHexString(int value) => "0x" + value.ToString("X");

        public static int GetHexValue(string text, int defaultValue)
        {
            text = text.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(2);
            }
            return int.TryParse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;
        }
    }
}

namespace torneTec.PlatformObjects.Controls
{
    using torneTec.PlatformManagement.Foundation.Utils;

    /// <summary>The port address switch: hex addresses in steps of 0x10 up to 0xFFF0.</summary>
    public static class RotarySwitch
    {
        public static bool IsValidPortString(string text)
        {
            int port = FormatHelper.GetHexValue(text, -1);
            return port > 0 && port <= 0xFFF0 && port % 16 == 0;
        }
    }
}

namespace torneTec.PlatformObjects.Common
{
    public static class NetworkClientsHelper
    {
        public static bool IsValidIpAddressOrHostName(ref string value)
        {
            value = value?.Trim();
            return !string.IsNullOrEmpty(value) && (IPAddress.TryParse(value, out _) || Uri.CheckHostName(value) == UriHostNameType.Dns);
        }
    }

    /// <summary>Recently used network clients in the user configuration data, newest first, per entry.</summary>
    public static class RecentNetworkClientsUCDHelper
    {
        private static readonly Dictionary<string, List<string>> entries = new Dictionary<string, List<string>>();

        public static List<string> ReadRecentNetworkClientsFromUCD(string entryName) => entries.TryGetValue(entryName, out List<string> clients) ? new List<string>(clients) : new List<string>();

        public static void WriteRecentNetworkClientsToUCD(List<string> clients, string entryName) => entries[entryName] = new List<string>(clients);

        public static void AddToRecentNetworkClientsInUCD(string client, string entryName)
        {
            List<string> clients = ReadRecentNetworkClientsFromUCD(entryName);
            clients.Remove(client);
            clients.Insert(0, client);
            WriteRecentNetworkClientsToUCD(clients, entryName);
        }
    }
}

namespace torneTec.PlatformObjects.Common.Resources
{
    public static class CommonResources
    {
        public const string IDS_ACCESS_NOTPOSSIBLE_IF_DISCONNECTED = "Access is not possible while disconnected.";
        public const string IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED = "The property cannot be written while the platform is connected.";
        public const string IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED = "The property cannot be read while the platform is disconnected.";
        public const string IDS_EXCEPT_METHOD_NOT_AVAILABLE_DEVICE_DISCONNECTED = "The method is not available while the platform is disconnected.";
        public const string IDS_EXCEPT_INVALID_ASSIGNMENT_IPADDRESS = "The net client is no valid IP address or host name.";
        public const string IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE = "The property is not available.";
    }
}

namespace torneTec.PlatformObjects.RDV.Resources
{
    public static class RDVResources
    {
        public const string IDS_DEFAULT_VALUE = "<Default>";
        public const string IDS_DISPLAY_NAME_CONNECTION_TYPE = "Connection type";
        public const string IDS_DISPLAY_NAME_BOARD_NAME = "Board name";
        public const string IDS_DISPLAY_NAME_ASSIGNMENT_MODE = "Assignment mode";
        public const string IDS_DISPLAY_NAME_ASSIGNMENT_BOARDNAME = "Board name";
        public const string IDS_DISPLAY_NAME_IPADDRESS = "IP address";
    }
}

namespace torneTec.PlatformAdapterObjects.Properties
{
    public static class Resources
    {
        public const string IDS_API_VERSION1_NOT_SUPPORTED = "The property is not supported by platform automation API version 1.0.";
    }
}

namespace torneTec.Visualization.PropertyGrid
{
    public interface IRestrictEnumeration { bool IsValidEnumValue(string propertyName, Type enumType, object enumValue); }

    public class RestrictedEnumUITypeEditor : UITypeEditor { }

    /// <summary>Property grid attributes keep their constructor arguments.</summary>
    public abstract class PropertyGridAttribute : Attribute
    {
        protected PropertyGridAttribute(params object[] arguments) { Arguments = arguments; }
        public object[] Arguments { get; }
    }

    public sealed class LocalizableDisplayNameAttribute : PropertyGridAttribute
    {
        public LocalizableDisplayNameAttribute(string resourceId, string resourceClass, string assembly) : base(resourceId, resourceClass, assembly) { }
    }

    public sealed class LocalizableDescriptionAttribute : PropertyGridAttribute
    {
        public LocalizableDescriptionAttribute(string resourceId, string resourceClass, string assembly) : base(resourceId, resourceClass, assembly) { }
    }

    public sealed class LocalizableCategoryAttribute : PropertyGridAttribute
    {
        public LocalizableCategoryAttribute(string resourceId, string resourceClass, string assembly, int order) : base(resourceId, resourceClass, assembly, order) { }
    }

    public sealed class HelpIDAttribute : PropertyGridAttribute
    {
        public HelpIDAttribute(int helpId) : base(helpId) { }
    }

    public sealed class SortOrderAttribute : PropertyGridAttribute
    {
        public SortOrderAttribute(int order) : base(order) { }
    }

    public sealed class DependencyInvokeBindingAttribute : PropertyGridAttribute
    {
        public DependencyInvokeBindingAttribute(string propertyName, bool value) : base(propertyName, value) { }
    }
}

namespace torneTec.PlatformObjects.UITypeEditors
{
    public class RecentNetworkClientsTypeEditor : UITypeEditor { }

    public class RotarySwitchTypeEditor : UITypeEditor { }
}

// Namespaces that the plug-in's using directives name but nothing in it uses.
namespace torneTec.PlatformManagement.Foundation.Resources { public static class NamespacePlaceholder { } }
namespace torneTec.PlatformManagement.Foundation.Discovery { public static class NamespacePlaceholder { } }
namespace torneTec.PlatformManagement.Foundation.UI { public static class NamespacePlaceholder { } }
namespace torneTec.PlatformManagement.Foundation.InternalObjects { public static class NamespacePlaceholder { } }
namespace torneTec.InterfaceDefinitions.PlatformManagement.Discovery { public static class NamespacePlaceholder { } }
namespace torneTec.InterfaceDefinitions.PlatformManagement.PlatformObjects { public static class NamespacePlaceholder { } }
namespace torneTec.InterfaceDefinitions.PlatformManagement.Automation { public static class NamespacePlaceholder { } }
namespace torneTec.InterfaceDefinitions.VariableDescriptor.CollectionInterfaceDefinitions { public static class NamespacePlaceholder { } }
namespace torneTec.Common.DataTypes { public static class NamespacePlaceholder { } }
namespace torneTec.Common.DesignInformationInterfaces { public static class NamespacePlaceholder { } }
namespace DEVICELib { public static class NamespacePlaceholder { } }
