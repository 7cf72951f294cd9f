/*
 * A stand-in for the Win32 DLLs (user32, gdi32, usp10, kernel32) on Linux, where they do not exist.
 *
 * Mono maps those DLL names to this library through the dllmap entries of each assembly's .dll.config.
 * Every function here carries the name and the signature of the Win32 entry point that the suite's
 * P/Invoke declarations call, and hands the call on to the C# stand-in assembly beside this library
 * (QuaneniaSoftware.Win32.StandIn.dll), which does the work on Mono's own windows and System.Drawing
 * objects. On its first call a function asks the stand-in, through Mono's embedding API, for a function
 * pointer to the managed method of the same name, and keeps it.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void *H;
typedef struct { int32_t x, y; } POINT;
typedef struct { uint8_t op, flags, alpha, format; } BLENDFUNCTION;
typedef struct { uint32_t tag; } OPENTYPE_TAG;

/* Returns the managed entry point of the stand-in named name. */
static void *resolve(const char *name)
{
	static void *method;
	static void *(*runtime_invoke)(void *, void *, void **, void **);
	static void *(*object_unbox)(void *);

	if (!method) {
		void *(*domain_get)(void) = dlsym(RTLD_DEFAULT, "mono_domain_get");
		void *(*assembly_open)(void *, const char *) = dlsym(RTLD_DEFAULT, "mono_domain_assembly_open");
		void *(*get_image)(void *) = dlsym(RTLD_DEFAULT, "mono_assembly_get_image");
		void *(*class_from_name)(void *, const char *, const char *) = dlsym(RTLD_DEFAULT, "mono_class_from_name");
		void *(*method_from_name)(void *, const char *, int) = dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
		Dl_info info;
		char path[4096];
		char *slash;
		void *assembly;
		void *klass;

		runtime_invoke = dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
		object_unbox = dlsym(RTLD_DEFAULT, "mono_object_unbox");
		if (!domain_get || !assembly_open || !get_image || !class_from_name || !method_from_name || !runtime_invoke || !object_unbox) {
			fprintf(stderr, "quaneniawin32: the Mono embedding API is not in this process\n");
			abort();
		}
		/* The stand-in assembly sits in the folder of this library. */
		dladdr((void *)resolve, &info);
		snprintf(path, sizeof path - 64, "%s", info.dli_fname);
		slash = strrchr(path, '/');
		strcpy(slash ? slash + 1 : path, "QuaneniaSoftware.Win32.StandIn.dll");
		assembly = assembly_open(domain_get(), path);
		klass = assembly ? class_from_name(get_image(assembly), "QuaneniaSoftware.Win32.StandIn", "EntryPoints") : NULL;
		method = klass ? method_from_name(klass, "Resolve", 1) : NULL;
		if (!method) {
			fprintf(stderr, "quaneniawin32: cannot load %s\n", path);
			abort();
		}
	}

	void *exception = NULL;
	void *args[1] = { &name };
	void *result = runtime_invoke(method, NULL, args, &exception);
	if (exception || !result) {
		fprintf(stderr, "quaneniawin32: the stand-in has no entry point %s\n", name);
		abort();
	}
	return *(void **)object_unbox(result);
}

