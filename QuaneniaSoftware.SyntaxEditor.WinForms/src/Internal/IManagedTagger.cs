using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.Text.Tagging;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents a tagger that can be managed.
	/// </summary>
	internal interface IManagedTagger : IKeyedObject
	{
		void Destroy();

		bool IsEnabled { get; }

		/// <summary>
		/// Starts the tagger with a throttling interval; Stop and Destroy are its counterparts.
		/// </summary>
		void Start(int throttlingInterval);

		void Stop();
	}
}
