using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace DrariFen.Utility
{
    /// <summary>
    /// This class is used to parser the arguments.
    /// Five syntaxes are supported as follows
    /// i. --param value
    /// ii. -param value
    /// iii. /param value
    /// iv. -param=value
    /// v. --param:value
    /// Usage is: 
    ///		ArgumentsParser parser = new ArgumentsParser(args);
    ///		string value = parser["param"];
    /// </summary>
    public class ArgumentsParser
    {
        #region Private Variables

        /// <summary>
        /// The dictionary to hold the parsed parameters
        /// </summary>
        private StringDictionary Parameters;

        #endregion

        #region Constructors

        /// <summary>
        /// This routine is used to initiallize 
        /// and to parse the parameters
        /// </summary>
        /// <param name="Args"></param>
        public ArgumentsParser(string[] Args)
        {
            if (Args == null)
                return;

            Parameters = new StringDictionary();
            // Splits on a leading single or double dash or a slash, and on any = or :. With the
            // limit of 3 below, "--p:a:b" gives "", "p", "a:b", so any colon after the first stays
            // in the value.
            Regex Spliter = new Regex(@"^-{1,2}|^/|=|:",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);

            // Drops one optional quote, single or double, from each end. The two quotes need not
            // match.
            Regex Remover = new Regex(@"^['""]?(.*?)['""]?$",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);

            // A name seen without an inline value that is still waiting for the next argument. It
            // is null when no name is pending.
            string Parameter = null;
            string[] Parts;

            // Valid parameters forms:
            // {-,/,--}param{ ,=,:}((",')value(",'))
            // Examples: 
            // -param1 value1 --param2 /param3:"Test-:-work" 
            //   /param4=happy -param5 '--=nice=--'

            foreach (string value in Args)
            {
                // Look for new parameters (-,/ or --) and a
                // possible enclosed value (=,:)
                // A pending name takes the next argument whole unless it starts a new switch.
                if (Parameter != null && !value.StartsWith("-") && !value.StartsWith("/"))
                    Parts = new string[] { value };
                else
                    Parts = Spliter.Split(value, 3);
                // One part is a bare value, two parts are "-name" with no inline value, and three
                // parts are "-name=value" or "-name:value".
                switch (Parts.Length)
                {
                    // No dash - must a value in args
                    case 1:
                        // A bare value with no pending name is ignored.
                        if (Parameter == null)
                            continue;

                        // Found a value (for the last parameter 
                        // found (space seperator))
                        if (!Parameters.ContainsKey(Parameter))
                        {
                            // Only the first value for a name is kept. A repeated name does not
                            // overwrite it.
                            Parts[0] = Remover.Replace(Parts[0], "$1");
                            Parameters.Add(Parameter, Parts[0]);
                        }
                        // Clearing the name means a second bare word in a row is ignored rather
                        // than attached.
                        Parameter = null;
                        break;
                        
                    // Dash and empty value
                    case 2:
                        // Found a parameter with a dash but with empty value
                        if (Parameter != null && !Parameters.ContainsKey(Parameter))
                                Parameters.Add(Parameter, "true");

                        // Any earlier pending name was a flag and got "true" above. This name now
                        // waits for the next argument.
                        Parameter = Parts[1];    // save parameter name.
                        break;

                    // Dash and potential value.
                    case 3:
                        // Found a parameter with a dash but with empty value
                        if (Parameter != null && !Parameters.ContainsKey(Parameter))
                            Parameters.Add(Parameter, "true");

                        Parameter = Parts[1];    // save Parameter name.
                        if (!Parameters.ContainsKey(Parameter))
                        {
                            Parts[2] = Remover.Replace(Parts[2], "$1");
                            Parameters.Add(Parameter, Parts[2]);
                        }
                        // An inline value completes the name, so nothing is left pending.
                        Parameter = null;
                        break;
                    default:
                        continue;
                }
            }

            // In case a parameter is still waiting.
            if (Parameter != null && !Parameters.ContainsKey(Parameter))
                Parameters.Add(Parameter, "true");
        }

        #endregion

        #region Accessors

        /// <summary>
        /// Retrieve a parameter value if it exists 
        /// (overriding C# indexer property).
        /// </summary>
        /// <param name="Param">Parameter name.</param>
        /// <returns>Parameter value.</returns>
        public string this[string Param]
        {
            get
            {
                // Returns null for a name that was never given. StringDictionary stores keys in
                // lower case, so the lookup ignores case.
                return (Parameters[Param]);
            }
        }
        #endregion
        
        /// <summary>
        /// Parses the arguments array into a HybridDictionary
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static HybridDictionary Parse(string[] args)
        {
            // Keys ignore case. Only "--name" arguments count, so "-name", "/name" and words not
            // following a switch are skipped. A repeated name keeps its last value.
            HybridDictionary dict = new HybridDictionary(true);
            if (args == null)
                return dict;

            int count = args.Length;
            for (int i = 0; i < count; i++)
            {
                string arg = args[i];
                if (arg.StartsWith("--"))
                {
                    // A switch at the end, or one followed by another "--" switch, is a flag and
                    // stores bool true, not the string "true". For example, --job A --silent gives
                    // job = "A" and silent = true.
                    if ((i + 1 == count) || args[i + 1].StartsWith("--"))
                    {
                        dict[arg.Substring(2)] = true;
                    }
                    else
                    {
                        dict[arg.Substring(2)] = args[i + 1];
                        // Skip the value just consumed.
                        i++;
                    }
                }
            }
            return dict;
        }
    }
}
