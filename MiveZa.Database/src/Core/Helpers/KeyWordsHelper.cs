/*
 * Reads the reserved words for a database server class from a text file and caches them per
 * runtime type, so each file is read only once. The public overload returns null instead of
 * throwing when anything fails, such as a missing file or a null server.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MiveZa.Database.Core.Helpers
{
    public static class KeyWordsHelper
    {
        private static readonly MiveZa.Extensions.Collections.SynchronizedDictionary<Type,List<string>> keywords =
            new MiveZa.Extensions.Collections.SynchronizedDictionary<Type, List<string>>();

        public static List<string> GetWords(DbBase server)
        {
            try
            {

                return GetWords(server.GetType());
            }
            catch
            {
                return null;
            }
        }

        private static List<string> GetWords(Type type)
        {
            if (!keywords.ContainsKey(type))
            {
                // A type named SqlServer maps to BaseDirectory\Keywords\SqlServer.txt.
                var path = string.Format("{0}\\Keywords\\{1}.txt", AppDomain.CurrentDomain.BaseDirectory, type.Name);
                var words = new List<string>();
                using (var sr = new StreamReader(path)) 
                {
                    while (sr.Peek() >= 0)
                    {
                        // Each line is trimmed, and blank lines are dropped.
                        string txtLine = sr.ReadLine().Trim();
                        if (!string.IsNullOrEmpty(txtLine))
                            words.Add(txtLine);
                    }
                }
                keywords.Add(type, words);
            }
            return keywords[type];
        }
    }
}