/* Defines the exported function name, which calls the managed method of the same name. */
#define ENTRY(ret, name, params, args) \
	ret name params \
	{ \
		static ret (*target) params; \
		if (!target) \
			target = (ret (*) params)resolve(#name); \
		return target args; \
	}

#define VOID_ENTRY(name, params, args) \
	void name params \
	{ \
		static void (*target) params; \
		if (!target) \
			target = (void (*) params)resolve(#name); \
		target args; \
	}

/* user32 */
ENTRY(H, GetDC, (H hwnd), (hwnd))
ENTRY(int, ReleaseDC, (H hwnd, H hdc), (hwnd, hdc))
VOID_ENTRY(FillRect, (H hdc, void *rect, H brush), (hdc, rect, brush))
ENTRY(int, ShowWindow, (H hwnd, int cmd), (hwnd, cmd))
ENTRY(H, SetWindowLong, (H hwnd, int index, H value), (hwnd, index, value))
ENTRY(H, GetWindowLong, (H hwnd, int index), (hwnd, index))
ENTRY(int, SetWindowPos, (H hwnd, H after, int x, int y, int cx, int cy, unsigned flags), (hwnd, after, x, y, cx, cy, flags))
ENTRY(H, GetForegroundWindow, (void), ())
ENTRY(H, GetActiveWindow, (void), ())
ENTRY(H, GetFocus, (void), ())
ENTRY(H, GetParent, (H hwnd), (hwnd))
ENTRY(int, IsChild, (H parent, H hwnd), (parent, hwnd))
ENTRY(H, WindowFromPoint, (POINT point), (point))
ENTRY(H, SendMessage, (H hwnd, int msg, H wparam, H lparam), (hwnd, msg, wparam, lparam))
ENTRY(int, RedrawWindow, (H hwnd, void *rect, H rgn, int flags), (hwnd, rect, rgn, flags))
ENTRY(unsigned, MapVirtualKey, (unsigned code, unsigned type), (code, type))
ENTRY(int, EnumThreadWindows, (unsigned thread, void *callback, H param), (thread, callback, param))
ENTRY(int, GetClassName, (H hwnd, char *name, int count), (hwnd, name, count))
ENTRY(int, GetWindowInfo, (H hwnd, void *info), (hwnd, info))
ENTRY(H, SetClipboardViewer, (H hwnd), (hwnd))
ENTRY(int, ChangeClipboardChain, (H hwnd, H next), (hwnd, next))

/* kernel32 */
ENTRY(unsigned, GetCurrentThreadId, (void), ())

/* gdi32 */
ENTRY(int, GdiAlphaBlend, (H dst, int x, int y, int cx, int cy, H src, int sx, int sy, int scx, int scy, BLENDFUNCTION blend), (dst, x, y, cx, cy, src, sx, sy, scx, scy, blend))
ENTRY(int, BitBlt, (H dst, int x, int y, int cx, int cy, H src, int sx, int sy, int rop), (dst, x, y, cx, cy, src, sx, sy, rop))
ENTRY(int, BeginPath, (H hdc), (hdc))
ENTRY(int, CloseFigure, (H hdc), (hdc))
ENTRY(int, EndPath, (H hdc), (hdc))
ENTRY(int, FillPath, (H hdc), (hdc))
ENTRY(int, StrokePath, (H hdc), (hdc))
ENTRY(H, CreateCompatibleDC, (H hdc), (hdc))
ENTRY(H, CreateCompatibleBitmap, (H hdc, int cx, int cy), (hdc, cx, cy))
ENTRY(int, DeleteDC, (H hdc), (hdc))
ENTRY(H, CreateDIBSection, (H hdc, void *info, unsigned usage, void **bits, H section, unsigned offset), (hdc, info, usage, bits, section, offset))
ENTRY(H, CreatePen, (int style, int width, int color), (style, width, color))
ENTRY(H, ExtCreatePen, (int style, int width, void *brush, int count, int *styles), (style, width, brush, count, styles))
ENTRY(H, CreateSolidBrush, (int color), (color))
ENTRY(H, CreateRectRgn, (int left, int top, int right, int bottom), (left, top, right, bottom))
ENTRY(int, DeleteObject, (H object), (object))
ENTRY(H, GetStockObject, (int index), (index))
ENTRY(H, SelectObject, (H hdc, H object), (hdc, object))
ENTRY(int, SelectClipRgn, (H hdc, H rgn), (hdc, rgn))
VOID_ENTRY(Ellipse, (H hdc, int left, int top, int right, int bottom), (hdc, left, top, right, bottom))
VOID_ENTRY(Rectangle, (H hdc, int left, int top, int right, int bottom), (hdc, left, top, right, bottom))
VOID_ENTRY(RoundRect, (H hdc, int left, int top, int right, int bottom, int width, int height), (hdc, left, top, right, bottom, width, height))
ENTRY(int, MoveToEx, (H hdc, int x, int y, void *point), (hdc, x, y, point))
ENTRY(int, LineTo, (H hdc, int x, int y), (hdc, x, y))
ENTRY(unsigned, GetFontData, (H hdc, unsigned table, unsigned offset, void *buffer, unsigned size), (hdc, table, offset, buffer, size))
ENTRY(int, GetTextExtentPoint32W, (H hdc, const uint16_t *text, int length, void *size), (hdc, text, length, size))
ENTRY(int, SetBkMode, (H hdc, int mode), (hdc, mode))
ENTRY(int, SetTextColor, (H hdc, int color), (hdc, color))
ENTRY(int, SetGraphicsMode, (H hdc, int mode), (hdc, mode))
ENTRY(int, SetWorldTransform, (H hdc, void *xform), (hdc, xform))
ENTRY(int, ModifyWorldTransform, (H hdc, void *xform, int mode), (hdc, xform, mode))

/* usp10 */
ENTRY(unsigned, ScriptItemizeOpenType, (const uint16_t *text, int length, int maxItems, void *control, void *state, void *items, void *tags, int *count), (text, length, maxItems, control, state, items, tags, count))
ENTRY(unsigned, ScriptShapeOpenType, (H hdc, H *cache, void *analysis, OPENTYPE_TAG script, OPENTYPE_TAG language, int *rangeChars, void *rangeProperties, int ranges, const uint16_t *chars, int charCount, int maxGlyphs, uint16_t *clusters, void *charProperties, uint16_t *glyphs, void *glyphProperties, int *glyphCount), (hdc, cache, analysis, script, language, rangeChars, rangeProperties, ranges, chars, charCount, maxGlyphs, clusters, charProperties, glyphs, glyphProperties, glyphCount))
ENTRY(unsigned, ScriptPlaceOpenType, (H hdc, H *cache, void *analysis, OPENTYPE_TAG script, OPENTYPE_TAG language, int *rangeChars, void *rangeProperties, int ranges, const uint16_t *chars, uint16_t *clusters, void *charProperties, int charCount, uint16_t *glyphs, void *glyphProperties, int glyphCount, int *advances, void *offsets, void *abc), (hdc, cache, analysis, script, language, rangeChars, rangeProperties, ranges, chars, clusters, charProperties, charCount, glyphs, glyphProperties, glyphCount, advances, offsets, abc))
ENTRY(unsigned, ScriptGetFontProperties, (H hdc, H *cache, void *properties), (hdc, cache, properties))
ENTRY(unsigned, ScriptTextOut, (H hdc, H *cache, int x, int y, unsigned options, void *rect, void *analysis, void *reserved, int reservedCount, uint16_t *glyphs, int glyphCount, int *advances, int *justify, void *offsets), (hdc, cache, x, y, options, rect, analysis, reserved, reservedCount, glyphs, glyphCount, advances, justify, offsets))
ENTRY(unsigned, ScriptBreak, (const uint16_t *chars, int count, void *analysis, void *attributes), (chars, count, analysis, attributes))
ENTRY(unsigned, ScriptLayout, (int runs, uint8_t *levels, int *visualToLogical, int *logicalToVisual), (runs, levels, visualToLogical, logicalToVisual))
ENTRY(unsigned, ScriptFreeCache, (H *cache), (cache))
