/*
 * Exercises the FORTRAN 77 to C# translator through Execute with a 200-line limit, one test per
 * construct. Each test joins fixed-column source lines with newlines and runs a new Fortran77_C.
 * It then trims the output and drops blank lines, so assertions compare content regardless of
 * indentation. Most assertions check exact lines near the end of the output with Skip, because the
 * header and declarations come first; others count a line to prove it appears exactly once. The
 * last two tests check rejection of bad input and call the PureWords and PureNumber helpers
 * directly.
 */
using System;
using System.Linq;
using Xunit;

namespace F2SHARP
{
    /// <summary>
    /// One test for each construct the translator handles, through Execute as a caller uses it.
    /// </summary>
    public class Fortran77_CTests
    {
        /// <summary>
        /// Callers keep the six label columns in each line, and every call uses a fresh instance.
        /// </summary>
        static string Run(params string[] lines)
        {
            return new Fortran77_C().Execute(200, string.Join("\n", lines));
        }

        /// <summary>
        /// Trims each line and drops empty ones, so "  X = 1;\n\n}" becomes ["X = 1;", "}"] and
        /// indentation or blank lines never affect a comparison.
        /// </summary>
        static string[] Lines(string output)
        {
            return output.Split('\n').Select(l => l.Trim()).Where(l => l != "").ToArray();
        }

        /// <summary>
        /// Counts only exact whole-line matches, so a test can prove a declaration or loop header
        /// is emitted a set number of times, not just present.
        /// </summary>
        static int Count(string[] lines, string line)
        {
            return lines.Count(l => l == line);
        }

        [Fact]
        public void Subroutine()
        {
            string[] o = Lines(Run(
                "      SUBROUTINE ADD(X, N)",
                "      T = X + N",
                "      X = T",
                "      END"));
            // The doc comment header opens the output, before the signature.
            Assert.Equal(new[] { "/// <summary>", "/// 子程序ADD" }, o.Take(2));
            Assert.Contains("public void ADD(double X,int N)", o);
            // Names not in the argument list are declared and zero-initialized in a region before
            // the body, and the last brace closes the method.
            Assert.Equal(new[] { "#region 定义本程序内用到的局部变量", "double T = 0.0;", "#endregion 局部变量定义结束",
                "T = X + N;", "X = T;", "}" }, o.Skip(o.Length - 6));
        }

        [Fact]
        public void Function()
        {
            string[] o = Lines(Run(
                "      FUNCTION TWICE(X)",
                "      TWICE = 2.0 * X",
                "      END"));
            Assert.Contains("/// 函数TWICE", o);
            Assert.Contains("public double TWICE(double X)", o);
            Assert.Contains("TWICE = 2.0 * X;", o);
            // A FUNCTION ends with a notice region saying the return type was assumed to be
            // double.
            Assert.Equal(new[] { "#region 翻译过程错误或提示", "// 提示：您翻译的是函数FUNCTION，系统默认其返回值类型为double，如不是，请修改。",
                "#endregion" }, o.Skip(o.Length - 3));
        }

        [Fact]
        public void TypeStatements()
        {
            string[] o = Lines(Run(
                "      SUBROUTINE DECL(X, N, P)",
                "      DOUBLE PRECISION X(N), TOL",
                "      INTEGER K, M",
                "      REAL A(10)",
                "      DIMENSION B(3, 4)",
                "      LOGICAL OK, P",
                "      COMPLEX Z",
                "      CHARACTER NAME*8, CODE*4",
                "      CHARACTER*10 TITLE",
                "      DATA M, R /5, 2.5/",
                "      X(1) = TOL + A(K) + B(1, 2)",
                "      END"));
            // Type statements change the signature: X(N) becomes double[] and the LOGICAL P
            // becomes bool, and neither gets a local declaration.
            Assert.Contains("public void DECL(double[] X,int N,bool P)", o);
            // Arrays get one extra element per dimension, so A(10) becomes new double[11] and B(3,
            // 4) becomes new double[4,5], keeping 1-based indexes valid. DATA splits the already
            // typed M into a declaration plus an assignment, while the untyped R is declared with
            // its value.
            foreach (string d in new[] { "double TOL = 0.0;", "int K = 0;", "double[] A = new double[11];",
                "double[,] B = new double[4,5];", "bool OK = false;", "Complex Z = new Complex(0.0,0.0);",
                "String NAME = String.Empty;", "String CODE = String.Empty;", "String TITLE = String.Empty;",
                "int M = 0;", "M = 5;", "double R = 2.5;", "X[1] = TOL + A[K] + B[1,2];" })
                Assert.Equal(1, Count(o, d));
            // R must not also get a zero declaration, and no FORTRAN type keyword may survive.
            Assert.DoesNotContain(o, l => l.Contains("DOUBLE") || l.Contains("R = 0.0") || l.StartsWith("double[] X") || l.Contains("P = "));
        }

