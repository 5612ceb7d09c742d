/*
 * Checks Evaluator on literal expressions with no data context: string functions and &, operator
 * precedence and associativity, number parsing under another culture, error messages, and unknown
 * functions.
 */
using System;
using System.Globalization;
using System.Threading;
using SELTANIA.RReport.Exp;
using Xunit;

namespace SELTANIA.RReport.Tests
{
    public class EvaluatorTest
    {
        /// <summary>
        /// Evaluates with null for both context arguments, so the expressions used here name no
        /// fields.
        /// </summary>
        static object eval(string s)
        {
            return new Evaluator().evaluate(s, null, null);
        }

        [Fact]
        public void StringFunctionsAndConcatenation()
        {
            // MID's start is zero-based: start 1, length 3 on "abcdef" gives "bcd".
            Assert.Equal("bcd", eval("=MID(\"abcdef\",1,3)"));
            Assert.Equal("ab", eval("=LEFT(\"abc\",2)"));
            Assert.Equal("bc", eval("=RIGHT(\"abc\",2)"));
            Assert.Equal("x y", eval("=TRIM(\"  x y \")"));
            Assert.Equal("x ", eval("=LTRIM(\"  x \")"));
            Assert.Equal("  x", eval("=RTRIM(\"  x \")"));
            Assert.Equal("a1", eval("=\"a\" & 1"));
            // A backslash-escaped quote inside a string literal leaves a quote in the result.
            Assert.Contains("\"b", (string)eval("=\"a\\\"b\""));
        }

        [Fact]
        public void ArithmeticOperatorsAndRounding()
        {
            Assert.Equal(7.0, eval("=3+4"));
            Assert.Equal(-1.0, eval("=3-4"));
            Assert.Equal(12.0, eval("=3*4"));
            Assert.Equal(2.5, eval("=5/2"));
            // % gives the remainder, 1; \ gives whole division, 5 \ 2 = 2.
            Assert.Equal(1.0, eval("=5%2"));
            Assert.Equal(2.0, eval("=5\\2"));
            Assert.Equal(8.0, eval("=2^3"));
            Assert.Equal(3.0, eval("=ROUND(2.6)"));
            Assert.Equal(2.0, eval("=TRUNC(2.6)"));
            Assert.Equal(14.0, eval("=2*(3+4)"));
            // Left-associative: (10 - 4) - 3 = 3 and (8 / 2) / 2 = 2.
            Assert.Equal(3.0, eval("=10-4-3"));
            Assert.Equal(2.0, eval("=8/2/2"));
            Assert.Equal(10.0, eval("=2*3+4"));
            // & binds looser than + and *: 1 + 2 * 3 = 7 first, then "a" & 7.
            Assert.Equal("a7", eval("=\"a\" & 1+2*3"));
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // es-ES writes decimals with a comma, yet 2.5 in an expression is still read as two
            // and a half; the culture is restored in finally.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("es-ES");
            try { Assert.Equal(5.0, eval("=2.5*2")); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void ErrorsAreReportedAndUnknownFunctionsGiveNothing()
        {
            Evaluator e = new Evaluator();
            // evaluate records the error for getErrorMessage; check returns false and sets the
            // message the same way.
            e.evaluate("=MID(\"abc\",1)", null, null);
            Assert.Equal("Function MID expects 3 parameters", e.getErrorMessage());
            Assert.False(e.check("=(1+2"));
            Assert.Equal("Missing )", e.getErrorMessage());
            Assert.False(e.check("=1 2"));
            Assert.Equal("Missing operator", e.getErrorMessage());
            Assert.False(e.check("=1+"));
            Assert.True(e.check("=LEFT([name],2) & \"x\""));
            // With no user-function provider, an unknown function gives an empty string.
            Evaluator.userFunctions = null;
            Assert.Equal("", eval("=NOSUCH(1)"));
        }
    }
}
