namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering
{
	public partial class FontData
	{
        /// <summary>
        /// Reads a big-endian unsigned 16-bit value at an offset of a font table, through the
        /// device context that the font is selected into. Returns false when the read fails.
        /// </summary>
        private static bool TryGetFontTableUInt16(uint table, uint offset, out ushort value, ref TEXTMETRIC textMetric)
        {
            var buffer = new byte[2];
            var successful = NativeMethods.GetFontData(textMetric.hdc, table, offset, ref buffer[0], 2) == 2;
            value = successful ? (ushort)((buffer[0] << 8) | buffer[1]) : (ushort)0;
            return successful;
        }

        /// <summary>
        /// Reads a big-endian signed 16-bit value at an offset of a font table, through the device
        /// context that the font is selected into. Returns false when the read fails.
        /// </summary>
        private static bool TryGetFontTableInt16(uint table, uint offset, out short value, ref TEXTMETRIC textMetric)
        {
            var successful = TryGetFontTableUInt16(table, offset, out var unsignedValue, ref textMetric);
            value = (short)unsignedValue;
            return successful;
        }
	}
}
