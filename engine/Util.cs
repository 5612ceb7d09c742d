using System;
using System.Globalization;

namespace SELTANIA.RReport
{
    /// <summary>
    /// Static helpers for delimited text and for numbers that must read the same in any culture.
    /// </summary>
    public class Util
    {
        /**
         * Convierte un String[,] a un String delimitado.
         */
        public static String array2DTostring(String[,] a, String separator1, String separator2)
        {
            String s = "";
            for (int i = 0; i < a.GetLength(0); i++)
            {
                if (i > 0)
                    s += separator1;
                for (int j = 0; j < a.GetLength(1); j++)
                {
                    if (j > 0)
                        s += separator2;
                    s += a[i, j];
                }
            }
            return s;
        }

        /**
	     * Convierte un String con elementos separables por el separador que llega
	     * como parametro a un array de Strings.
	     */
        public static String[] convertList(String items, String separator)
        {
		    // Overlapping matches are counted as well, so cont is an upper bound and never smaller
		    // than the number of pieces cut below.
		    int cont =1;

		    int n = items.IndexOf(separator);
		    while (n >= 0)
		    {
                n = items.IndexOf(separator, n + 1);
			    cont ++;
		    }

		    String[] codes=new String[cont];

		    int cnt = 0;

		    n = items.IndexOf(separator);
	        while (n >= 0)
	        {
		        // Empty pieces between adjacent separators are kept, so "a,,b" gives {"a","","b"}.
		        codes[cnt++] = items.Substring(0,n);
                items = items.Substring(n + separator.Length);
    	        n = items.IndexOf(separator);
	        }

            // A trailing empty piece is dropped, so "a,b," gives {"a","b"}.
            if (items.CompareTo("")!=0)
			    codes[cnt++] = items;

		    // Empty input gives null rather than an empty array.
		    if (cnt == 0)
			    return null;

            String[] codes2 = new String[cnt];

            for (int i = 0; i < cnt; i++)
                codes2[i] = codes[i];

		    return codes2;
        }

        /**
         * Retorna cadena S con las ocurrencias de a reemplazadas por b.
         */
        public String replaceStr(String S, String a, String b)
        {
            String s = S;
            // An empty pattern is returned unchanged, because IndexOf("") always matches and the
            // loop would never end.
            if (a.Length == 0)
                return s;
            int p=s.IndexOf(a);
            while (p >= 0)
            {
                s = s.Substring(0, p) + b + s.Substring(p + a.Length);
                // The search resumes after the inserted text, so a replacement that contains the
                // pattern is not replaced again. For example, "a" with "a"→"aa" gives "aa".
                p = s.IndexOf(a, p + b.Length);
            }
            return s;
        }

        /**
         * Convierte un Double a String con la cultura Invariant. Hay que tener en
         * cuenta que lo mejor es que el informe se cree en Ingles (cultura
         * invariant).
         */
        public static String ToString(Double s)
        {
            return s.ToString(NumberFormatInfo.InvariantInfo);
        }

        /**
         * Convierte un String a Double. El problema es la diferencia que existe
         * entre Ingles y Español con las comas y puntos en añadido a la diferencia
         * entre punto flotante y coma flotante.
         * 
         * Para ello, este metodo siempre convierte cualquier separdor en el
         * separador que utilice la configuracion local
         */
        public static Double ToDouble(String s)
        {
            // Both '.' and ',' are read as the decimal mark, so input with thousands separators,
            // such as "1,234.5", cannot be parsed.
            String sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            if (sep.Equals(","))
            {
                s = s.Replace('.', ',');
                return Convert.ToDouble(s);
            }
            else if (sep.Equals("."))
            {
                s = s.Replace(',', '.');
                return Convert.ToDouble(s);
            }
            else
                return Convert.ToDouble(s,NumberFormatInfo.InvariantInfo);
        }

        /**
         * Convierte un string delimitado en un String [,]
         */
        public static string[,] stringToArray2D(String s, String separator1,
            String separator2)
        {
            String[,] res = null;
            String[] linies = convertList(s, separator1);
            // Empty input gives null, not an empty array.
            if (linies == null)
                return res;

            int nl = linies.GetLength(0);
            int width = 0;
            for (int i = 0; i < nl; i++)
            {
                String[] row = convertList(linies[i], separator2);
                if (row != null)
                    width = Math.Max(width, row.GetLength(0));
            }
            // The width is the longest row. Shorter rows leave their remaining cells null.
            res = new String[nl, width];
            for (int i = 0; i < nl; i++)
            {
                String linia = linies[i];
                String[] fields = convertList(linia, separator2);
                if (fields == null)
                    fields = new String[] { "" };

                int cf = 0;
                for (int j = 0; j < fields.GetLength(0); j++)
                {
                    String field = fields[j];
                    // This is false only for the "" put in for an empty line when every line is
                    // empty and the width is 0.
                    if (cf < res.GetLength(1))
                        res[i,cf] = field;
                    cf++;
                }
            }
            return res;
        }


    }
}
