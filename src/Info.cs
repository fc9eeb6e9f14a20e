/*
 * Plain data holders with public fields and default values; the only logic is the VarsInfo.Name
 * setter, which derives Type from the name's first letter whenever the name is assigned.
 */
using System;

namespace F2SHARP
{
    public class CodeInfo
    {
        public int Index = 0;
        public int Label = 0;
        public int Goto = 0;
        public string Buffer = "";
        public CodeStyle Type = CodeStyle.Undefined;
    }
    public class VarsInfo
    {
        public string Name { set {_Name = value; Type = "double"; if (_Name.Substring(0, 1) == "I") Type = "int";
                                                                   if (_Name.Substring(0, 1) == "J") Type = "int";
                                                                   if (_Name.Substring(0, 1) == "K") Type = "int";
                                                                   if (_Name.Substring(0, 1) == "L") Type = "int";
                                                                   if (_Name.Substring(0, 1) == "M") Type = "int";
                                                                   if (_Name.Substring(0, 1) == "N") Type = "int";}
                             get { return _Name;} }
        /// <summary>
        /// Writing this public field directly skips the setter, so Type is not updated.
        /// </summary>
        public string _Name = "";
        /// <summary>
        /// Stays "void" only until Name is assigned through the property.
        /// </summary>
        public string Type = "void";
        /// <summary>
        /// String flag rather than a bool; it defaults to "no".
        /// </summary>
        public string Array = "no";
        public int ArrayLength = 0;
        /// <summary>
        /// Fixed at 10 rows of two strings (lower and upper bound), so at most 10 dimensions can
        /// be recorded.
        /// </summary>
        public string[,] ArrayNumbers = new string[10, 2];
        public bool IsParams = false;
        public bool Declared = false;
    }
    public class FunctionInfo
    {
        public string Name = "";
        public string ReplaceName = "";
    }
    public class LoopInfo
    {
        public int Label = 0;
        public int Start = 0;
        public int End = 0;
    }
    public class LabelInfo
    {
        public int Index = 0;
        public int Line = 0;
        public int Loop = 0;
        public string Statement = "";
    }
}