        [Fact]
        public void Implicit()
        {
            string[] o = Lines(Run(
                "      SUBROUTINE IMP(A, K)",
                "      IMPLICIT INTEGER (A-C)",
                "      LOGICAL BFLAG",
                "      COUNT = 0",
                "      BFLAG = .TRUE.",
                "      K = COUNT + A",
                "      END"));
            // IMPLICIT INTEGER (A-C) makes A an int in the signature and COUNT an int local, while
            // the explicit LOGICAL BFLAG overrides the range.
            Assert.Contains("public void IMP(int A,int K)", o);
            Assert.Contains("int COUNT = 0;", o);
            Assert.Contains("bool BFLAG = false;", o);
            // C is never used, so no declaration for it may appear.
            Assert.DoesNotContain(o, l => l.Contains(" C = ") || l.Contains("INTEGER"));

            o = Lines(Run(
                "      SUBROUTINE NON(H, P)",
                "      IMPLICIT DOUBLE PRECISION (A-H, O-Z)",
                "      IMPLICIT NONE",
                "      END"));
            // IMPLICIT NONE after a range still leaves H and P typed as double, and the NONE line
            // produces no output.
            Assert.Contains("public void NON(double H,double P)", o);
            Assert.DoesNotContain(o, l => l.Contains("NONE"));
        }

        [Fact]
        public void DoLoop()
        {
            string[] o = Lines(Run(
                "      SUBROUTINE LOOPS(X, N, S)",
                "      DIMENSION X(N)",
                "      INTEGER J",
                "      DO 10 I = 1, N, 2",
                "         IF (X(I) .LT. 0.0) GOTO 10",
                "         S = S + X(I)",
                "   10 CONTINUE",
                "      DO 20 J=1,N",
                "   20 X(J) = 0.0",
                "      DO 30 J = 1, N",
                "   30 X(J) = 1.0",
                "      DO 40 K = N, 1, -1",
                "   40 X(K) = 2.0",
                "      DO J = 1, N",
                "         X(J) = 3.0",
                "      END DO",
                "      END"));
            // A step of 2 is added with +=, and a GOTO to the loop's own CONTINUE label becomes
            // continue, with the label kept in a comment.
            Assert.Contains("for(I=1; I<=N; I+=2) {", o);
            Assert.Contains("if(X[I]  <  0.0)  continue; /* GOTO 10 */", o);
            // Labeled DO with or without spaces and an unlabeled DO ending in END DO all produce
            // the same header.
            Assert.Equal(3, Count(o, "for(J=1; J<=N; J++) {"));
            // A negative step flips the test to >=, and the step is still added, so K+=-1 counts
            // down.
            Assert.Contains("for(K=N; K>=1; K+=-1) {", o);
            Assert.Equal(new[] { "X[J] = 3.0;", "}", "}" }, o.Skip(o.Length - 3));
            Assert.Equal(1, Count(o, "int J = 0;"));
            Assert.Equal(1, Count(o, "int I = 0;"));
        }

