using System;

namespace QuaneniaSoftware.Products.Bars
{
	/// <summary>
	/// Looks up the assembly's strings by name in its <see cref="Resources"/>.
	/// </summary>
	internal static class SR
	{
		/// <summary>
		/// Returns the string with the specified name.
		/// </summary>
		/// <param name="name">The name of the string.</param>
		/// <returns>The string.</returns>
		internal static string GetString(string name)
		{
			return Resources.ResourceManager.GetString(name, Resources.Culture);
		}

		/// <summary>
		/// The strings of the Bars controls.
		/// </summary>
		internal static class Bars
		{
			/// <summary>
			/// The exception messages of the Bars controls.
			/// </summary>
			internal static class Exception
			{
				/// <summary>
				/// Gets the message that a mode is not in the modes collection.
				/// </summary>
				internal static string BarModeCollectionInvalidMode
				{
					get { return GetString("BarModeCollectionInvalidMode"); }
				}
			}
		}
	}
}

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	using QuaneniaSoftware.Products.Bars;

	/// <summary>
	/// Looks up the strings of the customize dialog by name.
	/// </summary>
	internal static class ResourcesUI
	{
		/// <summary>
		/// Returns the string with the specified name.
		/// </summary>
		/// <param name="name">The name of the string.</param>
		/// <returns>The string.</returns>
		internal static string GetString(string name)
		{
			return SR.GetString(name);
		}
	}

	/// <summary>
	/// The names of the strings of the customize dialog.
	/// </summary>
	internal static class ResourcesUISpellingConstants
	{
		internal const string BarAssignCommand = "BarAssignCommand";
		internal const string BarCannotCloseToolBar = "BarCannotCloseToolBar";
		internal const string BarCannotCloseToolBarCaption = "BarCannotCloseToolBarCaption";
		internal const string BarKeyboardShortcutInvalidChordMessage = "BarKeyboardShortcutInvalidChordMessage";
		internal const string BarKeyboardShortcutInvalidChordTitle = "BarKeyboardShortcutInvalidChordTitle";
		internal const string BarKeyboardShortcutInvalidStandaloneMessage = "BarKeyboardShortcutInvalidStandaloneMessage";
		internal const string BarNoneComboBoxEntry = "BarNoneComboBoxEntry";
		internal const string BarShortcutProtectedError = "BarShortcutProtectedError";
		internal const string MenuDelete = "MenuDelete";
		internal const string MenuNew = "MenuNew";
		internal const string MenuRename = "MenuRename";
	}

	/// <summary>
	/// Looks up the strings of the message boxes by name.
	/// </summary>
	internal static class ResourcesWin32
	{
		/// <summary>
		/// Returns the string with the specified name.
		/// </summary>
		/// <param name="name">The name of the string.</param>
		/// <returns>The string.</returns>
		internal static string GetString(string name)
		{
			return SR.GetString(name);
		}
	}

	/// <summary>
	/// The names of the strings of the message boxes.
	/// </summary>
	internal static class ResourcesWin32SpellingConstants
	{
		internal const string WinFormsDefaultCaption = "WinFormsDefaultCaption";
	}

	/// <summary>
	/// The exception messages of the assembly.
	/// </summary>
	internal static class ExceptionStrings
	{
		/// <summary>
		/// Gets the message that a bar layout file was not found.
		/// </summary>
		internal static string CannotLoadBarLayoutXmlFileNotFound
		{
			get { return SR.GetString("CannotLoadBarLayoutXmlFileNotFound"); }
		}
	}
}
