using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text.Searching
{
	/// <summary>
	/// Provides a read-only collection of <see cref="ISearchCapture"/> objects, keyed by group number.
	/// </summary>
	public interface ISearchCaptureCollection : IKeyedObservableCollection<ISearchCapture>
	{
	}
}
