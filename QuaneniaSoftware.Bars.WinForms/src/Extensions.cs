using QuaneniaSoftware.UI.WinForms.Services;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	internal static class Extensions {

		/// <summary>
		/// Scales a logical value by a DPI scale factor.
		/// </summary>
		/// <param name="value">The logical value.</param>
		/// <param name="factor">The DPI scale factor.</param>
		/// <returns>The scaled value.</returns>
		internal static int ScaleInt32(this int value, System.Drawing.SizeF factor) {
			return QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.ScaleInt32(value, factor);
		}

		/// <summary>
		/// Scales a logical padding by a DPI scale factor.
		/// </summary>
		/// <param name="value">The logical padding.</param>
		/// <param name="factor">The DPI scale factor.</param>
		/// <returns>The scaled padding.</returns>
		internal static QuaneniaSoftware.UI.WinForms.Drawing.Padding ScalePadding(this QuaneniaSoftware.UI.WinForms.Drawing.Padding value, System.Drawing.SizeF factor) {
			return QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.ScalePadding(value, factor);
		}

		/// <summary>
		/// Returns a copy of a font scaled by a DPI scale factor.
		/// </summary>
		/// <param name="value">The font.</param>
		/// <param name="factor">The DPI scale factor.</param>
		/// <returns>The scaled font.</returns>
		internal static System.Drawing.Font AutoScaleFont(this System.Drawing.Font value, System.Drawing.SizeF factor) {
			return QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.AutoScaleFont(value, factor);
		}

		internal static class CommonFilePatterns
		{
			/// <summary>
			/// The pattern used for XML <see cref="BarManager"/> layout files.
			/// </summary>
			public const string XmlBarLayoutFiles = "*.xml";
		}

		internal static class CommonTitles
		{
			/// <summary>
			/// The default title used for XML <see cref="BarManager"/> layout file filters.
			/// </summary>
			public const string XmlBarLayoutFiles = "XML Bar Layout Files";
		}

		/// <summary>
		/// Adds a file filter for XML <see cref="BarManager"/> layout files to the prompt builder.
		/// </summary>
		/// <typeparam name="TOptions">The type of the select file options.</typeparam>
		/// <typeparam name="TResult">The type of the select file result.</typeparam>
		/// <param name="builder">The prompt builder to add the filter to.</param>
		/// <param name="title">The title of the filter, or <c>null</c> to use the default title.</param>
		/// <param name="select">Whether the filter is selected.</param>
		/// <returns>The prompt builder.</returns>
		internal static IDesignerSafeSelectFilePromptBuilder<TOptions, TResult> WithFilterForBarLayoutFiles<TOptions, TResult>(this IDesignerSafeSelectFilePromptBuilder<TOptions, TResult> builder, string title = default(string), bool select = default(bool))
			where TOptions: ISelectFileOptions
			where TResult: ISelectFileResult<TOptions> {
			// A null title uses the default title; an empty string is passed through as it is.
			return builder.WithFilter(title ?? CommonTitles.XmlBarLayoutFiles, CommonFilePatterns.XmlBarLayoutFiles, select);
		}

		/// <summary>
		/// Adds a file filter for XML <see cref="BarManager"/> layout files to the prompt builder.
		/// </summary>
		/// <typeparam name="TOptions">The type of the select file options.</typeparam>
		/// <typeparam name="TResult">The type of the select file result.</typeparam>
		/// <param name="builder">The prompt builder to add the filter to.</param>
		/// <param name="title">The title of the filter, or <c>null</c> to use the default title.</param>
		/// <param name="select">Whether the filter is selected.</param>
		/// <returns>The prompt builder.</returns>
		internal static ISelectFilePromptBuilder<TOptions, TResult> WithFilterForBarLayoutFiles<TOptions, TResult>(this ISelectFilePromptBuilder<TOptions, TResult> builder, string title = default(string), bool select = default(bool))
			where TOptions: ISelectFileOptions
			where TResult: ISelectFileResult<TOptions> {
			((IDesignerSafeSelectFilePromptBuilder<TOptions, TResult>)builder).WithFilterForBarLayoutFiles(title, select);
			// Returns the original builder so the calls can be chained.
			return builder;
		}
	}
}
