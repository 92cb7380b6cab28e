/*
 * Splits a command line into word tokens, while CommandLine keeps the last string parsed. Only a
 * space separates tokens; single or double quotes group text containing spaces, and a backslash
 * escapes the next character. The parameterless constructor parses Environment.CommandLine. Each
 * Parse call appends to the tokens already collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CRUISE.Util
{
    public class CommandLineParser
    {
        List<string> _WordTokens = new List<string>();
        string _CommandLine = "";

        public string[] Arguments { get { return _WordTokens.ToArray(); } }

        public CommandLineParser()
        {
            Parse(Environment.CommandLine);
        }
        public CommandLineParser(string commandline)
        {
            Parse(commandline);
        }

        public string CommandLine { get { return _CommandLine; } }

        public void Parse(string commandline)
        {
            _CommandLine = commandline;
            string CurrentToken = "";
            bool Quoting = false;
            char CurrentQuoteChar = ' ';
            bool DoingEscapeCode = false;
            foreach (char mychar in commandline)
            {
                // Checked before quoting, so it applies inside quotes too: backslash-space yields
                // a space within the token, while before any other character the backslash is
                // kept.
                if (DoingEscapeCode)
                {
                    if (mychar != ' ') CurrentToken += '\\';
                    CurrentToken += mychar;
                    DoingEscapeCode = false;
                    continue;
                }
                else if (mychar .Equals('\\')) 
                { 
                    DoingEscapeCode = true; 
                    continue; 
                }
                else if (Quoting)
                {
                    // Only the opening quote character closes the quote, and the token continues
                    // after it, so ab"c d"e gives abc de.
                    if (CurrentQuoteChar == mychar)
                    {
                        Quoting = false;
                        continue;
                    }
                    else { CurrentToken += mychar; continue; }
                }
                
                switch (mychar)
                {
                    case ' ':
                            // Empty tokens are skipped, so repeated spaces or an empty quoted pair
                            // add nothing.
                            if (CurrentToken.Length > 0) _WordTokens.Add(CurrentToken); CurrentToken = "";
                        break;
                    case '"':
                    case '\'':
                        Quoting = true;
                        CurrentQuoteChar = mychar;
                        break;
                    default: CurrentToken += mychar; break;
                }
            }
            if (CurrentToken.Length > 0) _WordTokens.Add(CurrentToken); 
            
        }

    }
}
