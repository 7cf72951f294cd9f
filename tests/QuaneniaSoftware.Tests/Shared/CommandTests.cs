/*
 * Checks how a command link collection matches key gestures to links and commands. A gesture
 * arrives as one Keys value that combines the key with its modifier flags, and it matches a link
 * only when both the key and the modifiers agree.
 */
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Input;
using Xunit;

namespace QuaneniaSoftware.Tests.Shared
{

	public class CommandTests
	{

		[Fact]
		public void CommandLinkCollectionFindsTheLinkForAKeyGesture()
		{
			var copy = new Command("Copy");
			var paste = new Command("Paste");
			// Paste gets two links, so that one command can be reached by two gestures and IndexOf
			// can be checked with a duplicate.
			var links = new CommandLinkCollection
			{
				new CommandLink(copy, Keys.C, ModifierKeys.Control),
				new CommandLink(paste, Keys.V, ModifierKeys.Control),
				new CommandLink(paste, Keys.Insert, ModifierKeys.Shift),
			};

			var found = links.GetApplicableCommandLinks(Keys.Control | Keys.V);
			Assert.Single(found);
			Assert.Same(paste, found[0].Command);
			// Shift+Insert reaches the second paste link, at index 2.
			Assert.Same(paste, links.GetApplicableCommandLinks(Keys.Shift | Keys.Insert)[0].Command);
			Assert.Empty(links.GetApplicableCommandLinks(Keys.V));
			// Copy is bound to Control alone, so the extra Shift keeps Ctrl+Shift+C from matching
			// any link.
			Assert.Empty(links.GetApplicableCommandLinks(Keys.Control | Keys.Shift | Keys.C));
			// Paste has links at index 1 and 2, and the lookup by command is expected to give the
			// first, 1.
			Assert.Equal(1, links.IndexOf(paste));
		}

	}

}
