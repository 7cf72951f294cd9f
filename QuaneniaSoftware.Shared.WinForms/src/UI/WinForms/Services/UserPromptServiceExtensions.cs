using System;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.UI.WinForms.Services;

/// <summary>
/// Provides extension methods that apply to the user prompt service.
/// </summary>
public static class UserPromptServiceExtensions {
    /// <summary>
    /// These are the display titles for the built-in filter entries. Most are also the fallbacks
    /// when a caller passes a null title.
    /// </summary>
    internal static class CommonTitles {
        public const string AllFiles = "All Files";
        public const string AllImageFiles = "All Image Files";
        public const string BitmapFiles = "Bitmap Files";
        public const string Metafiles = "Metafiles";
    }

    /// <summary>
    /// Patterns within an entry are separated by semicolons. The image helper joins the bitmap and
    /// metafile patterns with one more semicolon to build the combined entry.
    /// </summary>
    internal static class CommonFilePatterns {
        public const string AllFiles = "*.*";
        public const string BitmapFiles = "*.bmp;*.gif;*.ico;*.jpg;*.jpeg;*.png";
        public const string Metafiles = "*.emf;*.wmf";
    }

    /// <summary>
    /// Applies the <see cref="ISelectFileOptions.CheckFileExists"/> value to the options.
    /// </summary>
    /// <typeparam name="TOptions">The prompt options type.</typeparam>
    /// <typeparam name="TResult">The prompt result type.</typeparam>
    /// <param name="builder">The prompt builder.</param>
    /// <param name="value">The value.</param>
    public static IDesignerSafeSelectFilePromptBuilder<TOptions, TResult> WithCheckFileExists<TOptions, TResult>(
        this IDesignerSafeSelectFilePromptBuilder<TOptions, TResult> builder,
        bool value)
        where TOptions : ISelectFileOptions
        where TResult : ISelectFileResult<TOptions> {
        // The designer-safe overloads write to Options directly. The other overloads cast to this
        // interface and forward here.
        builder.Options.CheckFileExists = value;
        return builder;
    }

    /// <summary>
    /// Applies the <see cref="ISelectFileOptions.CheckFileExists"/> value to the options.
    /// </summary>
    /// <typeparam name="TOptions">The prompt options type.</typeparam>
    /// <typeparam name="TResult">The prompt result type.</typeparam>
    /// <param name="builder">The prompt builder.</param>
    /// <param name="value">The value.</param>
    public static ISelectFilePromptBuilder<TOptions, TResult> WithCheckFileExists<TOptions, TResult>(
        this ISelectFilePromptBuilder<TOptions, TResult> builder,
        bool value)
        where TOptions : ISelectFileOptions
        where TResult : ISelectFileResult<TOptions> {
        ((IDesignerSafeSelectFilePromptBuilder<TOptions, TResult>)builder).WithCheckFileExists(value);
        // The cast above throws InvalidCastException if the builder does not implement the
        // designer-safe interface. The same instance is returned under its original type, so
        // chained calls keep this overload set.
        return builder;
    }

    /// <summary>
    /// Applies the <see cref="ISelectFileOptions.FileName"/> value to the options.
    /// </summary>
    /// <typeparam name="TOptions">The prompt options type.</typeparam>
    /// <typeparam name="TResult">The prompt result type.</typeparam>
    /// <param name="builder">The prompt builder.</param>
    /// <param name="value">The value.</param>
    public static IDesignerSafeSelectFilePromptBuilder<TOptions, TResult> WithFileName<TOptions, TResult>(
        this IDesignerSafeSelectFilePromptBuilder<TOptions, TResult> builder,
        string? value)
        where TOptions : ISelectFileOptions
        where TResult : ISelectFileResult<TOptions> {
        // A null value is stored as given, and no path checks are made here.
        builder.Options.FileName = value;
        return builder;
    }

    /// <summary>
    /// Applies the <see cref="ISelectFileOptions.FileName"/> value to the options.
    /// </summary>
    /// <typeparam name="TOptions">The prompt options type.</typeparam>
    /// <typeparam name="TResult">The prompt result type.</typeparam>
    /// <param name="builder">The prompt builder.</param>
    /// <param name="value">The value.</param>
    public static ISelectFilePromptBuilder<TOptions, TResult> WithFileName<TOptions, TResult>(
        this ISelectFilePromptBuilder<TOptions, TResult> builder,
        string? value)
        where TOptions : ISelectFileOptions
        where TResult : ISelectFileResult<TOptions> {
        ((IDesignerSafeSelectFilePromptBuilder<TOptions, TResult>)builder).WithFileName(value);
        // Returns the original builder so the chain keeps the non-designer-safe overloads.
        return builder;
    }

