using System.Text;
using System.Text.RegularExpressions;
using System;
using System.Reflection;

namespace GARDEREL.Utility.GeneralUtility
{
    public static class StringExtensionMethods
    {
        /// Usuage:
        //  string text = "a really long text";
        //  string trunctatedText = text.Truncate(10); // and This will be = "a really l"
        public static string Truncate(this string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value)) return value;
            // Null and empty are returned unchanged. A maxLength at or above the length returns
            // the same string; a negative one makes Substring throw.
            return value.Length > maxLength ? value.Substring(0, maxLength) : value;
        }

        /// <summary>
        /// Formats an object using a format string.
        /// </summary>
        /// <param name="anObject">Object to Format</param>
        /// <param name="aFormat">string used to format</param>
        /// <returns></returns>
        public static string ToString(this object anObject, string aFormat)
        {
            return ToString(anObject, aFormat, null);
        }

        /// <summary>
        /// Formats an object using a format string and a custom format provider.
        /// </summary>
        /// <param name="anObject">Object to Format</param>
        /// <param name="aFormat">string used to format</param>
        /// <param name="formatProvider">format provider used</param>
        /// <returns></returns>
        public static string ToString(this object anObject, string aFormat, IFormatProvider formatProvider)
        {
            StringBuilder sb = new StringBuilder();
            // A null anObject throws here.
            Type type = anObject.GetType();
            // Matches each {...} with at least one character inside. For "{Name:N2}", group 2 is
            // "Name:N2".
            Regex reg = new Regex(@"({)([^}]+)(})", RegexOptions.IgnoreCase);
            MatchCollection mc = reg.Matches(aFormat);
            int startIndex = 0;
            foreach (Match m in mc)
            {
                Group g = m.Groups[2]; //it's second in the match between { and }
                // Length of the literal text before this brace. For "Hi {Name}", g.Index is 4 and
                // startIndex is 0, so 3 characters ("Hi ") are copied.
                int length = g.Index - startIndex - 1;
                sb.Append(aFormat.Substring(startIndex, length));

                string toGet = string.Empty;
                string toFormat = string.Empty;
                // Splits at the first colon only, so "Time:HH:mm" reads member "Time" with format
                // "HH:mm".
                int formatIndex = g.Value.IndexOf(":"); //formatting would be to the right of a :
                if (formatIndex == -1) //no formatting, no worries
                {
                    toGet = g.Value;
                }
                else //pickup the formatting
                {
                    toGet = g.Value.Substring(0, formatIndex);
                    toFormat = g.Value.Substring(formatIndex + 1);
                }

                //first try properties
                PropertyInfo retrievedProperty = type.GetProperty(toGet);
                Type retrievedType = null;
                object retrievedObject = null;
                // Public properties are tried before public fields of the same name.
                if (retrievedProperty != null)
                {
                    retrievedType = retrievedProperty.PropertyType;
                    retrievedObject = retrievedProperty.GetValue(anObject, null);
                }
                else //try fields
                {
                    FieldInfo retrievedField = type.GetField(toGet);
                    if (retrievedField != null)
                    {
                        retrievedType = retrievedField.FieldType;
                        retrievedObject = retrievedField.GetValue(anObject);
                    }
                }

                if (retrievedType != null) //Cool, we found something
                {
                    string result = string.Empty;
                    if (retrievedObject == null) //a null value, such as an unset string, is written empty
                    {
                        result = string.Empty;
                    }
                    else if (toFormat == string.Empty) //no format info
                    {
                        result = retrievedType.InvokeMember("ToString",
                          BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
                          null,
                          retrievedObject,
                          null) as string;
                    }
                    else //format info
                    {
                        // The member's type must have a ToString taking a format string and a
                        // provider. int, float and DateTime do.
                        result = retrievedType.InvokeMember("ToString",
                          BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
                          null,
                          retrievedObject,
                          new object[] { toFormat, formatProvider }) as string;
                    }
                    sb.Append(result);
                }
                else //didn't find a property with that name, so be gracious and put it back
                {
                    // Unknown names are written back with their braces, so "{Missing}" stays in
                    // the output.
                    sb.Append("{");
                    sb.Append(g.Value);
                    sb.Append("}");
                }
                // Moves past the closing brace.
                startIndex = g.Index + g.Length + 1;
            }
            // Appends any text after the last placeholder. With no placeholders, this is the whole
            // format.
            if (startIndex < aFormat.Length) //include the rest (end) of the string
            {
                sb.Append(aFormat.Substring(startIndex));
            }
            return sb.ToString();
        }
    }
}
