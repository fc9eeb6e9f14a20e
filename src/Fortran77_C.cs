/*
 * Translates the text of one FORTRAN 77 SUBROUTINE or FUNCTION into C# source text, and gathers
 * errors and hints in Err, which is appended to the result. Execute upper-cases the input, joins
 * continuation lines, stores each statement as a CodeInfo in CodeBuffer and records numeric labels
 * in hashOflabels. A collecting pass then fills hashOfvars and hashOfimplicit. Transfer rewrites
 * each line, and the loop and computed GOTO handlers also edit the later lines their labels point
 * to. LINES_VARS, LINES_SPLIT, LINES_ARRAY, LINES_GOTO_OPTIMIZATION and LINES_PUBLISH then rework
 * the buffer in that order, and ToString indents it.
 */
using System;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Management;
using System.Security.Cryptography;


namespace F2SHARP
{   
    #region "过程类"
    /// <summary>
    /// Holds the state of a translation: the lookup tables, the line buffer and the error text.
    /// Execute fills and reads all of them, so the passes it calls depend on one another through
    /// these fields rather than through parameters.
    /// </summary>
    public class Fortran77_C
    {       
        //所有关键字
        Hashtable hashOfkeys;

        //所有函数
        Hashtable hashOffunctions;

        //所有变量
        Hashtable hashOfvars;

        //所有标号
        Hashtable hashOfloops;
        /// <summary>
        /// Keyed by the label number as a boxed int and holding a LabelInfo whose Line is the
        /// label's position in CodeBuffer. Lookups must therefore pass an int: a string key such as
        /// "10" never matches. When a label appears twice, the first definition is kept.
        /// </summary>
        Hashtable hashOflabels;

        //IMPLICIT规定的首字母类型
        Hashtable hashOfimplicit;

        //所有错误信息
        public StringBuilder Err;

        //所有有效行
        CodeInfo[] CodeBuffer;
        /// <summary>
        /// Set by Transfer to one past each declaration, header or DATA line, so it ends up just
        /// after the last of them. LINES_VARS inserts the local variable region in front of the
        /// entry at this position.
        /// </summary>
        int FirstValidLine = -1;
        /// <summary>
        /// Number of used entries in CodeBuffer, counted from index 0. LINES_SPLIT rebuilds the
        /// buffer and resets this count to the number of entries after splitting.
        /// </summary>
        int CodeLines = 0;
        /// <summary>
        /// The line Transfer is working on. The Buffer helpers quote it in their Err messages so
        /// that a missing entry can be traced back to the statement that asked for it.
        /// </summary>
        string CodeCurrent = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public Fortran77_C()
        {
            // Each entry is one line beginning with "//", so ToString can emit the whole text
            // inside a region of the generated C# without breaking it.
            Err = new StringBuilder();

            // The keyword, intrinsic and variable tables must exist before Execute runs, because
            // the collecting pass checks every token against all three.
            InitKeys();         //初始化关键字   
            InitFunctions();    //初始化函数
            InitVars();         //初始化变量

            hashOfloops = new Hashtable();   //初始化DO循环
            hashOflabels = new Hashtable();   //初始化标号
            hashOfimplicit = new Hashtable();   //初始化IMPLICIT首字母

            // Execute and LINES_SPLIT write entries from index 0 upward, and CodeLines says how
            // many of them belong to the current translation.
            CodeBuffer = new CodeInfo[10000]; //初始化最大10000行的源代码
        }

        /// <summary>
        /// 相关关键字
        /// </summary>
        private void InitKeys()
        {
            // The keywords are built as one comma-separated string and split below. Keywords of
            // two words are written with an underscore (BLOCK_DATA, DOUBLE_PRECISION) so that each
            // one is a single token; Execute rewrites "BLOCK DATA " in the source to match.
            StringBuilder sbKey = new StringBuilder();

            sbKey.Append("ASSIGN,");
            sbKey.Append("BACKSPACE,");
            sbKey.Append("COMMON,");
            sbKey.Append("BLANK,");
            sbKey.Append("BLOCK_DATA,");
            sbKey.Append("BN,");
            sbKey.Append("CALL,");
            sbKey.Append("CHARACTER,");
            sbKey.Append("CLOSE,");
            sbKey.Append("COMPLEX,");
            sbKey.Append("CONTINUE,");
            sbKey.Append("DATA,");
            sbKey.Append("DIMENSION,");
            sbKey.Append("DIRECT,");
            sbKey.Append("DO,");
            sbKey.Append("DOUBLE_PRECISION,");
            sbKey.Append("ELSE,");
            sbKey.Append("ELSEIF,");
            sbKey.Append("ENDIF,");
            sbKey.Append("END,");
            sbKey.Append("ENDFILE,");
            sbKey.Append("ENTRY,");
            sbKey.Append("EQUIVALENCE,");
            sbKey.Append("ERR,");
            sbKey.Append("EXTERNAL,");
            sbKey.Append("FORMAT,");
            sbKey.Append("FUNCTION,");
            sbKey.Append("GOTO,");
            sbKey.Append("IF,");
            sbKey.Append("IMPLICIT,");
            sbKey.Append("INQUIRE,");
            sbKey.Append("INTEGER,");
            sbKey.Append("LOGICAL,");
            sbKey.Append("OPEN,");
            sbKey.Append("PARAMETER,");
            sbKey.Append("PRINT,");
            sbKey.Append("PROGRAM,");
            sbKey.Append("READ,");
            sbKey.Append("REAL,");
            sbKey.Append("RETURN,");
            sbKey.Append("REWIND,");
            sbKey.Append("SAVE,");
            sbKey.Append("STOP,");
            sbKey.Append("SUBROUTINE,");
            sbKey.Append("THEN,");
            sbKey.Append("WHILE,");
            sbKey.Append("UNTIL,");
            sbKey.Append("WRITE,");

            string strKeys = sbKey.ToString();

            hashOfkeys = new Hashtable();
            // The trailing comma leaves an empty last element, which the test below skips.
            // Hashtable.Add throws on a duplicate key, so each keyword may appear only once in the
            // list.
            foreach (string s in strKeys.Split(','))
            {
                if (s != "")
                    hashOfkeys.Add(s, s);
            }
        }

        /// <summary>
        /// 是关键字吗？
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        private bool IsKey(string v)
        {
            // The default Hashtable comparer is case-sensitive, so only upper-case words match.
            // Execute upper-cases the source before any lookup is made.
            if (hashOfkeys[v] != null) return true;
            return false;
        }

        /// <summary>
        /// 相关函数
        /// </summary>
        private void InitFunctions()
        {
            // Each entry has the form "NAME,Replacement;". The replacement is the C# text that
            // WordsCheck puts in place of the FORTRAN name in front of an opening parenthesis: for
            // example "DSQRT(X)" becomes "Math.Sqrt(X)".
            StringBuilder sbFunction = new StringBuilder();

            sbFunction.Append("ABS,Math.Abs;");           //abs	
            sbFunction.Append("IABS,Math.Abs;");          //abs	
            sbFunction.Append("DABS,Math.Abs;");          //abs	
            sbFunction.Append("CABS,Math.Abs;");          //abs
            sbFunction.Append("AINT,Int32.Parse;");       //aint,int	
            sbFunction.Append("DINT,Int32.Parse;");       //aint,int
            sbFunction.Append("ANINT,Int32.Parse;");      //anint,nint
            sbFunction.Append("DNINT,Int32.Parse;");      //anint,nint
            sbFunction.Append("NINT,Int32.Parse;");       //anint,nint
            sbFunction.Append("IDNINT,Int32.Parse;");     //anint,nint
            sbFunction.Append("MOD,XMath.Mod;");           //mod
            sbFunction.Append("AMOD,XMath.Mod;");          //mod
            sbFunction.Append("DMOD,XMath.Mod;");          //mod
            sbFunction.Append("SIGN,XMath.Sign;");         //sign
            sbFunction.Append("ISIGN,XMath.Sign;");        //sign
            sbFunction.Append("DSIGN,XMath.Sign;");        //sign
            sbFunction.Append("DIM,XMath.Dim;");           //dim
            sbFunction.Append("IDIM,XMath.Dim;");          //dim
            sbFunction.Append("DDIM,XMath.Dim;");          //dim
            sbFunction.Append("DPROD,XMath.Prod;");        //dprod
            sbFunction.Append("MAX,Math.Max;");           //max
            sbFunction.Append("MAX0,Math.Max;");          //max
            sbFunction.Append("AMAX1,Math.Max;");         //max
            sbFunction.Append("DMAX1,Math.Max;");         //max
            sbFunction.Append("AMAX0,Math.Max;");         //max
            sbFunction.Append("MAX1,Math.Max;");          //max
            sbFunction.Append("MIN,Math.Min;");           //min
            sbFunction.Append("MIN0,Math.Min;");          //min
            sbFunction.Append("AMIN1,Math.Min;");         //min
            sbFunction.Append("DMIN1,Math.Min;");         //min
            sbFunction.Append("AMIN0,Math.Min;");         //min
            sbFunction.Append("MIN1,Math.Min;");          //min
            sbFunction.Append("INT,Int32.Parse;");        //int
            sbFunction.Append("IFIX,Int32.Parse;");       //int
            sbFunction.Append("IDINT,Int32.Parse;");      //int
            sbFunction.Append("REAL,Complex.Real;");        //real
            sbFunction.Append("FLOAT,Double.Parse;");     //dble,float
            sbFunction.Append("SNGL,Double.Parse;");      //dble,float
            sbFunction.Append("DBLE,Double.Parse;");      //dble,float
            sbFunction.Append("DFLOAT,Double.Parse;");    //dble,float
            sbFunction.Append("DFLOATK,Double.Parse;");   //dble,float
            sbFunction.Append("CMPLX,Complex;");          //cmplx
            sbFunction.Append("DCMPLX,Complex;");         //cmplx
            sbFunction.Append("QCMPLX,Complex;");         //cmplx
            sbFunction.Append("SIN,Math.Sin;");            //sin
            sbFunction.Append("DSIN,Math.Sin;");           //sin
            sbFunction.Append("CSIN,Math.Sin;");           //sin
            sbFunction.Append("COS,Math.Cos;");            //cos
            sbFunction.Append("DCOS,Math.Cos;");           //cos
            sbFunction.Append("CCOS,Math.Cos;");           //cos
            sbFunction.Append("TAN,Math.Tan;");            //tan
            sbFunction.Append("DTAN,Math.Tan;");           //tan                    
            sbFunction.Append("ASIN,Math.Asin;");          //asin
            sbFunction.Append("DASIN,Math.Asin;");         //asin
            sbFunction.Append("ACOS,Math.Acos;");          //acos
            sbFunction.Append("DACOS,Math.Acos;");         //acos
            sbFunction.Append("ATAN,Math.Atan;");          //atan
            sbFunction.Append("DATAN,Math.Atan;");         //atan
            sbFunction.Append("ATAN2,Math.Atan2;");         //atan2,atan
            sbFunction.Append("DATAN2,Math.Atan2;");        //atan2,atan
            sbFunction.Append("SINH,Math.Sinh;");          //sinh
            sbFunction.Append("DSINH,Math.Sinh;");         //sinh
            sbFunction.Append("COSH,Math.Cosh;");          //cosh
            sbFunction.Append("DCOSH,Math.Cosh;");         //cosh
            sbFunction.Append("TANH,Math.Tanh;");          //tanh
            sbFunction.Append("DTANH,Math.Tanh;");         //tanh
            sbFunction.Append("IMAG,Complex.Image;");       //aimag
            sbFunction.Append("AIMAG,Complex.Image;");      //aimag
            sbFunction.Append("CONJG,Complex.Conjg;");       //conjg
            sbFunction.Append("SQRT,Math.Sqrt;");          //sqrt
            sbFunction.Append("DSQRT,Math.Sqrt;");         //sqrt
            sbFunction.Append("CSQRT,Math.Sqrt;");         //sqrt
            sbFunction.Append("CBRT,XMath.Cbrt;");         //cbrt
            sbFunction.Append("EXP,Math.Exp;");            //exp
            sbFunction.Append("DEXP,Math.Exp;");           //exp
            sbFunction.Append("CEXP,Math.Exp;");           //exp
            sbFunction.Append("LOG,Math.Log;");            //ln?
            sbFunction.Append("DLOG,Math.Log;");           //ln?
            sbFunction.Append("ALOG,Math.Log;");           //ln?
            sbFunction.Append("CLOG,Math.Log;");           //ln?
            sbFunction.Append("LOG10,Math.Log10;");        //log
            sbFunction.Append("ALOG10,Math.Log10;");       //log
            sbFunction.Append("DLOG10,Math.Log10;");       //log

            string strFunction = sbFunction.ToString();

            hashOffunctions = new Hashtable();
            // The final ';' produces an empty element, which is skipped. Each remaining entry is
            // split at its comma into a name (ss[0]) and a replacement (ss[1]).
            foreach (string s in strFunction.Split(';'))
            {
                if (s != "")
                {
                    string[] ss = s.Split(',');
                    FunctionInfo fi = new FunctionInfo();
                    fi.Name = ss[0];
                    fi.ReplaceName = ss[1];
                    // Add throws ArgumentException if a name repeats, so every name in the list
                    // must be unique. REAL is both a keyword and a function here; WordsCheck and
                    // the collecting pass test IsKey first, so a call written "REAL(" is left as
                    // it is.
                    hashOffunctions.Add(fi.Name, fi);
                }
            }
        }