    /// <summary>
    /// Applies the <see cref="ISelectFileOptions.Filter"/> value to the options.
    /// </summary>
    /// <typeparam name="TOptions">The prompt options type.</typeparam>
    /// <typeparam name="TResult">The prompt result type.</typeparam>
    /// <param name="builder">The prompt builder.</param>
    /// <param name="title">The title of a dialog box's filter, such as "Text Files" or "Image Files."</param>
    /// <param name="pattern">
    /// The filter's pattern, which indicates what type of files will be shown.  Multiple file types can be shown by
    /// separating the patterns with semi-colons, such as "*.txt;*.cs" to show only text and C# files.  To show all
    /// files, use "*.*".
    /// </param>
    /// <param name="select">
    /// <see langword="true"/> to apply the <paramref name="title"/> and <paramref name="pattern"/> values to the
    /// <see cref="ISelectFileOptions.Filter"/> and <see cref="ISelectFileOptions.FilterIndex"/> properties; otherwise,
    /// <see langword="false"/>.
    /// </param>
    public static IDesignerSafeSelectFilePromptBuilder<TOptions, TResult> WithFilter<TOptions, TResult>(
        this IDesignerSafeSelectFilePromptBuilder<TOptions, TResult> builder,
        string title,
        string pattern,
        bool select = false)
        where TOptions : ISelectFileOptions
        where TResult : ISelectFileResult<TOptions> {
        // Each entry is a display text and a pattern joined by a bar. For example, title "Text
        // Files" and pattern "*.txt" give "Text Files (*.txt)|*.txt". A bar inside the title or
        // pattern would break this pairing.
        var filter = $"{title} ({pattern})|{pattern}";
        // Entries are appended and never replaced, so repeated calls accumulate in call order. The
        // leading bar is added only when Filter already has non-blank text. A null Filter
        // concatenates as empty.
        builder.Options.Filter += ((string.IsNullOrWhiteSpace(builder.Options.Filter)) ? string.Empty : "|") + filter;

        // When select is false, FilterIndex is left untouched, so an earlier selection or the
        // default remains.
        if (select) {
            // Every entry adds two bar-separated parts, so half the part count is the one-based
            // position of the entry just added. For example, after three entries there are 6
            // parts, and 6 / 2 = 3.
            var optionIndex = builder.Options.Filter.Split('|').Length / 2;
            if (optionIndex > 0)
                builder.Options.FilterIndex = optionIndex;
        }

        // Returns the same instance, so every chained call adds to the same Options.
        return builder;
    }

    /// <summary>
    /// Applies the <see cref="ISelectFileOptions.Filter"/> value to the options.
    /// </summary>
    /// <typeparam name="TOptions">The prompt options type.</typeparam>
    /// <typeparam name="TResult">The prompt result type.</typeparam>
    /// <param name="builder">The prompt builder.</param>
    /// <param name="title">The title of a dialog box's filter, such as "Text Files" or "Image Files."</param>
    /// <param name="pattern">
    /// The filter's pattern, which indicates what type of files will be shown.  Multiple file types can be shown by
    /// separating the patterns with semi-colons, such as "*.txt;*.cs" to show only text and C# files.  To show all
    /// files, use "*.*".
    /// </param>
    /// <param name="select">
    /// <see langword="true"/> to apply the <paramref name="title"/> and <paramref name="pattern"/> values to the
    /// <see cref="ISelectFileOptions.Filter"/> and <see cref="ISelectFileOptions.FilterIndex"/> properties; otherwise,
    /// <see langword="false"/>.
    /// </param>
    public static ISelectFilePromptBuilder<TOptions, TResult> WithFilter<TOptions, TResult>(
        this ISelectFilePromptBuilder<TOptions, TResult> builder,
        string title,
        string pattern,
        bool select = false)
        where TOptions : ISelectFileOptions
        where TResult : ISelectFileResult<TOptions> {
        ((IDesignerSafeSelectFilePromptBuilder<TOptions, TResult>)builder).WithFilter(title, pattern, select);
        // All three arguments are forwarded unchanged. Because select defaults to false, plain
        // calls never move FilterIndex.
        return builder;
    }

