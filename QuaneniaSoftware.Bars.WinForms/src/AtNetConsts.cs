namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// The names of the layout XML attributes that the commands read and write themselves.
	/// </summary>
	internal static class AtNetConsts
	{
		internal const string DeserializationTextCheckable = "Checkable";
		internal const string DeserializationTextChecked = "Checked";
		internal const string DeserializationTextCheckGroupName = "CheckGroupName";
		internal const string DeserializationTextDropDownWidth = "DropDownWidth";
		internal const string DeserializationTextItem = "Item";
		internal const string DeserializationTextItems = "Items";
		internal const string DeserializationTextStyle = "Style";
		internal const string DeserializationTextText = "Text";
	}
}