        /// <summary>
        /// 是函数吗？
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        private bool IsFunction(string v)
        {
            // A non-null entry means that the token is one of the intrinsic names. The match is
            // exact and case-sensitive.
            if (hashOffunctions[v] != null) return true;
            return false;
        }

        /// <summary>
        /// 是变量吗？
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        private bool IsVar(string v)
        {
            // True for any name that has been collected so far, including names marked as
            // functions and the subroutine's own name.
            if (hashOfvars[v] != null) return true;
            return false;
        }

        /// <summary>
        /// 按IMPLICIT规定的首字母为变量赋类型
        /// </summary>
        /// <param name="vi"></param>
        private void ImplicitType(VarsInfo vi)
        {
            // The lookup uses the first character of the name. When no IMPLICIT rule covers that
            // letter, the variable's Type is left as it was.
            if (hashOfimplicit[vi.Name.Substring(0, 1)] != null)
                vi.Type = (string)hashOfimplicit[vi.Name.Substring(0, 1)];
        }

        /// <summary>
        /// 初始化变量表
        /// </summary>
        private void InitVars()
        {
            hashOfvars = new Hashtable();
        }

        /// <summary>
        /// 为变量赋属性
        /// </summary>
        /// <param name="defaultType"></param>
        /// <param name="dim"></param>
        private void VarAttributes(string defaultType,string dim)
        {
            //获得变量名和数组维数
            string[] ss = dim.Split(' ');
            // The dim argument has the form "NAME bounds" built by VarDimension: for example,
            // "A(10,2:5)" arrives as "A 10,2:5", so ss[0] is "A" and ss[1] holds the bounds.
            string name = ss[0];

            //变量真的存在吗？
            VarsInfo vi = (VarsInfo)hashOfvars[name];
            // A name seen before is updated in place, so attributes from DIMENSION and from a type
            // statement merge into one entry. A new name first takes its implicit type, and an
            // explicit defaultType then overrides it.
            bool varExist = true;
            if (vi == null)
            {
                varExist = false;
                vi = new VarsInfo();
                vi.Name = name;
                ImplicitType(vi);
            }

            //是什么类型？
            if (defaultType != "")
                vi.Type = defaultType;

            //获得维数
            if (ss.Length > 1)
            {
                // Split always returns at least one element, so any text after the name marks the
                // variable as an array. ArrayLength counts every comma part, including empty ones,
                // although the loop below stores only the non-empty parts.
                string[] n2 = ss[1].Split(',');
                if (n2.Length > 0)
                {
                    vi.Array = "yes";
                    vi.ArrayLength = n2.Length;
                }
                int idx = 0;
                foreach (string n3 in n2)
                {
                    if (n3.Trim() != "")
                    {
                        string[] n4 = n3.Split(':');
                        if (n4.Length > 1)
                        {
                            // A "lower:upper" bound is stored exactly as written: "2:5" gives
                            // ("2","5"). VarDeclare reads only the upper bound.
                            vi.ArrayNumbers[idx, 0] = n4[0];
                            vi.ArrayNumbers[idx, 1] = n4[1];
                            idx++;
                        }
                        else
                        {
                            // A single bound is taken as an upper bound with a lower bound of "0":
                            // "10" gives ("0","10").
                            vi.ArrayNumbers[idx, 0] = "0";
                            vi.ArrayNumbers[idx, 1] = n4[0];
                            idx++;
                        }
                    }
                }
            }
            // Only new entries are added to the table. An existing entry is already the object
            // that was changed above.
            if (!varExist)
            {
                hashOfvars.Add(vi.Name, vi);
            }
        }

