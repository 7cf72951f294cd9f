/*
 * Builds log text from loose values: lists of named values, method-call descriptions, and format
 * strings where nulls appear as the NullText marker. The public entry points turn flat name/value
 * arrays into pairs through CoerceAsKeyValuePairs and pass them to CreateListOfKeyValuePairs. That
 * method picks a single-line or an indented multi-line layout and renders each pair.
 * CoerceAsString turns keys and non-string values into text, while FormatValueAsString quotes and
 * escapes string values. AppendNamedValues and InternalMethodCall then wrap the list with a
 * message or a method name, following the layout that was chosen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneniaSoftware.Products.Logging;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Windows.Forms.Design;
using Microsoft.Win32;
using System.Windows.Forms.VisualStyles;
using System.Runtime.CompilerServices;
using System.Data;
using System.Linq.Expressions;
using System.Security.Cryptography;

namespace QuaneniaSoftware.Products.Logging
{
    /// <summary>
    /// Abstract and holding only static members, so it is used through its type name.
    /// </summary>
    public abstract class LogMessage
    {
        /// <summary>
        /// Marker written in place of null; FormatValueAsString also treats a string equal to it as
        /// null, so the marker is never quoted.
        /// </summary>
        internal const string NullText = "<null>";

        internal static string FormatValueAsString(string value)
        {
            if (value == null || value == NullText)
                return NullText;
            // Backslashes are doubled first so that the backslashes added for CR, LF and quotes
            // are not doubled again; for example a"b becomes "a\"b", surrounded by quotes.
            return "\"" + value.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\"", "\\\"") + "\"";
        }
        internal static string CreateListOfKeyValuePairs<TKey, TValue>(ValueListStyle style, IEnumerable<KeyValuePair<TKey, TValue>> keyValuePairs, out ValueListStyle effectiveStyle)
        {
            // A null list yields null and leaves effectiveStyle as Automatic, which
            // InternalMethodCall treats as single-line and AppendNamedValues as multi-line.
            if (keyValuePairs == null)
            {
                effectiveStyle = ValueListStyle.Automatic;
                return null;
            }

            IEnumerable<KeyValuePair<object, object>> data;
            if (style == ValueListStyle.Automatic)
            {
                int totalLength = 0;
                // Buffering enumerates the input once; keys are stored already coerced, while
                // values keep their type so FormatValue can still quote strings.
                List<KeyValuePair<object, object>> bufferedData = new List<KeyValuePair<object, object>>();
                foreach (KeyValuePair<TKey, TValue> keyValuePair in keyValuePairs)
                {
                    string key = CoerceAsString(keyValuePair.Key);
                    string value = CoerceAsString(keyValuePair.Value);
                    totalLength += (key?.Length ?? 0) + (value?.Length ?? 0);
                    bufferedData.Add(new KeyValuePair<object, object>(key, keyValuePair.Value));
                }

                // Multi-line needs at least two pairs whose coerced text exceeds 100 characters in
                // total: pairs of 60 and 50 characters give 110, so MultiLine, while a single pair
                // of any length stays single-line. An empty list renders as an empty string.
                if ((bufferedData.Count > 1) && (totalLength > 100))
                    effectiveStyle = ValueListStyle.MultiLine;
                else
                    effectiveStyle = ValueListStyle.SingleLine;
                data = bufferedData;
            }
            else
            {
                effectiveStyle = style;
                // An explicit style projects the input lazily, so it is enumerated only in the
                // append loop, and an odd-length error from CoerceAsKeyValuePairs surfaces there.
                data = keyValuePairs.Select(kvp => new KeyValuePair<object, object>(kvp.Key, kvp.Value));
            }

            StringBuilder sb = new StringBuilder();
            // String and StringBuilder values are quoted and escaped; anything else, including
            // null, goes unquoted through CoerceAsString, so 5 prints as 5 but "5" prints with its
            // quotes.
            string FormatValue(object value)
            {
                if (value is string valueAsString)
                    return LogMessage.FormatValueAsString(valueAsString);
                if (value is StringBuilder valueAsStringBuilder)
                    return LogMessage.FormatValueAsString(valueAsStringBuilder.ToString());
                return LogMessage.CoerceAsString(value);
            }
            // Produces text like a: 1 b: "x"; the builder-length check places the delimiter before
            // every entry but the first.
            void AppendAsSingleLine(string delimiter, string keyValueSeparator)
            {
                foreach (KeyValuePair<object, object> item in data)
                {
                    if (sb.Length > 0)
                        sb.Append(delimiter);
                    sb.Append(CoerceAsString(item.Key)).Append(keyValueSeparator).Append(FormatValue(item.Value));
                }
            }
            // Each entry gets its own line, such as '   a = 1'; newlines go only between entries,
            // so none follows the last.
            void AppendAsMultiLine(string lineIndent, string keyValueSeparator)
            {
                foreach (KeyValuePair<object, object> item in data)
                {
                    if (sb.Length > 0)
                        sb.AppendLine();
                    sb.Append(lineIndent).Append(CoerceAsString(item.Key)).Append(keyValueSeparator).Append(FormatValue(item.Value));
                }
            }
            switch (effectiveStyle)
            {
                case ValueListStyle.Automatic:
                    throw new InvalidOperationException("Automatic style should never remain after the if statement above.");

                case ValueListStyle.SingleLine:
                    AppendAsSingleLine(" ", ": ");
                    break;

                case ValueListStyle.MultiLine:
                    AppendAsMultiLine("   ", " = ");
                    break;

                default:
                    throw new NotImplementedException($@"Unexpected style ""{style}"".");
            }

            return sb.ToString();
        }
        /// <summary>
        /// Single-line output reads Name(a: 1) on X, and multi-line output reads Name: on X
        /// followed by the indented argument lines. The " on " part is dropped when callerInstance
        /// is null, and a null argument list gives Name().
        /// </summary>
        private static string InternalMethodCall(object callerInstance, string callerMemberName, IEnumerable<KeyValuePair<string, object>> argumentData)
        {
            string keyValueListString = CreateListOfKeyValuePairs<string, object>(ValueListStyle.Automatic, argumentData, out ValueListStyle effectiveStyle);
            string callerInstanceString = (callerInstance == null) ? string.Empty : " on " + CoerceAsString(callerInstance);
            if (effectiveStyle != ValueListStyle.MultiLine)
                return $@"{callerMemberName}({keyValueListString}){callerInstanceString}";
            else
                return $@"{callerMemberName}:{callerInstanceString}{Environment.NewLine}{keyValueListString}";
        }
        public static string AppendNamedValues(string message, params object[] args)
            => AppendNamedValues<object, object>(message, ValueListStyle.Automatic, CoerceAsKeyValuePairs(args));
        public static string AppendNamedValues<TKey, TValue>(string message, IEnumerable<KeyValuePair<TKey, TValue>> keyValuePairs)
            => AppendNamedValues<TKey, TValue>(message, ValueListStyle.Automatic, keyValuePairs);
        public static string AppendNamedValues<TKey, TValue>(string message, ValueListStyle style, IEnumerable<KeyValuePair<TKey, TValue>> keyValuePairs)
        {
            string listString = CreateListOfKeyValuePairs<TKey, TValue>(style, keyValuePairs, out ValueListStyle effectiveStyle);
            // A blank message returns the list alone, which is null when keyValuePairs is null.
            if (string.IsNullOrWhiteSpace(message))
                return listString;

            // Single-line lists go in parentheses after the message; multi-line lists, and the
            // Automatic style left by a null list, go on the next line.
            if (effectiveStyle == ValueListStyle.SingleLine)
                return $@"{message} ({listString})";
            else
                return $@"{message}{Environment.NewLine}{listString}";
        }
        /// <summary>
        /// As an iterator, the null and even-length checks run only when the result is enumerated,
        /// not at the call; ("x", 1, "y", 2) yields (x, 1) and (y, 2).
        /// </summary>
        public static IEnumerable<KeyValuePair<object, object>> CoerceAsKeyValuePairs(params object[] args)
        {
            if (args == null)
                yield break;
            if (args.Length % 2 != 0)
                throw new ArgumentException("The length must be evenly divisible by two.", nameof(args));
            // The bound of Length - 1 stops each step before a half pair; even lengths still visit
            // every pair.
            for (int index = 0; index < args.Length - 1; index += 2)
                yield return new KeyValuePair<object, object>(args[index], args[index + 1]);
        }
        public static string CoerceAsString(object value)
        {
            // Any namespace under "QuaneniaSoftware." counts as the product's own, so those type
            // names are shortened.
            static bool IsQuaneniaType(Type type)
            {
                return type.Namespace?.StartsWith("QuaneniaSoftware.") == true;
            }
            // Strings come back unchanged and unquoted; quoting is left to FormatValueAsString.
            if (value == null)
                return NullText;
            if (value is string valueAsString)
                return valueAsString;
            if (value is Type typeOfValue)
            {
                if (IsQuaneniaType(typeOfValue))
                    return typeOfValue.Name;
                else
                    return typeOfValue.FullName;
            }

            Type type = value.GetType();
            string result = value.ToString();
            // Applies to the ToString output of every non-string value, wherever the bracketed
            // marker or empty brackets occur.
            result = result.Replace("[" + NullText + "]", "<Null>").Replace("[]", "[0]");
            // For product types, full type names inside the text are cut to the short name, so a
            // default ToString that returns the full name shows only the type's own name.
            if (IsQuaneniaType(type))
            {
                if (result != null && result.Contains(type.FullName))
                    result = result.Replace(type.FullName, type.Name);
            }
            return result;
        }
        /// <summary>
        /// Nulls are replaced inside args itself, so an array passed by the caller is changed. A
        /// null args array, which is what a lone null literal argument binds to, returns the
        /// message unformatted.
        /// </summary>
        public static string FormatStringWithNullTextReplacement(string message, params object[] args)
        {
            if (message == null)
                return NullText;
            if (args == null)
                return message;

            for (int index = 0; index < args.Length; index++)
                if (args[index] == null)
                    args[index] = NullText;
            return string.Format(message, args);
        }
        /// <summary>
        /// Keys from the flat array are coerced to strings so both overloads can share
        /// InternalMethodCall.
        /// </summary>
        public static string MethodCall(object callerInstance, string callerMemberName, params object[] argumentData)
            => InternalMethodCall(callerInstance, callerMemberName, CoerceAsKeyValuePairs(argumentData).Select(kvp => new KeyValuePair<string, object>(LogMessage.CoerceAsString(kvp.Key), kvp.Value)));
        public static string MethodCall(object callerInstance, string callerMemberName, IEnumerable<KeyValuePair<string, object>> argumentData)
            => InternalMethodCall(callerInstance, callerMemberName, argumentData);
        /// <summary>
        /// Passing a null message makes AppendNamedValues return only the list.
        /// </summary>
        public static string NamedValues(params object[] args)
            => AppendNamedValues<object, object>(null, ValueListStyle.Automatic, CoerceAsKeyValuePairs(args));
        public static string NamedValues<TKey, TValue>(IEnumerable<KeyValuePair<TKey, TValue>> keyValuePairs)
            => AppendNamedValues<TKey, TValue>(null, ValueListStyle.Automatic, keyValuePairs);
        public static string NamedValues<TKey, TValue>(ValueListStyle style, IEnumerable<KeyValuePair<TKey, TValue>> keyValuePairs)
            => AppendNamedValues<TKey, TValue>(null, style, keyValuePairs);
    }
}
