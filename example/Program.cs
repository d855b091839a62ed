// The host's part: creates an adapter as the host does and drives it with commands from standard input,
// one a line, printing one line a command (the value, "ok", or the exception's type and message).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using torneTec.CmnDSMDMInterfacesLib;
using torneTec.Common.PlatformServices;
using torneTec.Common.Serialization;
using torneTec.ControlDesk.VariablesManagementInterfaces;
using torneTec.ControlDesk.VariablesManagementInterfaces.Model;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PhsExperimentAdapter;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.PlatformManagement.Platforms;

internal static class Program
{
    private const string ConfigurationAllowed = "torneTec.PlatformManagement.Automation.ConfigurationAllowed";
    private static readonly PlatformNameProvider names = new PlatformNameProvider();
    private static readonly VariablesManagement variables = new VariablesManagement();
    private static readonly ProductSettingsProvider settings = new ProductSettingsProvider();
    /// <summary>
    /// Gets one line for each ObjectChanged raised by any adapter created here; it is never
    /// cleared, so "messages" also lists events from earlier "new" commands.
    /// </summary>
    private static readonly List<string> events = new List<string>();
    private static PhsExperimentAdapter adapter;
    private static object facade;

    private static void Main()
    {
        // Services must be registered before the first adapter exists: ExtensionNGBase reads
        // variable descriptions through the registered IVariablesManagement, and its lookup gives
        // null for a type that was never registered.
        ExtensionNGBase.Services[typeof(IPlatformNameProvider)] = names;
        ExtensionNGBase.Services[typeof(IVariablesManagement)] = variables;
        ExtensionNGBase.Services[typeof(IDSMeasurementFlightRecorderUpload)] = new FlightRecorderUpload();
        FeatureManager.Features[PlatformManagementConstants.ProductSettingsProvider] = settings;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Runs of spaces and tabs count as one separator, so an empty or whitespace-only line
            // gives no words and is skipped, as is a line whose first word starts with #.
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            try
            {
                Console.WriteLine(Run(words));
            }
            catch (Exception e)
            {
                // GetValue, SetValue and Invoke wrap whatever the target throws in
                // TargetInvocationException; unwrapping it prints the target's own exception, e.g.
                // COMException.
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Console.WriteLine($"{e.GetType().Name}: {e.Message}");
            }
        }
    }

    private static string Run(string[] words)
    {
        // Everything after the second word, rejoined with single spaces, so a value for "set" or
        // "setting" may contain spaces, though runs of spaces or tabs shrink to one.
        string rest = string.Join(" ", words.Skip(2));
        switch (words[0])
        {
            case "new":
                // Only DS1104 and DS1401 are accepted; the cast in the second branch gives both
                // branches of the conditional one common type.
                adapter = words[1] == "DS1104" ? new DS1104ExperimentAdapter() : words[1] == "DS1401" ? (PhsExperimentAdapter)new DS1401ExperimentAdapter() : throw new ArgumentException("no such board: " + words[1]);
                // The experiment name defaults to the board word, so "new DS1104" names the
                // experiment DS1104.
                adapter.PoExperimentName = words.Length > 2 ? words[2] : words[1];
                adapter.ObjectChanged += (sender, e) => events.Add("ObjectChanged from " + ((PhsExperimentAdapter)sender).Name);
                adapter.ExperimentFacadeInternal.Initialize();
                // This entry must exist before variable descriptions are read or "experiment"
                // runs, because both index Platforms by the experiment name and a missing key
                // throws KeyNotFoundException.
                variables.ActiveExperiment.Platforms[adapter.PoExperimentName] = new ExperimentPlatform();
                facade = adapter.NewFacade(null);
                return "ok";
            case "platform":
                StandInPlatform platform = new StandInPlatform { PoExperimentName = "Platform" };
                foreach (string pair in words.Skip(1))
                {
                    // Splitting at the first '=' only lets a value contain '='; a word without '='
                    // gives a single part and fails with IndexOutOfRangeException.
                    string[] nameValue = pair.Split(new[] { '=' }, 2);
                    Assign(platform, nameValue[0].Split('.'), nameValue[1], false);
                }
                // Reads the name after all pairs were applied, so a PoExperimentName pair changes
                // the key; without PoDisplayName the experiment name also serves as the display
                // name.
                names.DisplayNames[platform.PoExperimentName] = platform.PoDisplayName ?? platform.PoExperimentName;
                // Only stores the platform; ExtensionNGBase.Connect assigns it later.
                adapter.PluggedPlatform = platform;
                return "ok";
            case "experiment":
                VariableDescription description = new VariableDescription(words[1], words[2]);
                ExperimentPlatform experimentPlatform = variables.ActiveExperiment.Platforms[adapter.PoExperimentName];
                experimentPlatform.VariableDescriptions.Add(description);
                // The newest description always becomes the active one.
                experimentPlatform.ActiveVariableDescription = description;
                return "ok";
            case "load":
                adapter.LoadApplication();
                return "ok";
            case "get":
                return Show(Walk(words[1].Split('.')));
            case "set":
                string[] path = words[1].Split('.');
                // Walks the path without its last name, then sets that last property; a one-word
                // path leaves nothing to walk and throws InvalidOperationException. Example: "set
                // adapter.ProposedCalibrationState Online" walks to the adapter and sets the enum
                // through Enum.Parse.
                Assign(Walk(path.Take(path.Length - 1)), new[] { path.Last() }, rest, path[0] == "facade");
                return "ok";
            case "call":
                return Call(words[1].Split('.'), words.Skip(2).ToArray());
            case "lock":
                // Stores a pair of false and the remaining words, joined as one string, in the
                // application domain's data; "unlock" stores null in its place.
                AppDomain.CurrentDomain.SetData(ConfigurationAllowed, new object[] { false, string.Join(" ", words.Skip(1)) });
                return "ok";
            case "unlock":
                AppDomain.CurrentDomain.SetData(ConfigurationAllowed, null);
                return "ok";
            case "setting":
                // Kept as text: ProductSettingsProvider converts it to the requested type when
                // read, and its key is the name alone, without the section.
                settings.Settings[words[1]] = rest;
                return "ok";
            case "save":
                NameValueStream stream = new NameValueStream();
                adapter.Serialize(stream);
                stream.Save(words[1]);
                return "ok";
            case "open":
                // Deserialize returns a bool, which is shown as True or False.
                return Show(adapter.Deserialize(NameValueStream.Open(words[1])));
            case "messages":
                // + binds tighter than ==, so "none" appears only when both lists are empty;
                // events are listed before messages, and neither list is ever emptied.
                return events.Count + adapter.MessageWrapper.Submitted.Count == 0 ? "none" : string.Join("; ", events.Concat(adapter.MessageWrapper.Submitted.Select(m => m.ToString())));
            default:
                throw new ArgumentException("no such command: " + words[0]);
        }
    }

    /// <summary>
    /// The types whose members a path reaches: automation clients (paths from the facade) go through the automation
    /// interfaces an object implements, the property grid and the host through its class.
    /// </summary>
    private static IEnumerable<Type> Types(object target, bool automation)
    {
        List<Type> classes = new List<Type>();
        // Most derived class comes first: Member searches with DeclaredOnly, so each level is
        // asked separately and a member redeclared by a derived class is found before its base's
        // one.
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            classes.Add(type);
        }
        // Automation paths try the IPm interfaces before the classes; getting a value through an
        // interface's PropertyInfo also reaches explicitly implemented members, which the class's
        // own public members do not show.
        return automation ? target.GetType().GetInterfaces().Where(type => type.Name.StartsWith("IPm")).Concat(classes) : classes;
    }

    private static MemberInfo Member(object target, string name, bool automation, int arguments = -1)
    {
        const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        // With arguments below zero, the first member that is not a method wins, such as a
        // property or field; otherwise the first method with exactly that many parameters wins, so
        // overloads with equal counts resolve to whichever is found first.
        return Types(target, automation).SelectMany(type => type.GetMember(name, flags))
            .FirstOrDefault(member => arguments < 0 ? !(member is MethodInfo) : member is MethodInfo method && method.GetParameters().Length == arguments)
            ?? throw new MissingMemberException(target.GetType().Name, name);
    }

    private static object Walk(IEnumerable<string> path)
    {
        string root = path.First();
        bool automation = root == "facade";
        object target = root == "adapter" ? adapter : automation ? facade : throw new ArgumentException("a path starts at adapter or facade");
        foreach (string name in path.Skip(1))
        {
            // A dictionary step uses the name as a string key, e.g.
            // adapter.ExperimentFacadeInternal.Properties.AutomaticReconnectConcept; a generic
            // Dictionary gives null for a missing key through IDictionary. Any other step reads a
            // property, or else a field.
            target = target is IDictionary dictionary ? dictionary[name]
                : Member(target, name, automation) is PropertyInfo property ? property.GetValue(target) : ((FieldInfo)Member(target, name, automation)).GetValue(target);
        }
        return target;
    }

    private static void Assign(object target, string[] path, string value, bool automation)
    {
        foreach (string name in path.Take(path.Length - 1))
        {
            // Steps before the last must be properties: a field fails with InvalidCastException,
            // and a dictionary key fails with MissingMemberException.
            target = ((PropertyInfo)Member(target, name, automation)).GetValue(target);
        }
        PropertyInfo property = (PropertyInfo)Member(target, path.Last(), automation);
        // A property without a setter makes SetValue throw ArgumentException.
        property.SetValue(target, Convert(value, property.PropertyType));
    }

    private static string Call(string[] path, string[] arguments)
    {
        object target = Walk(path.Take(path.Length - 1));
        MethodInfo method = (MethodInfo)Member(target, path.Last(), path[0] == "facade", arguments.Length);
        // Each text argument is converted to its parameter's type, in order; Member already
        // matched the count, so the index never goes out of range.
        object result = method.Invoke(target, method.GetParameters().Select((parameter, i) => Convert(arguments[i], parameter.ParameterType)).ToArray());
        // A non-void method that returns null prints "null", not "ok".
        return method.ReturnType == typeof(void) ? "ok" : Show(result);
    }

    /// <summary>Enum names or numbers, decimal or 0x numbers, true/false, null, text.</summary>
    private static object Convert(string text, Type type)
    {
        // Unwrapping Nullable first lets an int? take "5" just as an int does.
        type = Nullable.GetUnderlyingType(type) ?? type;
        // The word null always gives null, even for string, so the literal text "null" cannot be
        // passed.
        if (text == "null")
        {
            return null;
        }
        if (type.IsEnum)
        {
            // Enum.Parse takes case-sensitive names, comma-joined flag names such as
            // Measurement,OnlineCalibration, or decimal numbers.
            return Enum.Parse(type, text);
        }
        if (type == typeof(string) || type == typeof(object))
        {
            return text;
        }
        if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
        {
            // The digits are read as a 64-bit hexadecimal number and then narrowed: 0x10 gives 16
            // for an int, while 0xFFFFFFFF gives 4294967295 and throws OverflowException for an
            // int.
            return System.Convert.ChangeType(System.Convert.ToInt64(text.Substring(2), 16), type, CultureInfo.InvariantCulture);
        }
        // The invariant culture reads 2.5 with a decimal point on any machine locale; a bool
        // accepts true or false in any letter case.
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// string is checked before IEnumerable because a string enumerates its chars. Collections are
    /// joined recursively, so a dictionary prints its pairs as [key, value], and an empty
    /// collection prints an empty line.
    /// </summary>
    private static string Show(object value) => value == null ? "null"
        : value is string text ? text
        : value is IEnumerable items ? string.Join(", ", items.Cast<object>().Select(Show))
        : System.Convert.ToString(value, CultureInfo.InvariantCulture);
}