        [Fact]
        public void DoWhileUntilAndOtherGotos()
        {
            string[] o = Lines(Run(
                "      SUBROUTINE W(M)",
                "      DO 10 WHILE (M .LT. 10)",
                "         IF (M .EQ. 5) GOTO 30",
                "   10 M = M + 1",
                "      DO 20 UNTIL (M .GE. 20)",
                "   20 CONTINUE",
                "   30 M = 0",
                "      DO WHILE (M .LT. 5)",
                "         M = M + 2",
                "      END DO",
                "      END"));
            // DO WHILE maps to while and DO UNTIL to a negated while. A GOTO to a label outside
            // the loop has no C# form, so it stays as a comment followed by an empty statement.
            Assert.Equal(new[] { "while(M  <  10) {", "if(M  ==  5) /* GOTO 30 */;", "M = M + 1;", "}",
                "while(!(M  >=  20)) {", "}", "M = 0;", "while(M  <  5) {", "M = M + 2;", "}", "}" }, o.Skip(o.Length - 11));
        }

        [Fact]
        public void If()
        {
            string[] o = Lines(Run(
                "      SUBROUTINE CHK(A, B, OK)",
                "      LOGICAL OK",
                "      IF (.NOT. OK .AND. A .LE. B .OR. OK .NEQV. .FALSE.) RETURN",
                "      IF (A .GT. B) THEN",
                "         A = B",
                "      ELSE IF (A .NE. B .EQV. .TRUE.) THEN",
                "         A = 1.0",
                "      ELSE",
                "         A = 2.0",
                "      END IF",
                "      B = A",
                "      END"));
            // Operators map one for one with padding spaces: .NOT. to !, .NEQV. to !=, .EQV. to
            // ==. Take(11) leaves out the method's closing brace.
            Assert.Equal(new[] { "if( !  OK  &&  A  <=  B  ||  OK  !=   false )  return;", "if(A  >  B)  {", "A = B;", "}",
                "else if(A  !=  B  ==   true )  {", "A = 1.0;", "}", "else {", "A = 2.0;", "}", "B = A;" },
                o.Skip(o.Length - 12).Take(11));
            // END IF closes the block with a brace and leaves no other trace.
            Assert.DoesNotContain(o, l => l.Contains("ENDIF"));
        }

        [Fact]
        public void ComputedGoto()
        {
            string[] o = Lines(Run(
                "      SUBROUTINE PICK(I, R)",
                "      GOTO (10, 20, 30) I",
                "   10 R = 1.0",
                "      GOTO 40",
                "   20 R = 2.0",
                "      GOTO 40",
                "   30 R = 3.0",
                "   40 R = R * 2.0",
                "      RETURN",
                "      END"));
            // The computed GOTO becomes a switch on I, with cases numbered by position in the
            // label list. A GOTO to the shared exit label 40 becomes break, and the code at 40
            // follows the closing brace of the switch. The RETURN just before END adds no line.
            Assert.Equal(new[] { "switch(I) {", "case 1:", "R = 1.0;", "break;", "case 2:", "R = 2.0;", "break;",
                "case 3:", "R = 3.0;", "}", "R = R * 2.0;", "}" }, o.Skip(o.Length - 12));

            // A CONTINUE at the exit label becomes the closing brace alone.
            o = Lines(Run(
                "      SUBROUTINE PICK(I, R)",
                "      GO TO (10, 20) I",
                "   10 R = 1.0",
                "      GO TO 40",
                "   20 R = 2.0",
                "   40 CONTINUE",
                "      END"));
            // Here the second branch is the last case, so no break follows R = 2.0.
            Assert.Equal(new[] { "break;", "case 2:", "R = 2.0;", "}", "}" }, o.Skip(o.Length - 5));
        }

