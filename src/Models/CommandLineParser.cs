/*
 * Parses the process arguments into static launch settings. It accepts a protocol link with a
 * query part, a /Register or /Unregister switch, or a bare start of the executable.
 * ParseCommandLine returns whether the arguments are usable and stores LaunchPoint, SessionId, the
 * mode flags, Context and Source in static properties for later reads. getLaunchPoint is the
 * fallback that searches the raw process command line for a /p option. ParseCommandLine only sets
 * these properties and never clears them, so values from an earlier call persist into a later one.
 */
using System;
using System.Linq;
using HP.SupportFramework.Common.Utilities;
using System.Reflection;

namespace BrisaZa.Models
{
    class CommandLineParser
    {
        public static string AllArgs = string.Empty;
        public static string AppProtocolPrefix = "BrisaZa";
        /// <summary>
        /// Computed once when the class initializes, from AppProtocolPrefix as it stood then.
        /// Static initializers run in text order, so the prefix is already set here, but later
        /// changes to AppProtocolPrefix do not reach this value.
        /// </summary>
        static string launcherprotocol = (AppProtocolPrefix.ToLower() + "://");

        public static bool Register { get; set; }
        public static bool Unregister { get; set; }
        public static string LaunchPoint { get; set; }
        public static string SessionId { get; set; }
        public static bool IsSilentMode { get; set; }
        public static bool IsStateDataEnabled { get; set; }
        public static bool IsVerboseMode { get; set; }
        public static string Context { get; set; }
        public static string Source { get; set; }

