/*
 * Builds XML parameter documents as strings. Info wraps sections in a ParametersInfo root. Section
 * writes a Parameters block from colon-separated specs, then a Rows block with one Value element
 * per value. Row only packages values so rows can be passed as a params list.
 */
using System.Text;

namespace GARTAREX.Library.Tests
{
    /// <summary>
    /// Builds parameter documents in the form that DatabaseProcess reads: no whitespace between elements.
    /// </summary>
    internal static class Documents
    {
        /// <summary>Each parameter is "@Name:SqlDbType:Size[:Direction[:Precision:Scale]]".</summary>
        public static string Section(string section, string[] parameters, params string[][] rows)
        {
            StringBuilder builder = new StringBuilder("<" + section + "><Parameters>");
            foreach (string parameter in parameters)
            {
                // part[0] is the name, part[1] the SqlDbType and part[2] the size. A spec with
                // fewer than three parts throws here.
                string[] part = parameter.Split(':');
                // Child elements are written in a fixed order. Direction defaults to Input, and
                // Precision and Scale default to "0".
                builder.Append("<Parameter><ParameterName>" + part[0] + "</ParameterName><Direction>" + (part.Length > 3 ? part[3] : "Input")
                    + "</Direction><Precision>" + (part.Length > 4 ? part[4] : "0") + "</Precision><Scale>" + (part.Length > 5 ? part[5] : "0")
                    + "</Scale><Size>" + part[2] + "</Size><SqlDbType>" + part[1] + "</SqlDbType></Parameter>");
            }
            builder.Append("</Parameters><Rows>");
            foreach (string[] row in rows)
            {
                builder.Append("<Row>");
                foreach (string value in row)
                    builder.Append("<Value>" + value + "</Value>");
                builder.Append("</Row>");
            }
            return builder.Append("</Rows></" + section + ">").ToString();
        }

        public static string Info(params string[] sections)
        {
            // Sections keep the order given. With no sections the result is an empty root element.
            return "<ParametersInfo>" + string.Concat(sections) + "</ParametersInfo>";
        }

        public static string[] Row(params string[] values)
        {
            return values;
        }
    }
}
