using System.Collections.Generic;
using QuaneniaSoftware.Text.RegularExpressions;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a node of the tree that <see cref="RegexParser"/> builds from a pattern and <see cref="PatternCompiler"/>
	/// compiles.
	/// </summary>
	internal class PatternNode
	{
		private CaseSensitivity caseSensitivity;
		private char character;
		private CharClass charClass;
		private List<PatternNode> children = new List<PatternNode>();
		private int maximum = 1;
		private int minimum = 1;
		private string repeatIteration;
		private RegexNodeType type;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="PatternNode"/> class.
		/// </summary>
		/// <param name="type">The <see cref="RegexNodeType"/> value of the node.</param>
		internal PatternNode(byte type)
		{
			this.type = (RegexNodeType)type;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PatternNode"/> class that matches a character.
		/// </summary>
		/// <param name="type">The <see cref="RegexNodeType"/> value of the node.</param>
		/// <param name="character">The character.</param>
		/// <param name="caseSensitivity">How the character is compared.</param>
		internal PatternNode(byte type, char character, CaseSensitivity caseSensitivity) : this(type)
		{
			this.character = character;
			this.caseSensitivity = caseSensitivity;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PatternNode"/> class that holds text.
		/// </summary>
		/// <param name="type">The <see cref="RegexNodeType"/> value of the node.</param>
		/// <param name="text">The text, such as a comment, a macro name or a capture group number.</param>
		internal PatternNode(byte type, string text) : this(type)
		{
			this.repeatIteration = text;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PatternNode"/> class that matches a string.
		/// </summary>
		/// <param name="type">The <see cref="RegexNodeType"/> value of the node.</param>
		/// <param name="text">The string.</param>
		/// <param name="caseSensitivity">How the string is compared.</param>
		internal PatternNode(byte type, string text, CaseSensitivity caseSensitivity) : this(type, text)
		{
			this.caseSensitivity = caseSensitivity;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PatternNode"/> class that has one child.
		/// </summary>
		/// <param name="type">The <see cref="RegexNodeType"/> value of the node.</param>
		/// <param name="child">The child node.</param>
		internal PatternNode(byte type, PatternNode child) : this(type)
		{
			children.Add(child);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PatternNode"/> class that matches a character of a class.
		/// </summary>
		/// <param name="charClass">The class.</param>
		/// <param name="negated">Whether the node matches the characters that are not in the class.</param>
		internal PatternNode(CharClass charClass, bool negated) : this((byte)RegexNodeType.CharacterClass)
		{
			if (negated)
				charClass.IsNegated = true;
			this.charClass = charClass;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets how the character or string of the node is compared.
		/// </summary>
		/// <value>A <see cref="CaseSensitivity"/> value.</value>
		internal CaseSensitivity CaseSensitivity => caseSensitivity;

		/// <summary>
		/// Gets the character of the node.
		/// </summary>
		/// <value>The character of the node.</value>
		internal char Character => character;

		/// <summary>
		/// Gets the class of a <see cref="RegexNodeType.CharacterClass"/> node.
		/// </summary>
		/// <value>The class of the node.</value>
		internal CharClass CharClass => charClass;

		/// <summary>
		/// Gets the child nodes.
		/// </summary>
		/// <value>The list of child nodes.</value>
		internal List<PatternNode> Children => children;

		/// <summary>
		/// Gets the greatest number of times that a <see cref="RegexNodeType.Repeat"/> node matches its child.
		/// </summary>
		/// <value>The maximum, <see cref="int.MaxValue"/> for no limit.</value>
		internal int Maximum => maximum;

		/// <summary>
		/// Gets the least number of times that a <see cref="RegexNodeType.Repeat"/> node matches its child.
		/// </summary>
		/// <value>The minimum.</value>
		internal int Minimum => minimum;

		/// <summary>
		/// Gets the text of the node: the string, comment or macro name, or the capture group number of a
		/// <see cref="RegexNodeType.CaptureSubstitute"/> node.
		/// </summary>
		/// <value>The text of the node.</value>
		internal string RepeatIteration => repeatIteration;

		/// <summary>
		/// Gets the type of the node.
		/// </summary>
		/// <value>A <see cref="RegexNodeType"/> value.</value>
		internal RegexNodeType Type => type;

		#endregion

		#region Methods

		/// <summary>
		/// Returns the node with each macro reference below it replaced by the pattern of the macro.
		/// </summary>
		/// <param name="macros">The macros. A reference to a macro that they do not hold is kept.</param>
		/// <returns>The node, or the macro's node when this node is a macro reference.</returns>
		internal PatternNode ExpandMacros(IDynamicLexicalMacroCollectionMarker macros)
		{
			if (macros == null)
				return this;
			if (type == RegexNodeType.MacroReference)
				return macros.GetRegexNodeForMacro(repeatIteration) ?? this;

			for (int index = 0; index < children.Count; index++)
				children[index] = children[index].ExpandMacros(macros);
			return this;
		}

		/// <summary>
		/// Returns the node with comments removed and each sequence of one node replaced by that node.
		/// </summary>
		/// <returns>The reduced node.</returns>
		internal PatternNode Reduce()
		{
			for (int index = children.Count - 1; index >= 0; index--)
			{
				if ((children[index].Type == RegexNodeType.Comment) && (children.Count > 1))
					children.RemoveAt(index);
				else
					children[index] = children[index].Reduce();
			}
			if ((type == RegexNodeType.Concatenate) && (children.Count == 1))
				return children[0];
			return this;
		}

		/// <summary>
		/// Returns a node that matches this node between the specified numbers of times.
		/// </summary>
		/// <param name="minimum">The least number of times.</param>
		/// <param name="maximum">The greatest number of times, <see cref="int.MaxValue"/> for no limit.</param>
		/// <returns>The <see cref="RegexNodeType.Repeat"/> node.</returns>
		internal PatternNode Repeat(int minimum, int maximum)
		{
			PatternNode node = new PatternNode((byte)RegexNodeType.Repeat, this);
			node.minimum = minimum;
			node.maximum = maximum;
			return node;
		}

		#endregion
	}
}
