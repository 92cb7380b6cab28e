/*
 * Parses INI-style text into a map from section name to a map of key to value, reading a stream or
 * reader line by line. Repeated loads add to the same Data, and the reader is closed after its
 * last line is read.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CRUISE.IO
{
    public class IniFile
    {
        Dictionary<string, Dictionary<string, string>> _Data = new Dictionary<string, Dictionary<string, string>>();
        public Dictionary<string, Dictionary<string, string>> Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        public IniFile()
        {
        }

        public void Load(Stream stream)
        {
            Load(new StreamReader(stream));
        }

        public void Load(StreamReader reader)
        {
            // Keys before any section header go under the empty section.
            string section = "";
            string line;
            while((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length <= 0)
                    continue;
                if (line.StartsWith(";")) //Comment
                    continue;
                if(line.StartsWith("[")) //Section
                {
                    // The header is the text between its first and last characters, so "[Video]"
                    // names section "Video"; repeating a header starts that section again with an
                    // empty map.
                    section = line.Substring(1, line.Length - 2);
                    _Data[section] = new Dictionary<string, string>();
                    continue;
                }
                // A line with no '=' throws; the value is all that follows the first one.
                string[] split = line.Split(new char[] { '=' }, 2);
                if (!_Data.ContainsKey(section))
                    _Data[section] = new Dictionary<string, string>();
                // Keys and values keep any spaces around '=', because only the line's ends are
                // trimmed: "a = b" stores key "a " with value " b".
                _Data[section][split[0]] = split[1];//Automaticly overwrites duplicate linesd
            }
            reader.Close();
        }
    }
}
