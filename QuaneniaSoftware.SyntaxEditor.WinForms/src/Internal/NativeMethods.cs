/*
 * Wraps Win32 calls for WinForms controls: gesture setup and lookup, a check for keys that type
 * text, and dark or light theming. ApplyTheme picks a theme-name suffix by control kind and hands
 * it to ApplyWindowTheme, which joins it to a prefix chosen by isDark, sets the window theme and
 * sends a matching DWM attribute, then ApplyTheme repeats for child controls. Both gesture methods
 * do nothing and return false unless the EnableMouseInPointer feature check passes. The nested
 * structs are the native records these calls fill or read, so their field order is their memory
 * layout.
 */
using QuaneniaSoftware.UI.WinForms;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal
{
	internal partial class NativeMethods
	{
		// Methods
		[DllImport("User32.dll", EntryPoint = "CloseGestureInfoHandle", CharSet = CharSet.Auto)]
		public static extern bool CloseGestureInfoHandle(nint gestureInfoHandle);

		[DllImport("DwmApi", EntryPoint = "DwmSetWindowAttribute")]
		private static extern int DwmSetWindowAttribute(nint hwnd, int attribute, int[] value, int valueSize);

		[DllImport("user32", EntryPoint = "GetComboBoxInfo")]
		private static extern bool GetComboBoxInfo(nint hwnd, ref ComboBoxInfo info);

		[DllImport("User32.dll", EntryPoint = "GetGestureInfo", CharSet = CharSet.Auto)]
		private static extern bool GetGestureInfo(nint gestureInfoHandle, ref GestureInfo info);

		[DllImport("User32.dll", EntryPoint = "MapVirtualKey", CharSet = CharSet.Auto)]
		private static extern uint MapVirtualKey(uint code, uint mapType);

		[DllImport("User32.dll", EntryPoint = "SetGestureConfig", CharSet = CharSet.Auto)]
		private static extern bool SetGestureConfig(nint hwnd, uint reserved, uint count, GestureConfig[] configs, uint size);

		[DllImport("uxtheme.dll", EntryPoint = "SetWindowTheme", CharSet = CharSet.Unicode)]
		private static extern int SetWindowTheme(nint hwnd, string subAppName, string subIdList);

		public static bool EnableAllGestures(nint hwnd)
		{
			if (!EnvironmentHelper.IsFeatureSupported(WindowsFeatureKind.EnableMouseInPointer))
			{
				return false;
			}
			// A single config with id 0, want 1 and block 0 is sent. The result of
			// SetGestureConfig is ignored, so true only means the feature check passed.
			GestureConfig configuration = new GestureConfig(0, 1, 0);
			GestureConfig[] inConfigs = new GestureConfig[]
			{
				configuration
			};
			SetGestureConfig(
				hwnd, 
				0, 
				1, 
				inConfigs, 
				(uint)Marshal.SizeOf(typeof(GestureConfig)));
			return true;
		}

		private static void ApplyWindowTheme(nint hwnd, bool isDark, string themeSuffix = "Explorer")
		{
			string themeName = EncodedStrings.Get(64) + themeSuffix;
			if (isDark)
			{
				themeName = EncodedStrings.Get(88) + themeSuffix;
			}
			SetWindowTheme(hwnd, themeName, null);
			// new int[1] holds a zero, so the attribute gets 1 when dark and 0 otherwise; the size
			// 4 is the byte size of that one int.
			int[] useDarkMode = isDark ? new int[] { 1 } : new int[1];
			DwmSetWindowAttribute(hwnd, 20, useDarkMode, 4);
		}

		public static bool IsTextInputKey(KeyEventArgs keyEventArgs)
		{
			// Masking with 65535 drops the modifier bits of KeyData, so Control+A maps the plain A
			// key code. A result of 0 or a control character is treated as not text.
			char c = (char)MapVirtualKey(
				(uint)keyEventArgs.KeyData & 65535u,
				2);
			if (char.IsControl(c) || c == '\0' || keyEventArgs.Alt)
			{
				return false;
			}
			// Text input is reported only when neither Alt nor Control is held.
			return !keyEventArgs.Control;
		}

		public static bool TryGetGestureInfo(nint gestureInfoHandle, out GestureInfo info)
		{
			info = default(GestureInfo);
			// Size is set before the feature check, so the out value carries it even when false is
			// returned.
			info.Size = (uint)Marshal.SizeOf(typeof(GestureInfo));
			if (!EnvironmentHelper.IsFeatureSupported(WindowsFeatureKind.EnableMouseInPointer))
			{
				return false;
			}
			// The return value of GetGestureInfo is ignored; true only means the feature check
			// passed.
			GetGestureInfo(gestureInfoHandle, ref info);
			return true;
		}

		public static void ApplyTheme(Control control, bool isDark = true, bool includeChildren = true)
		{
			// Below Windows 11 no control or child is themed.
			if (!EnvironmentHelper.IsWindowsMinimumRelease(WindowsRelease.Windows11))
			{
				return;
			}
			if (control is ComboBox)
			{
				ApplyWindowTheme(control.Handle, isDark, EncodedStrings.Get(110));
				ComboBoxInfo comboBoxInfo = default(ComboBoxInfo);
				// Size must hold the struct's byte size before GetComboBoxInfo fills it.
				comboBoxInfo.Size = Marshal.SizeOf<ComboBoxInfo>(comboBoxInfo);
				// The drop-down list is a separate window; it is themed only when the call
				// succeeds and gives a non-zero handle.
				if (GetComboBoxInfo(control.Handle, ref comboBoxInfo) && comboBoxInfo.ListHandle != IntPtr.Zero)
				{
					ApplyWindowTheme(comboBoxInfo.ListHandle, isDark, EncodedStrings.Get(120));
				}
			}
			else if (control is NumericUpDown)
			{
				ApplyWindowTheme(control.Handle, isDark, EncodedStrings.Get(140));
			}
			else
			{
				ApplyWindowTheme(control.Handle, isDark, EncodedStrings.Get(120));
			}
			if (!includeChildren)
			{
				return;
			}
			// Every child is passed to ApplyTheme, so leaf controls are themed as well as the
			// containers.
			foreach (Control child in control.Controls)
			{
				ApplyTheme(child, isDark, includeChildren);
			}
		}

		// Nested Types
		private struct GestureConfig
		{
			// Fields
			public uint Id;

			public readonly uint Want;

			public readonly uint Block;

			// Constructors
			public GestureConfig(uint id, uint want, uint block)
			{
				Id = id;
				Want = want;
				Block = block;
			}
		}

		public struct GestureInfo
		{
			// Fields
			public uint Size;

			public readonly uint Flags;

			public readonly uint Id;

			public readonly nint TargetHandle;

			public PointShort Location;

			public readonly uint InstanceId;

			public readonly uint SequenceId;

			public readonly ulong Arguments;

			public readonly uint ExtraArgumentsSize;

			// Properties
			public bool IsBegin => (Flags & 1u) == 1u;

			public bool IsEnd => (Flags & 4u) == 4u;

			public bool IsZoom => (Id & 3u) == 3u;

			public bool IsPan => (Id & 4u) == 4u;

			/// <summary>
			/// X and Y widen the short coordinates of Location to int.
			/// </summary>
			public int X => Location.X;

			public int Y => Location.Y;
		}

		private struct Rect
		{
			// Fields
			public readonly int Left;

			public readonly int Top;

			public readonly int Right;

			public readonly int Bottom;
		}

		public struct PointShort
		{
			// Fields
			public readonly short X;

			public readonly short Y;
		}

		private struct ComboBoxInfo
		{
			// Fields
			public int Size;

			public readonly Rect ItemRect;

			public readonly Rect ButtonRect;

			public readonly uint ButtonState;

			public readonly nint ComboHandle;

			public readonly nint EditHandle;

			public readonly nint ListHandle;
		}
	}
}