        /// <summary>
        /// Returns false when any argument is null or empty, when a protocol link lacks a query
        /// part, when required parameters are missing, or when nothing is recognized.
        /// </summary>
        public static bool ParseCommandLine(string[] args)
        {
            char[] ampSplit = new char[] { (Char)38 };
            char[] equalsSplit = new char[] { (Char)61 };

            string name = string.Empty;
            string value = string.Empty;
            string prefixRemovedInput = string.Empty;
            string Input = string.Empty;
            string InputParameters = string.Empty;

            if(DebugLog.IsDebug)
            {
                DebugLog.LogDebugMessage("args.length=" + args.Length + "\r\nargs: " + string.Join(" ", args));
            }

            bool isTokenFound = true;

            for (int i = 0; i < args.Length; i++)
            {
                if (string.IsNullOrEmpty(args[i])) {
                    isTokenFound = false;
                }
            }

            if (isTokenFound)
            {

                // With several arguments, the first is skipped and the rest are rejoined with
                // single spaces, so a link split across arguments is reassembled. With one
                // argument, that argument itself is used.
                for (int i = (args.Length > 1 ? 1 : 0); i < args.Length; i++)
                {
                    InputParameters = InputParameters + args[i] + " ";
                }

                InputParameters = InputParameters.Trim();

                // Only one trailing slash is removed, so a link ending in two slashes keeps one.
                if (InputParameters.Substring(InputParameters.Length - 1) == "/")
                    InputParameters = InputParameters.Substring(0, InputParameters.Length - 1);

                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("InputParameters = " + InputParameters.Trim());

                Input = InputParameters.ToLower();

                // The prefix is compared in lower case, so the scheme part is case-insensitive.
                // The trailing slash of a bare "brisaza://" was stripped above, so that form is
                // matched with it put back.
                if (Input.Equals(launcherprotocol) || (Input + "/").Equals(launcherprotocol)) // the protocol prefix without any parameters is also a valid case
                {
                    return true;
                }
                // The prefix is matched on the lower-cased copy, but the remainder is cut from
                // InputParameters, so parameter values keep their original case.
                if (Input.StartsWith(launcherprotocol))
                {
                    int length = Input.Length;
                    int index = launcherprotocol.Length;
                    if (length > index)
                    {
                        prefixRemovedInput = InputParameters.Substring(index, length - index);
                        if (DebugLog.IsDebug)
                            DebugLog.LogDebugMessage("Input = " + prefixRemovedInput);
                    }

                    int QueryStringSep = prefixRemovedInput.IndexOf(@"?");
                    if (QueryStringSep < 0)
                    {
                        return false;
                    }



                    prefixRemovedInput = prefixRemovedInput.Substring(QueryStringSep + 1);


                    if (string.IsNullOrEmpty(prefixRemovedInput))
                    {
                        return true;
                    }

                    // Each piece is split at most once on equalsSplit, so a value may itself
                    // contain that character. A key with no value gets the empty string.
                    String[] parameters = prefixRemovedInput.Split(ampSplit);

                    foreach (string keyValue in parameters)
                    {
                        //each entry in the query string is a key value pair seperated by =
                        string[] keyPlusValue = keyValue.Split(equalsSplit, 2);
                        int kvLength = keyPlusValue.Length;
                        name = keyPlusValue[0];
                        value = kvLength == 1 ? "" : keyPlusValue[1];
                        // Keys are compared case-insensitively. A repeated key overwrites the
                        // earlier value, and unknown keys are only logged.
                        switch (name.ToLower())
                        {
                            case "launchpoint":
                                int launchPoint;
                                // LaunchPoint is kept only if the value parses as an int, and it
                                // is stored as the original text. A non-numeric value leaves any
                                // earlier LaunchPoint in place.
                                if (int.TryParse(value, out launchPoint))
                                    LaunchPoint = value;
                                break;
                            case "sessionid":
                                SessionId = value;
                                break;
                            case "silentmode":
                                // Any value other than a case-insensitive "true", including an
                                // empty one, sets the flag to false.
                                IsSilentMode = value.ToLower() == "true" ? true : false;
                                break;
                            case "verbosemode":
                                IsVerboseMode = value.ToLower() == "true" ? true : false;
                                break;
                            case "enablestatedata":
                                IsStateDataEnabled = value.ToLower() == "true" ? true : false;
                                break;
                            case "context":
                                Context = value;
                                break;
                            case "source":
                                Source = value;
                                break;
                            default:
                                if (DebugLog.IsDebug)
                                    DebugLog.LogDebugMessage("Unsupported parameter: " + name);
                                break;
                        }
                    }

                    bool valid = true;
                    // LaunchPoint is always required. When state data is enabled, SessionId,
                    // Source and Context must be present too. Because the properties are static,
                    // values left from an earlier call also pass this check.
                    if (
                        string.IsNullOrEmpty(LaunchPoint) ||
                        (
                            IsStateDataEnabled &&
                            (
                                string.IsNullOrEmpty(SessionId) ||
                                string.IsNullOrEmpty(Source) ||
                                string.IsNullOrEmpty(Context)
                            )
                        )
                       )
                    {
                        valid = false;
                    }
                    return valid;
                }
                // Reached only when the joined text is not a protocol link. With more than one
                // argument, any input starts the program, taking the launch point from
                // getLaunchPoint, which reads the process command line rather than args.
                if (args.Length > 1)
                {
                    // These switches are compared case-sensitively and only in the second
                    // argument.
                    if (args[1] == "/Register")
                    {
                        Register = true;
                        return true;
                    }
                    if (args[1] == "/Unregister")
                    {
                        Unregister = true;
                        return true;
                    }

                    //...we still want to start...
                    LaunchPoint = getLaunchPoint();
                    return true;
                }
                if (args.Length == 1)
                {
                    // A lone argument is accepted only when it equals, ignoring case, the
                    // assembly's full path, its name, or its name plus .exe. The launch point then
                    // defaults to "0".
                    if (args[0].ToLower() == Assembly.GetExecutingAssembly().Location.ToLower() || args[0].ToLower() == Assembly.GetExecutingAssembly().GetName().Name.ToLower() || args[0].ToLower() == Assembly.GetExecutingAssembly().GetName().Name.ToLower() + ".exe")
                    {
                        LaunchPoint = "0";
                        return true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Returns the integer text after the first /p (any case) in the process arguments. It
        /// returns "0" when there is no /p, no following argument, or a following argument that is
        /// not an int; for example, /p 7 gives "7" and /p x gives "0".
        /// </summary>
        private static string getLaunchPoint()
        {
            string result = "0";
            string[] args = Environment.GetCommandLineArgs();

            for (int i = 0; i <= (args.Length - 1); i++)
            {
                if (args[i].ToLower().Equals("/p"))
                {
                    if (args.Length <= ++i)
                        break;

                    int val = 0;
                    result = args[i];
                    if (int.TryParse(result, out val))
                        break;

                    result = "0";
                    break;
                }
            }

            return result;
        }
    }
}
