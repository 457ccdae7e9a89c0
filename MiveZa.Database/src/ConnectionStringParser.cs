/*
 * Reads one named item's value out of a connection string with a case-insensitive regular
 * expression.
 */
using System.Text.RegularExpressions;

namespace MiveZa.Database
{
    public static class ConnectionStringParser
    {
        public static string GetItemValueFromConnectionString(string connectionString, string itemName)
        {
            if (!connectionString.EndsWith(";"))
            {
                connectionString += ";";
            }

            // The lazy group stops at the next semicolon, which the appended one guarantees for
            // the last item: "Server = db1" with itemName "server" gives "db1"; no match gives an
            // empty string.
            var pattern = itemName + @"\s*=\s*(?<key>.*?);";
            var regex = new Regex(pattern, RegexOptions.IgnoreCase);
            return regex.Match(connectionString).Groups["key"].Value;
        }
    }
}