        [Fact]
        public void CallsAndExpressions()
        {
            string[] o = Lines(Run(
                "      SUBROUTINE TAB(A, B, N)",
                "      DIMENSION C(2, 2)",
                "      A = DSQRT(B) + MAX1(A, B) + ALOG(C(1, N)) + F(B)",
                "      N = MOD(N, 3)",
                "      CALL REPORT(A, N)",
                "      END"));
            // Intrinsics map to Math methods, the unknown name F stays as a call, and the element
            // C(1, N) takes C# indexer form.
            Assert.Contains("A = Math.Sqrt(B) + Math.Max(A,B) + Math.Log(C[1,N]) + F(B);", o);
            // MOD maps to an XMath helper, not to the % operator.
            Assert.Contains("N = XMath.Mod(N,3);", o);
            Assert.Contains("REPORT(A,N);", o);
            // Names used as functions or in a CALL must not be declared as variables.
            Assert.DoesNotContain(o, l => l.Contains(" REPORT =") || l.Contains(" F ="));
        }

        [Fact]
        public void CommentsContinuationsAndUntreatedLines()
        {
            string[] o = Lines(Run(
                "C     FIRST COMMENT",
                "      SUBROUTINE OUT(X)",
                "*     SECOND COMMENT",
                "      X = X +",
                "     1    2.0",
                "      WRITE(6, 100) X",
                "  100 FORMAT(F10.2)",
                "      READ *, X",
                "      PRINT *, X",
                "      OPEN(10, FILE='A')",
                "      PAUSE",
                "      STOP 1",
                "      END"));
            // A comment before SUBROUTINE leads the output, and both the C and * markers become
            // //.
            Assert.Equal("// FIRST COMMENT", o[0]);
            // A continuation line, marked in column six, is joined into the previous statement.
            // I/O, FORMAT, PAUSE and STOP are kept as comments marked as not handled, with spaces
            // after commas removed.
            Assert.Equal(new[] { "// SECOND COMMENT", "X = X + 2.0;", "// 本行未处理 WRITE(6,100) X", "// 本行未处理 FORMAT(F10.2)",
                "// 本行未处理 READ *,X", "// 本行未处理 PRINT *,X", "// 本行未处理 OPEN(10,FILE='A')", "// 本行未处理 PAUSE",
                "// 本行未处理 STOP 1", "}" }, o.Skip(o.Length - 10));
        }

        [Fact]
        public void InputChecks()
        {
            Fortran77_C f = new Fortran77_C();
            // The first argument caps the line count. Three lines against a limit of 2 return only
            // the error text prefixed with !, and Err records the same text as a comment.
            Assert.Equal("!您输入了太多行的程序,请不要超过2行!", f.Execute(2, "      SUBROUTINE S\n      X = 1\n      END"));
            Assert.Contains("// 错误:您输入了太多行的程序,请不要超过2行!", f.Err.ToString());

            f = new Fortran77_C();
            // Comment and blank lines do not count as program, so this input has nothing to
            // translate.
            Assert.Equal("!您没有输入任何有效程序!", f.Execute(200, "C ONLY A COMMENT\n\n"));
            Assert.Contains("// 错误:您没有输入任何有效程序!", f.Err.ToString());

            f = new Fortran77_C();
            // Only SUBROUTINE or FUNCTION units are accepted, so a PROGRAM is rejected.
            Assert.Equal("!输入的程序必须是SUBROUTINE或FUNCTION开始!", f.Execute(200, "      PROGRAM MAIN\n      END"));
            Assert.Contains("// 错误:输入的程序必须是SUBROUTINE或FUNCTION开始!", f.Err.ToString());

            // Free-form lines, some narrower than the six label columns.
            Assert.Equal("!输入的程序必须是SUBROUTINE或FUNCTION开始!", new Fortran77_C().Execute(200, "SUBROUTINE S(X)\nX = 1\nEND"));
        }

        [Fact]
        public void PureWordsAndPureNumber()
        {
            Fortran77_C f = new Fortran77_C();
            // Every character that is not a letter, digit or @ becomes a space, keeping the
            // length: "A(1)+b@2;" becomes "A 1  b@2 ".
            Assert.Equal("A 1  b@2 ", f.PureWords("A(1)+b@2;"));
            // Only digits and @ survive, and all other characters become spaces: "X12@;A 3"
            // becomes " 12@   3".
            Assert.Equal(" 12@   3", f.PureNumber("X12@;A 3"));
        }
    }
}