        /// <summary>
        /// 变量声明
        /// </summary>
        /// <param name="dim"></param>
        private string VarDeclare(string dim)
        {
            // Builds the C# declaration for the name at the front of dim from what the collecting
            // pass recorded. It returns "" for unknown names and for parameters, and marks the
            // name Declared so that LINES_VARS does not declare it a second time.
            string v = "";

            string name = "";
            string[] ss = dim.Split(' ');
            name = ss[0];

            VarsInfo vi = (VarsInfo)hashOfvars[name];
            // A parameter is declared in the signature (LINE_SUBROUTINE), not again here.
            if (vi != null && !vi.IsParams)
            {
                // Example INTEGER M(3,0:4): with type int, ArrayLength 2 and upper bounds 3 and 4,
                // the first loop adds one comma to give "int[,] M = new int[". The sizes then add
                // "4,5,", and "*];" follows. The Replace turns ",*]" into "]", which gives "int[,]
                // M = new int[4,5];".
                if (vi.Array == "yes")
                {
                    vi.Declared = true;
                    if (vi.Type == "int")
                        v += "int[";
                    if (vi.Type == "double")
                        v += "double[";
                    if (vi.Type == "complex")
                        v += "Complex[";
                    if (vi.Type == "string")
                        v += "String[";
                    if (vi.Type == "boolean")
                        v += "bool[";
                    for (int i = 0; i < vi.ArrayLength-1; i++)
                    {
                        v += ",";
                    }
                    v = v + "] " + name + " = new ";
                    if (vi.Type == "int")
                        v += "int[";
                    if (vi.Type == "double")
                        v += "double[";
                    if (vi.Type == "complex")
                        v += "Complex[";
                    if (vi.Type == "string")
                        v += "String[";
                    if (vi.Type == "boolean")
                        v += "bool[";

                    for (int i = 0; i < vi.ArrayLength; i++)
                    {
                        // A numeric bound is folded to a value. A symbolic bound fails this
                        // equality check and is emitted as text with "+1".
                        if(PureNumber(vi.ArrayNumbers[i,1]) == vi.ArrayNumbers[i,1])
                        {
                            v += (int.Parse(vi.ArrayNumbers[i,1])+1).ToString() + ",";
                        }
                        else
                        {
                            v += vi.ArrayNumbers[i, 1] + "+1,";
                        }
                    }
                    // The "*" sentinel marks the end, so that a single Replace can remove the
                    // comma left after the last size.
                    v += "*];\r\n";
                    v = v.Replace(",*]", "]");
                }
                else
                {
                    // A scalar is initialized with its type's default value. A type outside the
                    // five listed, such as "function", produces no text but is still marked
                    // Declared.
                    vi.Declared = true;
                    if (vi.Type == "int")
                        v = v + "int " + name + " = 0;\r\n";
                    if (vi.Type == "double")
                        v = v + "double " + name + " = 0.0;\r\n";
                    if (vi.Type == "complex")
                        v = v + "Complex " + name + " = new Complex(0.0,0.0);\r\n";
                    if (vi.Type == "string")
                        v = v + "String " + name + " = String.Empty;\r\n";
                    if (vi.Type == "boolean")
                        v = v + "bool " + name + " = false;\r\n";
                }
            }

            return v;
        }
        /// <summary>
        /// 维度与变量属性
        /// </summary>
        /// <param name="inputString"></param>
        /// <param name="defaultType"></param>
        private void VarDimension(string inputString,string defaultType)
        {
            // Splits a declaration list at commas outside parentheses and passes each item to
            // VarAttributes. leftBrace counts the open parentheses, so the commas between bounds
            // stay inside the item.
            string s = inputString;
            string tmp = "";

            int leftBrace = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s.Substring(i, 1) == ",")
                {
                    // Example "A(10),B" with defaultType "double": the comma after ")" is at depth
                    // 0, so "A(10)" becomes "A 10" and is recorded as an array. The remaining "B"
                    // is recorded after the loop.
                    if (leftBrace == 0)
                    {
                        tmp = tmp.Replace("("," ").Replace(")","").Trim();
                        VarAttributes(defaultType, tmp);
                        tmp = "";
                    }
                    else
                    {
                        tmp += ",";
                    }                    
                }
                else if (s.Substring(i, 1) == "(")
                {
                    leftBrace++;
                    tmp += s.Substring(i,1);
                }
                else if (s.Substring(i, 1) == ")")
                {
                    leftBrace--;
                    tmp += s.Substring(i, 1);
                }
                else
                {
                    tmp += s.Substring(i, 1);
                }
            }
            // The last item has no comma after it, so it is still in tmp when the scan ends.
            if (tmp != "")
            {
                tmp = tmp.Replace("(", " ").Replace(")", "").Trim();
                VarAttributes(defaultType, tmp);
            }
        }

        /// <summary>
        /// 处理visual fortran扩展的IMPLICIT语句
        /// 标数行第7列的字母与其他符号
        /// Begin with an implicit type statement (REAL or INTEGER) 
        ///    Follow it with an asterisk and a parenthesized length. 
        /// if (allow SELECTION) {
        /// Follow it with a parenthesized kind. 
        ///    The keyword KIND is optional. For example: 
        ///    REAL*8 (KIND=2) 
        ///    See also Specifying Kind for Intrinsic Types in Language Reference Volume 2     
        /// } 
        /// Follow it with a character selector enclosed in parentheses. 
        /// The default character selector is just a letter. 
        /// The available selectors are: 
        /// Selects by name - A letter followed by a colon (:). 
        ///    Example: IMPLICIT INTEGER*4 (F:I,X,A:B) 
        /// Selects by alphabet - Two letters with a dash between them.    
        ///     Example: INTEGER*4 (F-I,X,A-B) 
        /// Selects by range - Two letters with a colon between them.  
        ///     Example: INTEGER*4 (F:I,A:B) 
        /// The default for a selector is single precision REAL.    
        /// Select by use (supported by fortran77 but not the visual fortran 4.0) --  
        ///     All undeclared external functions referenced 
        ///     in a given scope are integers of type INTEGER*4.    Example:IMPLICIT EXTERNAL(*)
        /// Note:  How Visual Fortran implicitly declares external procedures differs from the FORTRAN 77 standard. 
        ///     By default, the FORTRAN 77 standard requires any external function that begins with the letter D, R, I, 
        ///     L, H, X, A, C, or Z to be declared REAL, INTEGER, LOGICAL, COMPLEX*16, or CHARACTER.    
        ///     But the preceding example declares all external functions to be of type INTEGER*4.       
        /// </summary>
        /// <param name="inputString"></param>
        private void LINE_IMPLICIT(string inputString)
        {
            // Expects "IMPLICIT <TYPE> (<letters>)" with exactly one space before the parenthesis,
            // as the collecting pass in Execute holds it, so that tmps[1] holds the letter list.
            // A range such as "A-H" or "A:H" covers every letter from A to H. IMPLICIT NONE has
            // no list and sets nothing.
            string tmp = inputString.Replace("IMPLICIT ", "");
            // Example "IMPLICIT REAL (A-H,O-Z)": tmps[0] is "REAL" and tmps[1] is "(A-H,O-Z)". The
            // loop walks from s[0] to the last character, so "A-H" sets A through H and a single
            // "X" sets only X.
            string[] tmps = tmp.Split(' ');
            if (tmps.Length < 2) return;

            //裁剪输入串
            tmp = tmps[1].Replace("(", "").Replace(")", "");
            string[] types = tmp.Split(',');
            foreach (string s in types)
            {
                if (s.Trim() != "")
                {
                    // Each letter is remembered in hashOfimplicit, so that names found later take
                    // the type too (ImplicitType); the variables already collected are typed below.
                    for (char c = s[0]; c <= s[s.Length - 1]; c++)
                    {
                        // Execute has already rewritten "DOUBLE PRECISION " as "DOUBLE ". A later
                        // IMPLICIT statement overwrites the mapping for any letter it repeats,
                        // because the indexer replaces the existing value.
                        if (tmps[0] == "REAL" || tmps[0] == "DOUBLE" || tmps[0] == "DOUBLE_PRECISION")
                            hashOfimplicit[c.ToString()] = "double";
                        if (tmps[0] == "INTEGER")
                            hashOfimplicit[c.ToString()] = "int";
                        if (tmps[0] == "LOGICAL")
                            hashOfimplicit[c.ToString()] = "boolean";
                        if (tmps[0] == "COMPLEX")
                            hashOfimplicit[c.ToString()] = "complex";
                    }
                }
            }
            // Names met earlier, such as the header's parameters, are retyped here. A type
            // statement handled before this IMPLICIT is therefore overwritten for every name whose
            // first letter the statement covers.
            foreach (DictionaryEntry de in hashOfvars)
            {
                VarsInfo vi = (VarsInfo)de.Value;
                if (vi.Type != "function")
                {
                    ImplicitType(vi);
                }
            }
        }

        /// <summary>
        /// 行DIMENSION转换
        /// </summary>
        /// <param name="inputString"></param>
        private string LINE_DIMENSION(string inputString, string defaultType)
        {
            // Uses the same top-level comma scan as VarDimension, but emits text through
            // VarDeclare instead of recording attributes. Example "I,M(3)" with type int gives
            // "int I = 0;" and "int[] M = new int[4];" joined by a line break.
            string v = "";
            string s = inputString;
            string tmp = "";
            int leftBrace = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s.Substring(i, 1) == ",")
                {
                    if (leftBrace == 0)
                    {
                        tmp = tmp.Replace("(", " ").Replace(")", "").Trim();
                        v += VarDeclare(tmp);
                        tmp = "";
                    }
                    else
                    {
                        tmp += ",";
                    }
                }
                else if (s.Substring(i, 1) == "(")
                {
                    leftBrace++;
                    tmp += s.Substring(i, 1);
                }
                else if (s.Substring(i, 1) == ")")
                {
                    leftBrace--;
                    tmp += s.Substring(i, 1);
                }
                else
                {
                    tmp += s.Substring(i, 1);
                }
            }
            if (tmp != "")
            {
                tmp = tmp.Replace("(", " ").Replace(")", "").Trim();
                v += VarDeclare(tmp);
            }
            // The final line break is dropped. LINES_SPLIT later splits the entry at its internal
            // breaks, one declaration per line.
            if (v.Length >= 2)
            {
                if (v.Substring(v.Length - 2) == "\r\n")
                    v = v.Substring(0, v.Length - 2);
            }
            return v;
        }

        /// <summary>
        /// 把下标为idx的行设置为指定的值
        /// </summary>
        /// <param name="idx"></param>
        /// <param name="value"></param>
        private void BufferSet(int idx, string value)
        {

            // A null entry is reported in Err rather than thrown. An index beyond the array's
            // 10000 slots still throws IndexOutOfRangeException.
            CodeInfo ci = CodeBuffer[idx];
            if (ci != null)
                ci.Buffer = value;
            else
                Err.AppendLine("// 错误:SET没有对应的" + idx + "行代码("+CodeCurrent+")");
        }

        /// <summary>
        /// 把下标为index的行取值
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        private string BufferGet(int idx)
        {
            // A missing entry is logged and yields "", so callers such as StartsWith tests run on
            // an empty string instead of null.
            CodeInfo ci = CodeBuffer[idx];
            if (ci != null)
                return ci.Buffer;
            else
                Err.AppendLine("// 错误:GET没有对应的" + idx + "行代码(" + CodeCurrent + ")");
            return "";
        }
        /// <summary>
        /// 把第idx行的代码对应的跳转对象设置为number
        /// </summary>
        /// <param name="idx"></param>
        /// <param name="number"></param>
        private void BufferGoto(int idx,int number)
        {
            // Goto holds the label number of the loop whose opening line this is. LINES_SPLIT
            // copies it to the split lines, and LINES_GOTO_OPTIMIZATION compares GOTO targets with
            // it.
            CodeInfo ci = CodeBuffer[idx];
            if (ci != null)
                ci.Goto = number;
            else
                Err.AppendLine("// 错误:GOTO没有对应的" + idx + "行代码(" + CodeCurrent + ")");
        }

        /// <summary>
        /// 把判断表达式中的Fortran逻辑运算符换成C#的逻辑运算符
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        private string FormatLogical(string inputString)
        {
            // Example "IF(A.GT.0.AND.B.NE.1)" becomes "IF(A  >  0  &&  B  !=  1)". Execute applies
            // this before the collecting pass, so the lower-case true and false that it writes
            // also reach that pass as tokens.
            string tp = inputString;
            // No operator contains another (".EQV." holds no ".EQ.", ".NEQV." no ".NE."), so the
            // order of the replacements does not matter.
            tp = tp.Replace(".LT.", " < ");
            tp = tp.Replace(".LE.", " <= ");
            tp = tp.Replace(".EQ.", " == ");
            tp = tp.Replace(".NE.", " != ");
            tp = tp.Replace(".GT.", " > ");
            tp = tp.Replace(".GE.", " >= ");
            tp = tp.Replace(".EQV.", " == ");
            tp = tp.Replace(".NEQV.", " != ");
            tp = tp.Replace(".AND.", " && ");
            tp = tp.Replace(".NOT.", " ! ");
            tp = tp.Replace(".OR.", " || ");
            tp = tp.Replace(".TRUE.", " true ");
            tp = tp.Replace(".FALSE.", " false ");
            return tp;
        }

        /// <summary>
        /// 抽取字符
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        public string PureWords(string inputString)
        {
            // Every character that is not a letter, a digit or '@' becomes a space, so the length
            // is kept. Splitting the result at spaces yields identifier tokens, and comparing a
            // single character with its result tests whether it belongs to a word.
            Regex r = new Regex(
                "[^0-9A-Z@]",
                RegexOptions.IgnoreCase);
            return r.Replace(inputString, " ");
        }

        /// <summary>
        /// 抽取数字
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        public string PureNumber(string inputString)
        {
            // The test PureNumber(x) == x holds only when every character of x is a digit or '@'.
            // For example "10" is unchanged, while "N" becomes " " and fails the test.
            Regex r = new Regex(
                "[^0-9@]",
                RegexOptions.IgnoreCase);
            return r.Replace(inputString, " ");
        }

        /// <summary>
        /// 行SUBROUTINE及其声明转换
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        String LINE_SUBROUTINE(string inputString)
        {
            // Example "SUBROUTINE FOO(A,N)" is reduced to "FOO A N )", so ss[0] is the method name
            // and the parameters run until the ")" token. The summary comment in tmp and the
            // signature in tmp2 are built side by side.
            string tmp = "/// <summary>\r\n";
            string tmp2 = "public void ";
            if (inputString.StartsWith("FUNCTION"))
            {
                tmp2 = "public double ";
                Err.AppendLine("// 提示：您翻译的是函数FUNCTION，系统默认其返回值类型为double，如不是，请修改。");
            }
            string v = inputString.Replace("(", " ");
            v = v.Replace("SUBROUTINE ", "");
            v = v.Replace("FUNCTION ", "");
            v = v.Replace(")", " )");
            v = v.Replace(",", " ");

            string[] ss = v.Split(' ');

            tmp2 += ss[0] + "(";
            if (inputString.StartsWith("SUBROUTINE"))
                tmp += "/// 子程序" + ss[0] + "\r\n";
            if (inputString.StartsWith("FUNCTION"))
                tmp += "/// 函数" + ss[0] + "\r\n";
            
            tmp += "/// </summary>\r\n";

            // The name was collected from the header line by the collecting pass in Execute, and
            // that pass also marked it as a function. Setting Declared keeps it out of the local
            // variables region.
            VarsInfo vi2 = (VarsInfo)hashOfvars[ss[0]];
            vi2.Declared = true;
            vi2.Type = "function";

            // IsParams makes VarDeclare skip a parameter that a later type statement names, and
            // Declared keeps it out of LINES_VARS.
            for (int i = 1; i < ss.Length; i++)
            {
                if (ss[i] != "")
                {
                    if (ss[i] == ")") break;
                    VarsInfo vi = (VarsInfo)hashOfvars[ss[i]];
                    if (vi != null)
                    {
                        vi.IsParams = true;
                        vi.Declared = true;
                        // Arrays of rank 1 to 5 get the matching brackets. For a higher rank only
                        // the param comment is written, and nothing is added to the signature. A
                        // "*" entry is left out altogether.
                        if (vi.Array == "yes")
                        {
                            if (vi.Name != "*")
                            {
                                if(vi.ArrayLength == 1)
                                    tmp2 += vi.Type + "[] " + vi.Name + ",";
                                if (vi.ArrayLength == 2)
                                    tmp2 += vi.Type + "[,] " + vi.Name + ",";
                                if (vi.ArrayLength == 3)
                                    tmp2 += vi.Type + "[,,] " + vi.Name + ",";
                                if (vi.ArrayLength == 4)
                                    tmp2 += vi.Type + "[,,,] " + vi.Name + ",";
                                if (vi.ArrayLength == 5)
                                    tmp2 += vi.Type + "[,,,,] " + vi.Name + ",";
                                tmp += "/// <param name=\"" + ss[i] + "\">" + vi.Type + "型数组</param>\r\n";
                            }
                        }
                        else
                        {
                            tmp2 += vi.Type + " " + vi.Name + ",";
                            tmp += "/// <param name=\"" + ss[i] + "\">" + vi.Type + "型</param>\r\n";
                        }
                    }
                    else
                    {
                        // A parameter that the collecting pass never recorded gets the placeholder
                        // type void and a param comment asking for the type to be corrected.
                        tmp2 += "void " + ss[i] + ",";
                        tmp += "/// <param name=\"" + ss[i] + "\">无法确定类型，请修改!</param>\r\n";
                    }
                }
            }
            // The trailing comma before ')' is removed by the Replace. With no parameters, "F()"
            // stays as it is. The internal type names boolean and complex become the C# types
            // (names are upper case, so only types are lower case).
            tmp2 += ")\r\n{";
            return tmp + tmp2.Replace(",)", ")").Replace("boolean", "bool").Replace("complex", "Complex");
        }
        /// <summary>
        /// 行DO声明转换
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        private string LINE_DO(string inputString,int index)
        {
            // After '=' and ',' become spaces, "DO 10 I=1,N,2" splits into DO,10,I,1,N,2. ss[1] is
            // the label, ss[2] the index, ss[3] and ss[4] the bounds, and ss[5] the step. Empty
            // tokens left by spaces around '=' are dropped, so "DO 10 I = 1, N" splits the same.
            string tmp = inputString.Replace("=", " ");
            tmp = tmp.Replace(",", " ");
            string[] ss = tmp.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // A loop without a label ("DO I = 1, N", closed by END DO) takes label 0, which no
            // line has, so the positions above still hold.
            if (PureNumber(ss[1]) != ss[1])
                ss = ("DO 0 " + tmp.Substring(3)).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            //变量的声明
            VarsInfo vi = (VarsInfo)hashOfvars[ss[2]];
            
            //DO步长
            string step="1";
            // Six tokens mean that the statement gives a step. Otherwise the step is 1 and the
            // loop increments with "++".
            if (ss.Length == 6)
                step = ss[5];
            // A negative step counts down, so the loop runs while the index is not below the bound.
            string cmp = "<=";
            if (step.StartsWith("-"))
                cmp = ">=";

            //设置引用该循环的标号的GOTO
            LabelInfo li = (LabelInfo)hashOflabels[int.Parse(ss[1])];
            if(li != null)
            {   
                int line = li.Line;
                // Storing the label on the DO line lets LINES_GOTO_OPTIMIZATION recognize "GOTO
                // 10" inside this loop as a jump to the loop end.
                BufferGoto(index, li.Index);

                if (line > 0)
                {
                    // When two loops share one label, "DO 10 I" is handled first and turns "10
                    // CONTINUE" into "}". The inner "DO 10 J" then finds a line starting with "}"
                    // and puts a second brace in front. Any other labeled statement keeps its text
                    // and the brace goes after it, so it runs last in the body.
                    if (BufferGet(line).StartsWith("CONTINUE"))
                    {
                        BufferSet(line, "}\r\n");
                    }
                    else if (BufferGet(line).StartsWith("}"))
                    {
                        BufferSet(line, "}\r\n"+ BufferGet(line));
                    }
                    else
                    {
                        BufferSet(line, BufferGet(line) + "\r\n}\r\n");
                    }
                }
            }
            else if (ss[1] != "0")
            {
                Err.AppendLine("// 错误:没有找到第" + index + "行DO循环对应的标号 "+ss[1]+"");
            }
            // Example "DO 20 K=10,1,-1" with K known gives "for(K=10; K>=1; K+=-1) {".
            if (vi == null)
            {
                if (step == "1")
                    return "for(int " + ss[2] + "=" + ss[3] + "; " + ss[2] + "<=" + ss[4] + "; " + ss[2] + "++) {";
                else
                    return "for(int " + ss[2] + "=" + ss[3] + "; " + ss[2] + cmp + ss[4] + "; " + ss[2] + "+=" + step + ") {";
            }
            else
            {
                // A known variable is declared once elsewhere: a parameter in the signature, a
                // typed name by its type statement, any other name in the locals region that
                // LINES_VARS writes. The loop reuses it without "int".
                if (step == "1")
                    return "for(" + ss[2] + "=" + ss[3] + "; " + ss[2] + "<=" + ss[4] + "; " + ss[2] + "++) {";
                else
                    return "for(" + ss[2] + "=" + ss[3] + "; " + ss[2] + cmp + ss[4] + "; " + ss[2] + "+=" + step + ") {";
            }
        }

        /// <summary>
        /// DO WHILE(index <= 16)
        ///        WRITE(*,100) X, Y
        ///        INDEX = INDEX * 2
        /// 100   FORMAT(/,'  X, Y = ', 2F10.5)
        /// END DO
        /// PRINT *, 'STOP INDEX =', INDEX
        /// END
        /// 
        /// </summary>
        /// <param name="inputString"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private string LINE_DO_WHILE(string inputString,int index)
        {
            // Example "DO 10 WHILE(I <= 16)", with the space before "(" already removed by
            // Transfer: ss[1] is "10", and the label's line is closed exactly as LINE_DO closes
            // it.
            string tmp = inputString;
            string[] ss = inputString.Split(' ');
            // A loop without a label (DO WHILE(c) ... END DO) takes label 0, which no line has.
            if (PureNumber(ss[1]) != ss[1])
            {
                tmp = "DO 0 " + tmp.Substring(3);
                ss = tmp.Split(' ');
            }
            //设置引用该循环的标号的GOTO
            LabelInfo li = (LabelInfo)hashOflabels[int.Parse(ss[1])];
            if (li != null)
            {
                int line = li.Line;
                BufferGoto(index, li.Index);

                if (line > 0)
                {
                    if (BufferGet(line).StartsWith("CONTINUE"))
                    {
                        BufferSet(line, "}\r\n");
                    }
                    else if (BufferGet(line).StartsWith("}"))
                    {
                        BufferSet(line, "}\r\n" + BufferGet(line));
                    }
                    else
                    {
                        BufferSet(line, BufferGet(line) + "\r\n}\r\n");
                    }
                }
            }
            else if (ss[1] != "0")
            {
                Err.AppendLine("// 错误:没有找到第" + index + "行DO循环对应的标号 " + ss[1] + "");
            }

            // Dropping "DO ", the label and its length leaves " WHILE(...)". For "DO 10 WHILE(X)"
            // this is Substring(5). An unlabeled loop was rewritten to "DO 0 ..." above, so
            // Substring(4) has the same effect.
            tmp = tmp.Substring(ss[1].Length + 3);
            tmp += " {";
            return tmp.Replace("WHILE(", "while(");
        }

        private string LINE_DO_UNTIL(string inputString, int index)
        {
            string tmp = inputString;
            string[] ss = inputString.Split(' ');
            // A loop without a label (DO UNTIL(c) ... END DO) takes label 0, which no line has.
            if (PureNumber(ss[1]) != ss[1])
            {
                tmp = "DO 0 " + tmp.Substring(3);
                ss = tmp.Split(' ');
            }
            //设置引用该循环的标号的GOTO
            LabelInfo li = (LabelInfo)hashOflabels[int.Parse(ss[1])];
            if (li != null)
            {
                int line = li.Line;
                BufferGoto(index, li.Index);

                if (line > 0)
                {
                    if (BufferGet(line).StartsWith("CONTINUE"))
                    {
                        BufferSet(line, "}\r\n");
                    }
                    else if (BufferGet(line).StartsWith("}"))
                    {
                        BufferSet(line, "}\r\n" + BufferGet(line));
                    }
                    else
                    {
                        BufferSet(line, BufferGet(line) + "\r\n}\r\n");
                    }
                }
            }
            else if (ss[1] != "0")
            {
                Err.AppendLine("// 错误:没有找到第" + index + "行DO循环对应的标号 " + ss[1] + "");
            }

            tmp = tmp.Substring(ss[1].Length + 3);
            // Example " UNTIL(X > 3)" becomes " while(!(X > 3)) {": the extra "(" opened by the
            // Replace is closed by the appended ")".
            return tmp.Replace("UNTIL(", "while(!(") + ") {";
        }


        /// <summary>
        /// 行IF声明转换
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        String LINE_IF(string inputString,int index)
        {
            // Substring(3) removes "IF(" so that the lower-case "if(" can take its place. "IF(X >
            // 0) THEN" becomes "if(X > 0)  {", and a logical IF ending in RETURN becomes "if(...)
            // return;". Any other statement after the condition is left for the later passes.
            String tmp = "if(" + inputString.Trim().Substring(3);
            tmp = tmp.Replace("THEN", " {");
            tmp = tmp.Replace("RETURN", " return;");
            return tmp;
        }

        /// <summary>
        /// 行IF_ELSE声明转换
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        String LINE_IF_ELSE(string inputString,int index)
        {
            // The resulting "}\r\nelse {" stays one entry until LINES_SPLIT makes two lines of it,
            // so that ToString can close one block and open the next.
            return inputString.Replace("ELSE","}\r\nelse {");
        }

        /// <summary>
        /// 行IF_ELSE_IF声明转换
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        String LINE_IF_ELSE_IF(string inputString,int index)
        {
            // Transfer tests "ELSE IF(" before "ELSE", so this handler receives only the two-word
            // form.
            String tmp = inputString.Replace("ELSE IF", "}\r\nelse if");
            tmp = tmp.Replace("THEN", " {");
            return tmp;
        }

        /// <summary>
        /// 行IF_END_IF声明转换
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        string LINE_IF_END_IF(string inputString,int index)
        {
            // Execute has already rewritten "END IF" as "ENDIF", so both spellings reach this
            // handler.
            return inputString.Replace("ENDIF", "}");
        }

        /// <summary>
        /// 计算分支表达式中要执行的语句在第几行
        /// 来把这些语句移到switch开始处
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        string LINE_GOTO(string inputString,int index)
        {
            // Rewrites a computed GOTO as a switch. Example "GOTO (10,20,30) K" splits into
            // "GOTO", "(10,20,30)" and "K". A statement with a comma before the index, such as
            // "GOTO (10,20),K", does not split into three parts and is returned unchanged.
            string v = "";
            string[] ss = inputString.Split(' ');
            if (ss.Length != 3)
            {
                return inputString;
            }
            v = "switch(" + ss[2] + ") {";
            string tmp = ss[1].Replace("(", "").Replace(")", "");
            int position = 0;
            foreach (string s in tmp.Split(','))
            {
                position++;
                // Each entry in the list is parsed with int.Parse, so a label that is not numeric
                // throws FormatException. A numeric label with no matching line is reported in
                // Err.
                LabelInfo li = (LabelInfo)hashOflabels[int.Parse(s)];
                if (li != null)
                {
                    // Each target line gets a case label prefixed in place. The case values are
                    // the 1-based positions in the list, as FORTRAN jumps to the expr-th label.
                    BufferSet(li.Line, "case " + position + ":\r\n   " + BufferGet(li.Line));
                }
                else
                {
                    Err.AppendLine("// 错误：无法找到 "+inputString+" 行对应的标号");
                }
            }

            // The last label in the list marks the last case. Its target line is the limit for the
            // backward search below.
            int endLabel = int.Parse(tmp.Split(',')[tmp.Split(',').Length - 1]);

            LabelInfo li2 = (LabelInfo)hashOflabels[endLabel];
            if (li2 != null)
            {
                int gotoLine = 0;
                // Transfer has not reached these lines yet, so they still hold FORTRAN text. The
                // search walks up from just above the last target toward the switch and stops at
                // the nearest "GOTO " line, which should be the jump at the end of the case before
                // it. Lines of 5 characters or fewer and comment lines are skipped.
                for (int i = li2.Line - 1; i > index; i--)
                {
                    string cur = BufferGet(i);
                    if (cur.Length <= 5) 
                    {
                        continue;
                    }
                    if (cur.StartsWith("//"))
                        continue;
                    if (cur.StartsWith("GOTO "))
                    {
                        gotoLine = i;
                        break;
                    }
                }

                if (gotoLine > 0)
                {
                    //提取指向上面case数组的GOTO，找到其标号
                    //将case里最后一行的GOTO设置为switch结束
                    //把跳转到那儿的所有地方都换成break
                    string s6 = BufferGet(gotoLine).Trim();
                    string[] ss6 = s6.Split(' ');
                    // The label of that jump is taken as the end of the switch. The brace is
                    // placed at that label's line, and every jump to it in between is turned into
                    // break.
                    LabelInfo li3 = (LabelInfo)hashOflabels[int.Parse(ss6[1])];
                    if (li3 != null)
                    {
                        // The closing brace goes in front of the end line's statement, or
                        // replaces a CONTINUE there.
                        if (BufferGet(li3.Line).StartsWith("CONTINUE"))
                            BufferSet(li3.Line, "}");
                        else
                            BufferSet(li3.Line, "}\r\n" + BufferGet(li3.Line));
                        // Every jump to the switch's end label between the switch and that label
                        // becomes break.
                        for (int ii = index; ii < li3.Line; ii++)
                        {
                            BufferSet(ii, BufferGet(ii).Replace("GOTO "+ss6[1],"break;"));
                        }
                    }
                }
                else
                {
                    Err.AppendLine("// 错误:没有找到最后一个分支标号上面的第一个GOTO");
                }
            }
            else
            {
                Err.AppendLine("// 错误:没有找到最后一个分支标号对应的行");
            }
            return v;
        }

        /// <summary>
        /// DATA (data-item-list/nlist/)
        /// Type Parameters
        /// data-item-list    Data object.
        /// nlist    Namelist group object.
        /// data-item    Variable Name (any type).
        /// OR an Array Element.
        /// OR an Array Name.
        /// data-const    Constant (any type except hollerith).
        /// 
        /// 要求程序执行语句之前对变量进行赋值，即data语句
        /// </summary>
        /// <param name="inputString"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        String LINE_DATA(string inputString,int index)
        {
            // Example "DATA A,B/1.0,2.0/": the text after "DATA " splits at '/' into "A,B",
            // "1.0,2.0" and "". Names found in hashOfvars are queued, and each other item is
            // assigned to the next queued name in order, giving "A = 1.0;" and "B = 2.0;".
            string tmp = inputString.Replace("DATA ","");

            // An implied-DO list, which begins with "(", is left as a comment line.
            if (tmp.Substring(0, 1) == "(")
            {
                return "// 本行未翻译 " + inputString;
            }
 
            // A repeat count such as "3*0.0" is left as a comment line.
            if (tmp.IndexOf("*") > 0)
            {
                return "// 本行未翻译 " + inputString;
            }
            

            ///////////////////////////////////对付data初始化的情况
            string tmp2 = "";

            string[] ss = tmp.Split('/');

            // The queue has 100 slots, each filled with "" so that the Trim test below is valid
            // for slots not yet used.
            string[] varnames = new string[100];
            for (int ii = 0; ii < varnames.Length; ii++)
            {
                varnames[ii] ="";
            }
            int nameCount = 0;
            int nameIndex = 0;


            foreach (string s3 in ss)
            {
                if (s3.Trim() != "")
                {
                    foreach (string s4 in s3.Split(','))
                    {
                        if (s4.Trim() != "")
                        {
                            VarsInfo vi5 = (VarsInfo)hashOfvars[s4.Trim()];
                            if (vi5 != null)
                            {
                                varnames[nameCount] = vi5.Name;
                                nameCount++;
                            }
                            else
                            {
                                if (varnames[nameIndex].Trim() != "")
                                {
                                    VarsInfo vi = (VarsInfo)hashOfvars[varnames[nameIndex]];
                                    if (vi != null)
                                    {
                                        // A name that a type statement has declared is assigned.
                                        if (vi.Declared)
                                            tmp2 += varnames[nameIndex] + " = " + s4 + ";\r\n";
                                        else
                                            tmp2 += vi.Type + " " + varnames[nameIndex] + " = " + s4 + ";\r\n";
                                        // Declared keeps LINES_VARS from declaring the name again
                                        // in the locals region, and makes a later DATA value for
                                        // the same name an assignment.
                                        vi.Declared = true;
                                    }
                                    nameIndex++;
                                }                              
                            }
                        }
                    }
                }
            }
            if (tmp2 != "")
                return tmp2;
            
            // When no name received a value, the text is returned with only "DATA " removed.
            return tmp;
        }

        /// <summary>
        /// 转换
        /// </summary>
        /// <returns></returns>
        private string Transfer(string inputString,int index)
        {
            // The space before a parenthesis is removed so that "IF (" and "DO WHILE (" match the
            // "IF(" and "WHILE(" tests below. The computed GOTO test checks "GOTO(" and gives
            // LINE_GOTO its space back.
            inputString = inputString.Replace(" (", "(");

            //行SUBROUTINE及其声明转换
            if (inputString.StartsWith("SUBROUTINE "))
            {
                // Each declaration-like branch moves FirstValidLine to just past its line, so the
                // locals region that LINES_VARS inserts lands after the header and after the last
                // declaration or DATA line.
                FirstValidLine = index + 1;
                return LINE_SUBROUTINE(inputString);
            }
            //行FUNCTION及其声明转换
            else if (inputString.StartsWith("FUNCTION "))
            {
                FirstValidLine = index + 1;
                return LINE_SUBROUTINE(inputString);
            }
            //行DIMENSION声明转换
            else if (inputString.StartsWith("DIMENSION "))
            {
                FirstValidLine = index + 1;
                return LINE_DIMENSION(inputString.Replace("DIMENSION ", ""), "");
            }

            //行IMPLICIT声明
            else if (inputString.StartsWith("IMPLICIT "))
            {
                FirstValidLine = index + 1;
                // The collecting pass in Execute has applied the statement through LINE_IMPLICIT;
                // it declares nothing itself.
                return "";
            }
            //行变量REAL...声明
            else if (inputString.StartsWith("REAL "))
            {
                FirstValidLine = index + 1;
                // The declaration branches match the prefixes that the collecting pass in Execute
                // uses. The names were recorded there, and this call only emits the declarations.
                return LINE_DIMENSION(inputString.Replace("REAL ", ""), "double");
            }
            //行变量DOUBLE PRECISION...声明
            else if (inputString.StartsWith("DOUBLE "))
            {
                FirstValidLine = index + 1;
                return LINE_DIMENSION(inputString.Replace("DOUBLE ", ""), "double");
            }
            //行变量INTEGER...声明
            else if (inputString.StartsWith("INTEGER "))
            {
                FirstValidLine = index + 1;
                return LINE_DIMENSION(inputString.Replace("INTEGER ", ""), "int");
            }
            else if(inputString.StartsWith("CHARACTER") && inputString.Contains("*"))
            {
                FirstValidLine = index + 1;
                // Every length "*n" is removed, before the names ("CHARACTER*10 A,B") or after
                // each name ("CHARACTER A*8,B*4"); both give "A,B".
                string tmp = inputString.Replace("CHARACTER", "");
                tmp = Regex.Replace(tmp, "\\*[0-9]+", "").Trim();
                return LINE_DIMENSION(tmp.Trim(), "string");
            }
            //行变量LOGICAL...声明
            else if (inputString.StartsWith("LOGICAL "))
            {
                FirstValidLine = index + 1;
                return LINE_DIMENSION(inputString.Replace("LOGICAL ", ""), "boolean");
            }
            //行变量COMPLEX...声明
            else if (inputString.StartsWith("COMPLEX "))
            {
                FirstValidLine = index + 1;
                return LINE_DIMENSION(inputString.Replace("COMPLEX ", ""), "complex");
            }
            //DO WHILE循环语句
            else if (inputString.StartsWith("DO ") && inputString.IndexOf("WHILE(")>0)
            {
                // The WHILE and UNTIL forms are tested before the plain DO branch, because "DO "
                // also begins them.
                return LINE_DO_WHILE(inputString, index);
            }
            else if (inputString.StartsWith("DO ") && inputString.IndexOf("UNTIL(") > 0)
            {
                return LINE_DO_UNTIL(inputString, index);
            }
            //DO循环语句
            else if (inputString.StartsWith("DO "))
            {
                return LINE_DO(inputString, index);
            }
            //IF语句及其转换
            else if (inputString.StartsWith("IF("))
            {
                return LINE_IF(inputString, index);
            }
            else if (inputString.StartsWith("ELSE IF("))
            {
                return LINE_IF_ELSE_IF(inputString, index);
            }
            else if (inputString.StartsWith("ELSE"))
            {
                return LINE_IF_ELSE(inputString, index);
            }
            else if (inputString.StartsWith("ENDIF"))
            {
                return LINE_IF_END_IF(inputString, index);
            }
            //行CALL转换
            else if (inputString.StartsWith("CALL "))
            {
                // Example "CALL FOO(A,B)" becomes "FOO(A,B)();", and ToString later turns ")();"
                // into ");". "CALL FOO" becomes "FOO();".
                string v = inputString.Replace("CALL ", "");
                v += "();";
                return v;
            }
            //行DATA
            else if (inputString.StartsWith("DATA "))
            {
                FirstValidLine = index + 1;
                return LINE_DATA(inputString,index);
            }
            //行GOTO分支（古老的计算GOTO语句）
            else if (inputString.StartsWith("GOTO("))
            {
                return LINE_GOTO(inputString.Replace("GOTO(", "GOTO ("), index);
            }
            // END DO closes a loop without a label.
            else if (inputString == "END" || inputString == "END DO")
            {
                // END closes the method brace that LINE_SUBROUTINE opens. END DO closes a loop
                // opened with label 0.
                return "}";
            }
            else if (inputString == "RETURN")
            {
                return "return;";
            }
            // Any other statement, such as an assignment, a plain GOTO or a CONTINUE, passes
            // through unchanged for LINES_ARRAY and the later passes.
            return inputString;
        }

        /// <summary>
        /// 判断必须处理吗？
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        private string WordsCheck(string inputString)
        {
            ///////////////////////////////////////如果已经是public 开头的，下面的为数组，其他的为function应该都不存在
            string outputString = inputString;
            // Signature lines and array creations (those containing "new ") are returned as they
            // are, so their parentheses and brackets are not rewritten.
            if (inputString.StartsWith("public ")) return outputString;
            if (inputString.Trim().Length < 2) return outputString;
            if (inputString.Length > 4 && inputString.IndexOf("new ") > 0) return outputString;

            //////////////////////////////////////逐个扫描字符，寻找变量名
            string cWords = "";
            // Characters are scanned one by one while cWords collects the current word. A decision
            // is made only when the word is followed directly by '(', and any other separator
            // starts a new word.
            for (int i = 0; i < outputString.Length; i++)
            {
                string tmp = outputString.Substring(i, 1);

                //判断是一个独立的、完整的变量、关键字或函数吗？
                if (tmp == " ")
                {
                    cWords = "";
                    continue;
                }
                // A single character equals its PureWords form only when it is a letter, a digit
                // or '@'.
                if (PureWords(tmp) == tmp)
                {
                    cWords += tmp;
                }
                else
                {
                    if (cWords == "")
                        continue;
                    if (tmp != "(") 
                    {
                        cWords = "";
                        continue;
                    }
                    // A number followed by '(' is not a name, so it is skipped.
                    if (PureNumber(cWords) == cWords)
                    {
                        cWords = "";
                        continue;
                    }
                    // Execute upper-cases the source, so a word without upper-case letters is C#
                    // text added by the translation, such as if, while or switch, and is left
                    // alone.
                    if (cWords.ToLower() == cWords)
                    {
                        cWords = "";
                        continue;
                    }
                    
                    // Keywords such as IF, WRITE and REAL keep their parentheses.
                    if (IsKey(cWords))
                    {
                        cWords = "";
                        continue;
                    }
                    if (IsFunction(cWords.Trim()))
                    {
                        FunctionInfo fi = (FunctionInfo)hashOffunctions[cWords];
                        if (fi != null)
                        {
                            // The call is rewritten with the C# name of the function table
                            // (ReplaceName). Afterwards i still indexes the old string, so later
                            // positions on the line are off by the length change.
                            outputString = outputString.Substring(0, i - cWords.Length) + fi.ReplaceName + "(" + outputString.Substring(i+1);
                        }
                        cWords = "";
                        continue;
                    }
                    // Only names that the collecting pass recorded can be arrays or functions. Any
                    // other word is left unchanged.
                    if (!IsVar(cWords))
                    {
                        cWords = "";
                        continue;
                    }

                    VarsInfo vi = (VarsInfo)hashOfvars[cWords];
                    if (vi == null)
                    {
                        cWords = "";
                        continue;
                    }

                    // A known name used with '(' that is not an array is a function. The collecting
                    // pass in Execute has marked it so, and LINES_VARS did not declare it.
                    if (vi.Array != "yes")
                    {
                        vi.Type = "function";
                        vi.Declared = true;
                        cWords = "";
                        continue;
                    }

                    //变化括号，下标的右括号 
                    // The subscript's '(' becomes '[' and the matching ')' becomes ']', skipping
                    // nested pairs counted in depth. For "A(I(2))", this gives "A[I(2)]". The inner
                    // I(2) is then examined as the scan continues.
                    outputString = outputString.Substring(0, i) + "[" + outputString.Substring(i+1);
                    int depth = 0;
                    for (int jj = i+1; jj < outputString.Length; jj++)
                    {
                        if (outputString.Substring(jj, 1) == ")") 
                        {
                            if (depth == 0)
                            {
                                outputString = outputString.Substring(0, jj) + "]" + outputString.Substring(jj + 1);
                                break;
                            }
                            depth--;
                        }
                        if (outputString.Substring(jj, 1) == "(")
                        {
                            depth++;
                        }
                    }
                    
                    cWords = "";
                    continue;
                }
            }
            return outputString;
        }

        /// <summary>
        /// 把多行拆分成单行
        /// </summary>
        private void LINES_SPLIT()
        {
            // After Transfer and LINES_VARS, an entry may hold several lines joined by CR/LF, such
            // as declarations, the locals region or "}\r\nelse {". Each non-blank piece becomes
            // its own entry and copies Label, Type and Goto from the entry it came from.
            CodeInfo[] ci2 = new CodeInfo[2000];
            int k = 0;
            for (int i = 0; i < CodeLines; i++)
            {
                CodeInfo cii = CodeBuffer[i];
                string[] ss = cii.Buffer.Split(new char[2] { '\r', '\n' });
                foreach (string s in ss)
                {
                    if (s.Trim() == "") continue;
                    CodeInfo ci = new CodeInfo();
                    ci.Index = k;
                    ci.Label = cii.Label;
                    
                    ci.Buffer = s.Trim();
                    ci.Type = cii.Type;
                    ci.Goto = cii.Goto;
                    ci2[k] = ci;
                    k++;
                }
            }
            // The Line values in hashOflabels still refer to the positions before splitting. The
            // passes that follow use the copied Goto and Label fields instead. Entries past the
            // new count are left in the array but lie outside CodeLines.
            CodeLines = 0;
            for (int i = 0; i < k; i++)
            {
                CodeBuffer[i] = ci2[i];
                CodeLines++;
            }
        }

        /// <summary>
        /// 具体变量
        /// </summary>
        private void LINES_ARRAY()
        {
            // Every statement gets a ';' unless it already ends a block, a case label (':') or a
            // statement, or is a signature. WordsCheck then rewrites array subscripts and
            // intrinsic names. Example: "X = A(I)+SIN(Y)" with A an array becomes "X =
            // A[I]+Math.Sin(Y);".
            for (int i = 0; i < CodeLines; i++)
            {
                string line = BufferGet(i);

                if (line.Trim() == "") continue;
                if (line.Trim().StartsWith("///")) continue;
                if (line.Trim().StartsWith("//")) continue;
                if (line.Trim() == ";") continue;
                if (line == "}") continue;

                bool flag = false;
                if (line.EndsWith("{")) flag = true;
                if (line.EndsWith("}")) flag = true;
                if (line.EndsWith(":")) flag = true;
                if (line.EndsWith(";")) flag = true;
                if (line.StartsWith("public ")) flag = true;
                if (!flag) line += ";";

                line = WordsCheck(line);

                BufferSet(i, line);
            }
        }

        /// <summary>
        /// Makes final text changes after the array and GOTO passes. The continue checks decide
        /// which lines keep their text. The changes are the CONTINUE rewrite, the removal of a
        /// trailing return and the notes on READ and WRITE.
        /// </summary>
        private void LINES_PUBLISH()
        {
            for (int i = 0; i < CodeLines; i++)
            {
                string v = BufferGet(i);

                if (v == "") continue;
                if (v.EndsWith("{")) continue;
                if (v == "}" && i >= CodeLines-1) continue;
                if (v == ";" || v.Trim() == ";") continue;
                if (v.StartsWith("///")) continue;
                if (v.StartsWith("public ")) continue;
                // A CONTINUE that LINE_DO did not turn into a brace still carries the ';' that
                // LINES_ARRAY added, and becomes the C# keyword here.
                if (v == "CONTINUE;")
                {
                    v = "continue;";
                }
                // A "return;" in the last two entries sits just before the closing brace from END,
                // so it is removed.
                if (v.StartsWith("return;") && i >= CodeLines - 2)
                {
                    v = "";
                    BufferSet(i, "");
                }
                if (v != "")
                {
                    //是写输出语句吗？
                    if (v.Length > 7 && !v.StartsWith("//"))
                    {
                        if(v.Contains("WRITE("))
                            v += " // 本行可能需要修改";
                        if (v.Contains("READ("))
                            v += " // 本行可能需要修改";
                    }
                    BufferSet(i, v);
                }
            }
        }

        /// <summary>
        /// 把多余的GOTO变成continue
        /// </summary>
        private void LINES_GOTO_OPTIMIZATION()
        {
            for (int i = 0; i < CodeLines; i++)
            {
                CodeInfo ci = CodeBuffer[i];
                if (ci.Buffer.StartsWith("//")) continue;
                if (ci.Buffer.Length < 6) continue;

                int j = ci.Buffer.IndexOf("GOTO ");
                if (j >= 0)
                {
                    // This applies only when the text after "GOTO " is digits plus the ';' that
                    // LINES_ARRAY added, which is left out of the comparison.
                    if (ci.Buffer.Substring(j + 5).TrimEnd(';') == PureNumber(ci.Buffer.Substring(j + 5).TrimEnd(';')))
                    {
                        // goto 标号如果是当前循环的起始标号，这设置为continue;
                        int gotoNumber = int.Parse(ci.Buffer.Substring(j + 5).Replace(";",""));
                        // Only the closest "for(" line above is examined, whether or not its loop
                        // is still open, and entry 0 is never reached. While loops are not
                        // considered.
                        for (int k = i - 1; k > 0; k--)
                        {
                            if (CodeBuffer[k].Buffer.StartsWith("for("))
                            {
                                if (gotoNumber == CodeBuffer[k].Goto)
                                {
                                    ci.Buffer = ci.Buffer.Replace("GOTO " + gotoNumber + ";", " continue; /* GOTO "+gotoNumber +" */");
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 变量的定义
        /// </summary>
        private void LINES_VARS()
        {
            // Collects every name still not Declared that has one of the five types, and puts the
            // declarations in a region in front of the entry at FirstValidLine. It must run after
            // Transfer, which sets the Declared flags, and before LINES_SPLIT, which breaks the
            // region into separate lines.
            if (FirstValidLine == 0) return;

            string v2 = "";
            foreach (DictionaryEntry de in hashOfvars)
            {
                VarsInfo vi = (VarsInfo)de.Value;
                if (vi.Declared) continue;
                if (vi.Name == "*") continue;
                // A name of digits only is a number, not a variable.
                if (PureNumber(vi.Name) == vi.Name) continue;
                // FormatLogical writes lower-case true and false into the source before the
                // collecting pass, so they are recorded as names and must be skipped here.
                if (vi.Name == "true" || vi.Name == "false") continue;

                // Hashtable enumeration order is not defined, so the locals do not appear in
                // source order. A name whose Type is none of the five, such as an untyped name
                // with no implicit rule, is not declared.
                if (vi.Type == "int")
                    v2 = v2 + "int " + vi.Name + " = 0;\r\n";
                if (vi.Type == "double")
                    v2 = v2 + "double " + vi.Name + " = 0.0;\r\n";
                if (vi.Type == "complex")
                    v2 = v2 + "Complex " + vi.Name + " = new Complex(0.0,0.0);\r\n";
                if (vi.Type == "string")
                    v2 = v2 + "string " + vi.Name + " = String.Empty;\r\n";
                if (vi.Type == "boolean")
                    v2 = v2 + "bool " + vi.Name + " = false;\r\n";
            }
            if (v2 != "")
            {
                string v3 = "\r\n#region 定义本程序内用到的局部变量\r\n";
                v3 = v3+v2 + "#endregion 局部变量定义结束\r\n\r\n";

                BufferSet(FirstValidLine, v3 + BufferGet(FirstValidLine));
            }
        }

        private string PureLine(string inputString)
        {
            // Collapses runs of spaces and removes the space after each comma, so the prefix and
            // Split tests in the handlers see one fixed form. Example "CALL  F(A, B)" becomes
            // "CALL F(A,B)". The loop is needed because one Replace pass only halves a long run.
            string tmp = inputString.Replace("  "," ");
            while (tmp.IndexOf("  ")>=0)
            {
                tmp = tmp.Replace("  ", " ");
            }
            tmp = tmp.Replace(", ", ",");
            return tmp.Trim();
        }

        private string TabSpace(int tab)
        {
            string v = "";
            // Each nesting level adds four spaces.
            for (int i = 0; i < tab; i++)
                v += "    ";
            return v;
        }

        private string Publish_GOTO(string v)
        {
            string outputString = v;
            // A GOTO that LINES_GOTO_OPTIMIZATION made continue is already in a comment.
            if (!v.Contains("GOTO ") || v.Contains("continue;")) return outputString;

            outputString = outputString.Replace("GOTO ", "/* GOTO ");
            outputString = outputString.Replace(";", " */;");

            return outputString;
        }

        /// <summary>
        /// 输出翻译后的C#原程序
        /// </summary>
        /// <returns></returns>
        private new string ToString()
        {
            // This private new method hides object.ToString only inside the class. Execute's
            // this.ToString() calls it, while a caller holding an object reference gets
            // Object.ToString.
            StringBuilder sbOut = new StringBuilder();

            int tabs = 0;
            for (int lines = 0; lines < CodeLines; lines++)
            {
                CodeInfo cInfo = CodeBuffer[lines];
                string s = cInfo.Buffer.Trim();
                if (s == "") continue;
                if (s.Contains("[] *")) continue;

                // Removes the extra "()" that the CALL branch of Transfer adds after an argument
                // list.
                s = s.Replace(")();", ");");
                
                s = s.Replace("THEN;", " {");
                s = s.Replace("IF(", "if(");
                s = s.Replace("IF (", "if(");
                s = s.Replace("CALL ", " ");

                if (s.StartsWith("///"))
                {
                    sbOut.AppendLine(s);
                    continue;
                }
                // The upper-cased FORTRAN string literals in single quotes become C# double-quoted
                // strings, except in comment lines.
                if (!s.StartsWith("//"))
                    s = s.Replace("'", "\"");   
                // Region lines received a ';' from LINES_ARRAY, which is removed here.
                if (s.StartsWith("#"))
                    s = s.Replace(";", "");
                if (s.StartsWith("#region"))
                    sbOut.AppendLine("");

                // A line ending in "{" prints at the current depth and then indents what follows.
                // A line ending in "}" outdents first, so a brace lines up with its opener.
                if (s.EndsWith("{"))
                {
                    sbOut.AppendLine(TabSpace(tabs) + s);
                    tabs++;
                    continue;
                }
                if (s.EndsWith("}"))
                {
                    tabs--;
                    sbOut.AppendLine(TabSpace(tabs) + s);
                    continue;
                }
                sbOut.AppendLine(TabSpace(tabs) + Publish_GOTO(s));

                if (s.StartsWith("#endregion"))
                    sbOut.AppendLine("");

            }
            // Errors and hints go at the end of the output in their own region. Each entry begins
            // with "//", so the region compiles as comments.
            if (Err.ToString() != "")
            {
                sbOut.AppendLine("#region 翻译过程错误或提示");
                sbOut.AppendLine(Err.ToString());
                sbOut.AppendLine("#endregion");
            }
            return sbOut.ToString();
        }

        /// <summary>
        /// 未处理的一些程序段
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        private bool UnTreated(string inputString)
        {
            // Statements the translator does not handle are turned into comment lines in Execute,
            // so later passes leave them alone. A keyword may stand alone or be followed by a space
            // or by '(' (PAUSE, STOP 1, OPEN(10), READ *,X).
            string s = inputString.Replace("(", " (") + " ";
            // Only this test uses the unmodified text, so "WRITE(" anywhere in the line, even
            // after a logical IF, makes it untreated.
            if (inputString.Contains("WRITE(")) return true;
            if (s.StartsWith("WRITE ")) return true;
            if (s.StartsWith("READ ")) return true;
            if (inputString.StartsWith("PRINT ")) return true;
            if (inputString.StartsWith("FORMAT(")) return true;
            if (s.StartsWith("STOP ")) return true;
            if (s.StartsWith("CLOSE ")) return true;
            if (s.StartsWith("OPEN ")) return true;
            if (s.StartsWith("REWIND ")) return true;
            if (s.StartsWith("BACKSPACE ")) return true;
            if (s.StartsWith("PAUSE ")) return true;
            
            return false;
        }

        /// <summary>
        /// 页面对象，翻译引擎
        /// </summary>
        /// <param name="maxlines">要求F77输入代码的最大行数</param>
        /// <param name="inputString">F77代码</param>
        /// <returns></returns>
        public String Execute(int maxlines,string inputString)
        {
            // Everything is upper-cased, string literals included. WordsCheck relies on this when
            // it treats words without upper-case letters as generated C#.
            string tmpStr = inputString.ToUpper();
            string[] s1 = tmpStr.Split(new char[2] { '\r','\n' });
            StringBuilder s2 = new StringBuilder();
            string s3 = "";
            string Description = "";
            int lines = 0;
            foreach (string s4 in s1)
            {
                // Blank lines and lines of fewer than 3 characters after trimming are dropped. A
                // comment line with 'C' or '*' in column 1 first flushes the statement in
                // progress, so the order of lines is kept.
                if (s4.Trim() == "")
                    continue;
                if (s4.Trim().Length < 3)
                    continue;
                //翻译注释符
                if(s4.Substring(0, 1)=="C" || s4.Substring(0, 1)=="*")
                {
                    if(s3!="")
                    {
                        s2.AppendLine(s3);
                        s3 = "";
                    }
                    s2.AppendLine("// " + s4.Substring(1).Trim());
                }
                else
                {
                    //记录文件说明
                    if (Description == "")
                    {
                        // The first non-comment line supplies the text checked below for
                        // SUBROUTINE or FUNCTION. A line narrower than 6 characters (not fixed
                        // form) is padded, so it gives no text here.
                        Description = s4.PadRight(6).Substring(6).Trim();
                    }
                    //是延续行吗？
                    if (s4.PadRight(6).Substring(5, 1) != " " && s4.PadRight(6).Substring(5, 1) != "0")
                    {
                        s3 += s4.Substring(6);
                    }
                    else
                    {
                        // A new statement flushes the one held in s3 before it replaces it.
                        if (s3 != "")
                        {
                            s2.AppendLine(s3);
                            s3 = "";
                        }
                        s3 = s4;
                    }
                }
                // The count includes every line that passed the length tests, comments and
                // continuations among them.
                lines++;
            }
            if (s3 != "")
            {
                s2.AppendLine(s3);
                s3 = "";
            }
            // The count covers comment and continuation lines too, not only statements. The
            // returned message and the Err entry both report the caller's limit.
            if (lines > maxlines)
            {
                Err.AppendLine("// 错误:您输入了太多行的程序,请不要超过" + maxlines + "行!");
                return "!您输入了太多行的程序,请不要超过" + maxlines + "行!";
            }
            if (Description == "")
            {
                Err.AppendLine("// 错误:您没有输入任何有效程序!");
                return "!您没有输入任何有效程序!";
            }
            // Translation requires the first statement to be a SUBROUTINE or FUNCTION header. Any
            // other start ends the call before any line is stored.
            if (!Description.StartsWith("SUBROUTINE ") && !Description.StartsWith("FUNCTION "))
            {
                Err.AppendLine("// 错误:输入的程序必须是SUBROUTINE或FUNCTION开始!");
                return "!输入的程序必须是SUBROUTINE或FUNCTION开始!";
            }

            // Second pass: each joined line becomes a CodeInfo, and the labels are recorded here
            // so that the handlers in Transfer can find their targets.
            CodeLines = 0;
            foreach (string s4 in s2.ToString().Split(new char[2] { '\r', '\n' }))
            {
                if (s4.Trim() == "")
                    continue;
                CodeInfo ci = new CodeInfo();
                ci.Index = CodeLines;
                // Comment lines are marked CodeStyle.Comment. Only LINES_SPLIT reads Type, and it
                // copies it.
                if (s4.StartsWith("//") || s4.Trim().Length < 1)
                {
                    ci.Type = CodeStyle.Comment;
                    ci.Buffer = s4.Trim();
                }
                else
                {
                    // Columns 1 to 6 (the label and continuation field) are cut off, and the rest
                    // is normalized by PureLine.
                    ci.Buffer = PureLine(s4.Substring(6));
                    // Untreated statements become comments, which every later pass skips. Their
                    // labels are still recorded below.
                    if (UnTreated(ci.Buffer))
                    {
                        ci.Buffer = "// 本行未处理 " + ci.Buffer;
                    }
                    else
                    {
                        // These rewrites give each statement the single spelling that Transfer and
                        // the collecting pass test for.
                        ci.Buffer = ci.Buffer.Replace("GO TO ", "GOTO ");
                        ci.Buffer = ci.Buffer.Replace("END IF", "ENDIF");
                        ci.Buffer = ci.Buffer.Replace("BLOCK DATA ", "BLOCK_DATA ");
                        ci.Buffer = ci.Buffer.Replace("DOUBLE PRECISION ", "DOUBLE ");
                        ci.Buffer = FormatLogical(ci.Buffer);
                    }

                    // A non-blank label field is parsed with int.Parse: "   10 CONTINUE" gives
                    // label 10, and a label field that is not numeric throws FormatException. Line
                    // is the position this entry takes in CodeBuffer.
                    if (s4.Substring(0, 6) != "      ")
                    {
                        ci.Label = int.Parse(s4.Substring(0, 6).Trim());
                        LabelInfo li = new LabelInfo();
                        li.Index = ci.Label;
                        li.Line = CodeLines;
                        li.Loop = 0;
                        li.Statement = ci.Buffer;
                        if (hashOflabels[li.Index] == null)
                        {
                            hashOflabels.Add(li.Index, li);
                        }
                    }
                }
                CodeBuffer[CodeLines] = ci;
                CodeLines++;
            }
            // Collecting pass. Type statements record their names through VarDimension, IMPLICIT
            // records letter rules, and every other line adds each new identifier token. The
            // header line is handled here too, before any IMPLICIT or type statement, so its
            // parameters start with no implicit type and are typed later.
            for (int i = 0; i < CodeLines; i++)
            {
                string s5 = BufferGet(i);
                if (s5.StartsWith("//"))
                    continue;
                s5 = s5.Trim();
                if (s5.StartsWith("DIMENSION "))
                {
                    VarDimension(s5.Trim().Replace("DIMENSION ", ""), "");
                    continue;
                }
                else if (s5.StartsWith("REAL "))
                {
                    VarDimension(s5.Trim().Replace("REAL ", ""), "double");
                    continue;
                }
                else if (s5.StartsWith("DOUBLE "))
                {
                    VarDimension(s5.Trim().Replace("DOUBLE ", ""), "double");
                    continue;
                }
                else if (s5.StartsWith("IMPLICIT "))
                {
                    LINE_IMPLICIT(s5);
                    continue;
                }
                else if (s5.StartsWith("INTEGER "))
                {
                    VarDimension(s5.Trim().Replace("INTEGER ", ""), "int");
                    continue;
                }
                else if (s5.StartsWith("LOGICAL "))
                {
                    VarDimension(s5.Trim().Replace("LOGICAL ", ""), "boolean");
                    continue;
                }
                else if (s5.StartsWith("COMPLEX "))
                {
                    VarDimension(s5.Trim().Replace("COMPLEX ", ""), "complex");
                    continue;
                }
                else if (s5.StartsWith("CHARACTER")&&s5.Contains("*"))
                {
                    string tmp = s5.Trim().Replace("CHARACTER", "");
                    tmp = Regex.Replace(tmp, "\\*[0-9]+", "").Trim();
                    VarDimension(tmp.Trim(), "string");
                    continue;
                }
                else
                {
                    foreach (string sk in PureWords(s5).Split(' '))
                    {
                        if (sk.Trim() == "") continue;
                        if (IsKey(sk.Trim()))
                            continue;
                        if (IsFunction(sk.Trim()))
                            continue;
                        if (IsVar(sk.Trim()))
                            continue;
                        if (PureNumber(sk.Trim()) == sk.Trim())
                            continue;
                        // A token that begins with a digit, such as an exponent form like "1E5",
                        // is not a name.
                        if (PureNumber(sk.Trim().Substring(0, 1)) == sk.Trim().Substring(0, 1))
                            continue;

                        VarsInfo vi = new VarsInfo();
                        vi.Name = sk.Trim();
                        ImplicitType(vi);
                        // A name first met with '(' right after it is a function or a called
                        // subroutine, as arrays are declared before they are used: like WordsCheck,
                        // mark it so that LINES_VARS does not declare it.
                        if (Regex.IsMatch(s5, "\\b" + vi.Name + "\\("))
                        {
                            vi.Type = "function";
                            vi.Declared = true;
                        }
                        hashOfvars.Add(vi.Name, vi);
                    }
                }
            }
            // Lines are transferred in order. A loop or switch handler may already have rewritten
            // a later labeled line before this loop reaches it, and that line then passes through
            // Transfer unchanged.
            for (int i = 0; i < CodeLines; i++)
            {
                string s5 = BufferGet(i);
                if (s5.StartsWith("//"))
                    continue;
                CodeCurrent = s5;
                BufferSet(i, Transfer(s5,i));
            }


            // Runs after Transfer, once FirstValidLine and the Declared flags are final.
            LINES_VARS();

            //把冒号分隔的记录拆分行
            LINES_SPLIT();

            //具体变量
            LINES_ARRAY();

            // Needs the separate lines from LINES_SPLIT, because it looks for "for(" at the start
            // of an entry, and the ';' that LINES_ARRAY adds, which it trims before comparing the
            // target.
            LINES_GOTO_OPTIMIZATION();

            //做后续处理
            LINES_PUBLISH();

            //组织输出结果
            return this.ToString();
        }

    }
    #endregion
}
