/*
 * Parses the argument array once, in the constructor, into a case-insensitive name-to-value map
 * and a list of distinct switch names in the order they first appear; callers then read them back
 * through Switches and the indexer.
 */
using System;
using System.Collections.Generic;

namespace odp.net.config
{
    // Command line switches: /name:value (split at the first ':'), /name alone meaning "true",
    // and the values of a switch given more than once joined with '#'
    internal class Arguments
    {
        private Dictionary<string, string> m_values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private List<string> m_switches = new List<string>();

        public Arguments(string[] args)
        {
            foreach (string arg in args)
            {
                // The leading '/' is optional, so "log:x" is read the same as "/log:x".
                string name = arg.StartsWith("/") ? arg.Substring(1) : arg;
                string value = "true";
                int delimIndex = name.IndexOf(':');
                if (delimIndex != -1)
                {
                    value = name.Substring(delimIndex + 1);
                    name = name.Substring(0, delimIndex);
                }

                if (m_values.ContainsKey(name))
                {
                    // For "/a:1 /A:2", a maps to "1#2" and m_switches holds only "a".
                    m_values[name] += "#" + value;
                }
                else
                {
                    m_values.Add(name, value);
                    m_switches.Add(name);
                }
            }
        }

        public IEnumerable<string> Switches
        {
            get { return m_switches; }
        }

        public string this[string name]
        {
            // Throws KeyNotFoundException for a switch that was never given.
            get { return m_values[name]; }
        }
    }
}