    /// <summary>
    /// Applies the <see cref="ISelectFileOptions.Filter"/> value to the options to support all files.
    /// </summary>
    /// <typeparam name="TOptions">The prompt options type.</typeparam>
    /// <typeparam name="TResult">The prompt result type.</typeparam>
    /// <param name="builder">The prompt builder.</param>
    /// <param name="title">
    /// The optional title of a dialog box's filter.  <see langword="null"/> shows a default title; otherwise,
    /// this can be specified as values like "Text Files" or "Image Files."
    /// </param>
    /// <param name="select">
    /// <see langword="true"/> to apply the <paramref name="title"/> and "*.*" values to the
    /// <see cref="ISelectFileOptions.Filter"/> and <see cref="ISelectFileOptions.FilterIndex"/> properties; otherwise,
    /// <see langword="false"/>.
    /// </param>
    public static IDesignerSafeSelectFilePromptBuilder<TOptions, TResult> WithFilterForAllFiles<TOptions, TResult>(
        this IDesignerSafeSelectFilePromptBuilder<TOptions, TResult> builder,
        string? title = null,
        bool select = false)
        where TOptions : ISelectFileOptions
        where TResult : ISelectFileResult<TOptions> {
        // A null title falls back to "All Files". An empty string is kept, which yields an entry
        // such as " (*.*)|*.*".
        return builder.WithFilter(
            title: title ?? CommonTitles.AllFiles,
            pattern: CommonFilePatterns.AllFiles,
            select: select
        );
    }

    /// <summary>
    /// Applies the <see cref="ISelectFileOptions.Filter"/> value to the options to support all files.
    /// </summary>
    /// <typeparam name="TOptions">The prompt options type.</typeparam>
    /// <typeparam name="TResult">The prompt result type.</typeparam>
    /// <param name="builder">The prompt builder.</param>
    /// <param name="title">
    /// The optional title of a dialog box's filter.  <see langword="null"/> shows a default title; otherwise,
    /// this can be specified as values like "Text Files" or "Image Files."
    /// </param>
    /// <param name="select">
    /// <see langword="true"/> to apply the <paramref name="title"/> and "*.*" values to the
    /// <see cref="ISelectFileOptions.Filter"/> and <see cref="ISelectFileOptions.FilterIndex"/> properties; otherwise,
    /// <see langword="false"/>.
    /// </param>
    public static ISelectFilePromptBuilder<TOptions, TResult> WithFilterForAllFiles<TOptions, TResult>(
        this ISelectFilePromptBuilder<TOptions, TResult> builder,
        string? title = null,
        bool select = false)
        where TOptions : ISelectFileOptions
        where TResult : ISelectFileResult<TOptions> {
        ((IDesignerSafeSelectFilePromptBuilder<TOptions, TResult>)builder).WithFilterForAllFiles(title, select);
        // Returns the original builder rather than the result of the designer-safe call, so the
        // chain keeps this overload set.
        return builder;
    }

    /// <summary>
    /// Applies the <see cref="ISelectFileOptions.Filter"/> value to the options to support image files.
    /// </summary>
    /// <typeparam name="TOptions">The prompt options type.</typeparam>
    /// <typeparam name="TResult">The prompt result type.</typeparam>
    /// <param name="builder">The prompt builder.</param>
    /// <param name="title">
    /// The optional title of a dialog box's filter.  <see langword="null"/> shows a default title; otherwise,
    /// this can be specified as values like "Text Files" or "Image Files."
    /// </param>
    /// <param name="includeBitmapFiles">
    /// <see langword="true"/> to include raster graphic files in the results; otherwise, <see langword="false"/>.
    /// </param>
    /// <param name="includeMetafiles">
    /// <see langword="true"/> to include metafiles in the results; otherwise, <see langword="false"/>.
    /// </param>
    /// <param name="select">
    /// <see langword="true"/> to apply the <paramref name="title"/> and file extension patterns to the
    /// <see cref="ISelectFileOptions.Filter"/> and <see cref="ISelectFileOptions.FilterIndex"/> properties; otherwise,
    /// <see langword="false"/>.
    /// </param>
    public static IDesignerSafeSelectFilePromptBuilder<TOptions, TResult> WithFilterForImageFiles<TOptions, TResult>(
        this IDesignerSafeSelectFilePromptBuilder<TOptions, TResult> builder,
        string? title = null,
        bool includeBitmapFiles = true,
        bool includeMetafiles = false,
        bool select = false)
        where TOptions : ISelectFileOptions
        where TResult : ISelectFileResult<TOptions> {
        // With both kinds requested, three entries are appended in this order: combined, bitmaps,
        // metafiles. The caller's title and select apply only to the combined entry. For example,
        // on an empty Filter with select true, FilterIndex becomes 1 and the two later entries do
        // not move it.
        if (includeBitmapFiles && includeMetafiles) {
            return builder
                .WithFilter(
                    title: title ?? CommonTitles.AllImageFiles,
                    pattern: $"{CommonFilePatterns.BitmapFiles};{CommonFilePatterns.Metafiles}",
                    select: select
                )
                .WithFilter(
                    title: CommonTitles.BitmapFiles,
                    pattern: CommonFilePatterns.BitmapFiles,
                    select: false
                )
                .WithFilter(
                    title: CommonTitles.Metafiles,
                    pattern: CommonFilePatterns.Metafiles,
                    select: false
                );
        }
        else if (includeBitmapFiles) {
            // With only bitmaps, a single entry is added, titled "Bitmap Files" unless a title is
            // given.
            return builder.WithFilter(
                title: title ?? CommonTitles.BitmapFiles,
                pattern: CommonFilePatterns.BitmapFiles,
                select: select
            );
        }
        else if (includeMetafiles) {
            // With only metafiles, a single entry is added, titled "Metafiles" unless a title is
            // given.
            return builder.WithFilter(
                title: title ?? CommonTitles.Metafiles,
                pattern: CommonFilePatterns.Metafiles,
                select: select
            );
        }

        // When both flags are false, nothing is appended and FilterIndex is unchanged, even if
        // select is true.
        return builder;
    }

