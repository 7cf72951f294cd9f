namespace QuaneniaSoftware.UI.WinForms.Drawing.Xaml;

using System;
using System.Collections.Generic;

/// <summary>
/// Provides a parser for a XAML geometry path.
/// </summary>
internal class XamlGeometryParser
{
    /// <summary>
    /// Returns a command for the specified command start data.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <param name="commandText">The command text.</param>
    /// <returns>An <see cref="IXamlGeometryCommand"/>.</returns>
    private static IXamlGeometryCommand GetCommand(char command, string commandText) => command switch
    {
        'M' => new XamlStartPath(commandText, false),
        'm' => new XamlStartPath(commandText, true),
        'Z' or 'z' => new XamlClosePath(),
        'F' or 'f' => new XamlFillRule(commandText),
        'L' => new XamlLineSegment(commandText, false),
        'l' => new XamlLineSegment(commandText, true),
        'H' => new XamlHorizontalLineSegment(commandText, false),
        'h' => new XamlHorizontalLineSegment(commandText, true),
        'V' => new XamlVerticalLineSegment(commandText, false),
        'v' => new XamlVerticalLineSegment(commandText, true),
        'C' => new XamlBezierSegment(commandText, false),
        'c' => new XamlBezierSegment(commandText, true),
        'A' => new XamlArcSegment(commandText, false),
        'a' => new XamlArcSegment(commandText, true),
        'Q' => new XamlQuadraticBezierSegment(commandText, false),
        'q' => new XamlQuadraticBezierSegment(commandText, true),
        'S' or 's' => throw new NotSupportedException("Smooth curve segments are not yet supported."),
        _ => throw new ArgumentOutOfRangeException($"Unknown command character '{command}'."),
    };

    /// <summary>
    /// Any letter except e or E starts a command. The e is kept inside a number as its exponent, so
    /// "1e-3" is not split into a command. Letters from other scripts also count as commands.
    /// </summary>
    /// <summary>
    /// Returns the commands for one command character. Coordinates beyond the command's own
    /// arguments repeat the command, as in "L 0,0 4,0 4,4"; after a move they draw lines.
    /// </summary>
    private static IEnumerable<IXamlGeometryCommand> GetCommands(char command, string? commandText)
    {
        int count = char.ToUpperInvariant(command) switch { 'M' or 'L' => 2, 'H' or 'V' => 1, 'C' => 6, 'Q' => 4, 'A' => 7, _ => 0 };
        var arguments = (commandText ?? string.Empty).Replace(',', ' ').Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if ((count == 0) || (arguments.Length <= count))
        {
            yield return GetCommand(command, commandText!);
            yield break;
        }

        for (int i = 0; i + count <= arguments.Length; i += count)
        {
            var repeated = ((i > 0) && (char.ToUpperInvariant(command) == 'M')) ? (char)(command + ('L' - 'M')) : command;
            yield return GetCommand(repeated, string.Join(" ", arguments, i, count));
        }
    }

    private static bool IsCommandCharacter(char c)
    {
        if (!(char.IsLetter(c) && c != 'e' && c != 'E'))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Parses the xaml geometry.
    /// </summary>
    /// <param name="xamlGeometry">The xaml geometry source.</param>
    /// <returns>An enumerable of parsed results.</returns>
    internal static IEnumerable<IXamlGeometryCommand> Parse(string xamlGeometry)
    {
        // Split the xaml geometry text in to stream of commands
        Nullable<char> commandCharacter = null;
        // The command text is tracked as a start index and a length, not built up character by
        // character.
        int commandTextIndex = 0;
        int commandTextLength = 0;
        bool hasCommand = false;
        for (var i = 0; i < xamlGeometry.Length; i++)
        {
            var c = xamlGeometry[i];
            if (IsCommandCharacter(c))
            {
                if (commandCharacter != null)
                {
                    // A command with no arguments gets null rather than an empty string.
                    var commandText = (commandTextLength > 0) ? xamlGeometry.Substring(commandTextIndex, commandTextLength) : null;
                    foreach (var command in GetCommands(commandCharacter.Value, commandText))
                        yield return command;
                }

                commandCharacter = c;
                // Checked after the previous command has already been returned, so the caller may
                // receive earlier commands before this throws.
                if ((commandCharacter.Value == 'F' || commandCharacter.Value == 'f') && hasCommand)
                {
                    throw new InvalidOperationException("The fill rule must be the first command.");
                }

                hasCommand = true;
                commandTextIndex = i + 1;
                commandTextLength = 0;
            }
            else if (commandCharacter != null)
            {
                // The text runs from just after the command letter to the latest character, so
                // trailing spaces are included.
                commandTextLength = i - commandTextIndex + 1;
            }
        }

        // The last command has no later letter to end it, so it is returned here. Markup with no
        // command letter returns nothing, and any text before the first letter is ignored.
        if (commandCharacter != null)
        {
            string? commandText = null;
            if (commandTextLength > 0)
            {
                commandText = xamlGeometry.Substring(commandTextIndex, commandTextLength);
            }
            foreach (var command in GetCommands(commandCharacter.Value, commandText))
                yield return command;
        }
    }
}
