/*
 * Reads the file named by the first argument and prints its C# translation, allowing at most 200
 * lines.
 */
using System;
using System.IO;

namespace F2SHARP
{
    /// <summary>
    /// 读入一个FORTRAN 77文件，输出翻译后的C#代码
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            string text = File.ReadAllText(args[0]);
            Console.Write(new Fortran77_C().Execute(200, text));
        }
    }
}