    /// <summary>
    /// Applies the <see cref="ISelectFileOptions.Filter"/> value to the options to support image files.
    /// </summary>
    /// <typeparam name="TOptions">The prompt options type.</typeparam>
    /// <typeparam name="TResult">The prompt result type.</typeparam>
    /// <param name="builder">The prompt builder.</param>
    /// <param name="title">
    /// The optional title of a dialog box's filter.  <see langword="null"/> shows a default title; otherwise,
    /// this can be specified as values like "Text Files" or "Image Files."
    /// </param>
    /// <param name="includeBitmapFiles">
    /// <see langword="true"/> to include raster graphic files in the results; otherwise, <see langword="false"/>.
    /// </param>
    /// <param name="includeMetafiles">
    /// <see langword="true"/> to include metafiles in the results; otherwise, <see langword="false"/>.
    /// </param>
    /// <param name="select">
    /// <see langword="true"/> to apply the <paramref name="title"/> and file extension patterns to the
    /// <see cref="ISelectFileOptions.Filter"/> and <see cref="ISelectFileOptions.FilterIndex"/> properties; otherwise,
    /// <see langword="false"/>.
    /// </param>
    public static ISelectFilePromptBuilder<TOptions, TResult> WithFilterForImageFiles<TOptions, TResult>(
        this ISelectFilePromptBuilder<TOptions, TResult> builder,
        string? title = null,
        bool includeBitmapFiles = true,
        bool includeMetafiles = false,
        bool select = false)
        where TOptions : ISelectFileOptions
        where TResult : ISelectFileResult<TOptions> {
        ((IDesignerSafeSelectFilePromptBuilder<TOptions, TResult>)builder).WithFilterForImageFiles(title, includeBitmapFiles, includeMetafiles, select);
        // The flags are forwarded in declared order, and the designer-safe overload decides which
        // entries are added.
        return builder;
    }

    /// <summary>
    /// Applies the <see cref="ISelectFileOptions.Title"/> value to the options.
    /// </summary>
    /// <typeparam name="TOptions">The prompt options type.</typeparam>
    /// <typeparam name="TResult">The prompt result type.</typeparam>
    /// <param name="builder">The prompt builder.</param>
    /// <param name="value">The value.</param>
    public static IDesignerSafeSelectFilePromptBuilder<TOptions, TResult> WithTitle<TOptions, TResult>(
        this IDesignerSafeSelectFilePromptBuilder<TOptions, TResult> builder,
        string? value)
        where TOptions : ISelectFileOptions
        where TResult : ISelectFileResult<TOptions> {
        // A null value is stored as given, and no default title is substituted here.
        builder.Options.Title = value;
        return builder;
    }

    /// <summary>
    /// Applies the <see cref="ISelectFileOptions.Title"/> value to the options.
    /// </summary>
    /// <typeparam name="TOptions">The prompt options type.</typeparam>
    /// <typeparam name="TResult">The prompt result type.</typeparam>
    /// <param name="builder">The prompt builder.</param>
    /// <param name="value">The value.</param>
    public static ISelectFilePromptBuilder<TOptions, TResult> WithTitle<TOptions, TResult>(
        this ISelectFilePromptBuilder<TOptions, TResult> builder,
        string? value)
        where TOptions : ISelectFileOptions
        where TResult : ISelectFileResult<TOptions> {
        ((IDesignerSafeSelectFilePromptBuilder<TOptions, TResult>)builder).WithTitle(value);
        // Returns the original builder so further calls resolve to this overload set.
        return builder;
    }
}
