using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {
  /// <summary>
  /// Represents a base class for managing matching visual themes across Syntax Editor UI components.
  /// </summary>
  public abstract class SyntaxEditorThemeManager {
    /// <summary>
    /// Holds weak references so that managing a registry never keeps it alive. Entries whose target
    /// has been collected are pruned lazily on each manage, unmanage or palette refresh.
    /// </summary>
    private static readonly HashSet<WeakReference<IHighlightingStyleRegistry>> managedRegistries;
    /// <summary>
    /// Guards every read and write of the registry set, since palette changes and Manage/Unmanage
    /// calls can come from different threads.
    /// </summary>
    private static readonly object lockObject;
    private static IWindowsColorScheme colorScheme;
    private static bool isCommonImageSetSynchronizationEnabled;

    /// <summary>
    /// The subscription is static and never removed, so it lasts for the life of the process.
    /// Synchronization is enabled before the first refresh, so the image set matches the scheme
    /// from the start.
    /// </summary>
    static SyntaxEditorThemeManager() {
      managedRegistries = new HashSet<WeakReference<IHighlightingStyleRegistry>>();
      lockObject = new object();

      // Keep up to date with system colors since we can't rely on weak event subscription since this is a static class
      UIRendererManager.ColorSchemeChanged += (sender, e) => ApplyThemeMatchingColorPaletteChanges();

      // Initialize
      IsCommonImageSetSynchronizationEnabled = true;
      // Brings the image set and any managed registries in line with the scheme that is current
      // when the type is first used.
      ApplyThemeMatchingColorPaletteChanges();
    }

    private static WindowsColorSchemeType? GetCurrentColorScheme() {
      return ColorScheme.ColorSchemeType;
    }

    private static IHighlightingStyleColorPalette GetLookupColorPalette(WindowsColorSchemeType? colorScheme, IHighlightingStyleRegistry registry) {
      if (registry == null)
        registry = AmbientHighlightingStyleRegistry.Instance;

      // A registry argument of null falls back to the ambient registry. A palette that comes back
      // null is ignored by the caller, so the current palette is kept.
      return !IsDarkTheme(colorScheme)
        ? registry.LightColorPalette
        : registry.DarkColorPalette;
    }

    private static CommonImageSet GetLookupImageSet(WindowsColorSchemeType? colorScheme) {
      return !IsDarkTheme(colorScheme)
        ? CommonImageSet.MetroLight
        : CommonImageSet.MetroDark;
    }

    private static bool IsDarkTheme(WindowsColorSchemeType? colorScheme) {
      // The result depends only on the intent of the current ColorScheme.
      return ColorScheme.Intent.IsDarkColorScheme();
    }

    private static void ApplyThemeMatchingColorPaletteChanges() {
      // Reads the scheme once, so the image set and the registries are updated against the same
      // value.
      var colorScheme = GetCurrentColorScheme();

      ApplyThemeMatchingCommonImageSetChanges(colorScheme);
      ApplyThemeMatchingHighlightingStyleRegistryChanges(colorScheme);
    }

    private static void ApplyThemeMatchingCommonImageSetChanges(WindowsColorSchemeType? colorScheme) {
      if (!IsCommonImageSetSynchronizationEnabled)
        return;

      CommonImageSourceProvider.DefaultImageSet = GetLookupImageSet(colorScheme);
    }

    private static void ApplyThemeMatchingHighlightingStyleRegistryChanges(WindowsColorSchemeType? colorScheme) {
      var registriesToUpdate = new List<IHighlightingStyleRegistry>();
      // Takes a snapshot inside the lock but applies palettes outside it, so registry change
      // handlers cannot deadlock against Manage or Unmanage.
      lock (lockObject) {
        // Iterates over a copy because dead entries are removed from the set during the loop.
        var weakRegistries = managedRegistries.ToArray();
        foreach (var weakRegistry in weakRegistries) {
          if (!weakRegistry.TryGetTarget(out var highlightingStyleRegistry))
            managedRegistries.Remove(weakRegistry);
          else
            registriesToUpdate.Add(highlightingStyleRegistry);
        }
      }

      registriesToUpdate.ForEach(x => ApplyThemeMatchingHighlightingStyleRegistryChanges(colorScheme, x));
    }

    private static void ApplyThemeMatchingHighlightingStyleRegistryChanges(WindowsColorSchemeType? colorScheme, IHighlightingStyleRegistry registry) {
      if (registry == null) throw new ArgumentNullException(nameof(registry));

      var palette = GetLookupColorPalette(colorScheme, registry);
      if (palette != null) {
        registry.CurrentColorPalette = palette;
      }
    }

    /// <summary>
    /// Gets or sets a given <see cref="IWindowsColorScheme"/> instance for theme matching. If not set, the current value of <see cref="UIRendererManager.ColorScheme"/>
    /// will be used.
    /// </summary>
    /// <value>
    /// A <see cref="IWindowsColorScheme"/> instance representing the current or specified color scheme.
    /// </value>
    /// <remarks>
    /// By default, the current value of <see cref="UIRendererManager.ColorScheme"/> will be used.
    /// </remarks>
    public static IWindowsColorScheme ColorScheme {
      // An explicit scheme overrides the renderer's scheme. Setting it back to null falls back to
      // the renderer's scheme again.
      get => colorScheme ?? UIRendererManager.ColorScheme;
      set {
        // Compares by reference, so assigning the same instance again does not trigger a refresh.
        if (!ReferenceEquals(colorScheme, value)) {
          colorScheme = value;
          ApplyThemeMatchingColorPaletteChanges();
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the <see cref="CommonImageSet"/> is managed to match light/dark theme changes.
    /// </summary>
    public static bool IsCommonImageSetSynchronizationEnabled {
      // Changing this alone does not reapply anything. The new value takes effect on the next
      // scheme change.
      get => isCommonImageSetSynchronizationEnabled;
      set => isCommonImageSetSynchronizationEnabled = value;
    }

    /// <summary>
    /// Gets a value indicating whether the current theme is dark based on the Windows color scheme.
    /// </summary>
    public static bool IsDarkThemeActive => IsDarkTheme(GetCurrentColorScheme());

    /// <summary>
    /// Instructs the manager to keep a registry up to date with the current theme matching color palette changes.
    /// </summary>
    /// <param name="registry">The <see cref="IHighlightingStyleRegistry"/> to manage.</param>
    /// <remarks>
    /// The manager stores a weak reference to the registry so that it can be garbage-collected.
    /// </remarks>
    /// <exception cref="ArgumentNullException"><paramref name="registry"/> is <c>null</c>.</exception>
    public static void Manage(IHighlightingStyleRegistry registry) {
      if (registry != null) {
        var isNewlyAdded = false;
        lock (lockObject) {
          // Duplicates are found by comparing targets rather than by set membership, because each
          // call creates a new WeakReference that never equals an existing one.
          var weakRegistries = managedRegistries.ToArray();
          for (var i = 0; i < weakRegistries.Length; ++i) {
            var weakRegistry = weakRegistries[i];
            if (weakRegistry.TryGetTarget(out var existingRegistry)) {
              // The registry is already managed, so the call returns without adding it again or
              // reapplying the palette.
              if (ReferenceEquals(existingRegistry, registry))
                return;
            }

            else {
              managedRegistries.Remove(weakRegistry);
            }
          }

          if (managedRegistries.Add(new(registry)))
            isNewlyAdded = true;
        }

        // The palette is applied outside the lock, and only for a registry that was just added.
        if (isNewlyAdded)
          ApplyThemeMatchingHighlightingStyleRegistryChanges(GetCurrentColorScheme(), registry);
      }

      else
        throw new ArgumentNullException(nameof(registry));
    }

    /// <summary>
    /// Instructs the manager to no longer keep a registry up to date with the current theme matching color palette changes.
    /// </summary>
    /// <param name="registry">The <see cref="IHighlightingStyleRegistry"/> to no longer manage.</param>
    /// <exception cref="ArgumentNullException"><paramref name="registry"/> is <c>null</c>.</exception>
    public static void Unmanage(IHighlightingStyleRegistry registry) {
      if (registry != null) {
        lock (lockObject) {
          var weakRegistries = managedRegistries.ToArray();
          for (var i = 0; i < weakRegistries.Length; ++i) {
            var weakRegistry = weakRegistries[i];
            // Removes at most one matching entry, while dead entries seen before the match are
            // pruned along the way.
            if (weakRegistry.TryGetTarget(out var existingRegistry)) {
              if (ReferenceEquals(existingRegistry, registry)) {
                managedRegistries.Remove(weakRegistry);
                break;
              }
            }

            else {
              managedRegistries.Remove(weakRegistry);
            }
          }
        }
      }

      else
        throw new ArgumentNullException(nameof(registry));
    }
  }
}
