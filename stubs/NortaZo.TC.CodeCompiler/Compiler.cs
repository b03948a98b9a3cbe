// Stand-in for NortaZo.TC.CodeCompiler.Compiler, the maker's Control-BASIC compiler for TORDAVEX controllers, which
// can't be had: Compile keeps the source text as its code (UTF-8 bytes), Decompile gives the text back with its lines
// numbered 10, 20, 30, ... as Control-BASIC lists them.
using System.Text;
using System.Text.RegularExpressions;
using NortaZo.TC.BACGlobals;

namespace NortaZo.TC.CodeCompiler
{
    public class Compiler
    {
        public bool Compile(ushort vendorID, string modelName, string firmwareRevision, uint deviceInstance, uint programNumber, int major, int minor, object options, IBacnetControlBasicNameResolver nameResolver, string source, ref byte[] code)
        {
            code = Encoding.UTF8.GetBytes(source ?? "");
            return true;
        }

        public bool Decompile(ushort vendorID, string modelName, string firmwareRevision, uint deviceInstance, uint programNumber, string programName, byte[] code, out string source, out string errorMessage)
        {
            StringBuilder listing = new StringBuilder();
            int lineNumber = 10;
            foreach (string line in Encoding.UTF8.GetString(code).Replace("\r", "").Split('\n'))
            {
                string statement = Regex.Replace(line, @"^\s*\d+\s+", "").Trim();
                if (statement.Length > 0)
                {
                    listing.Append(lineNumber).Append(' ').Append(statement).Append('\n');
                    lineNumber += 10;
                }
            }
            source = listing.ToString();
            errorMessage = string.Empty;
            return true;
        }
    }
}
