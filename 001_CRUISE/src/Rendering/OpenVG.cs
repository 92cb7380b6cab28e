/*
 * Declares P/Invoke bindings for the OpenVG 2D vector graphics API, which a native library
 * exports, together with enums that name its integer constants. Each extern goes straight to
 * native code, so handles are raw IntPtr values that the caller creates, binds and destroys in
 * matching pairs. Where a signature takes a plain Int32 or UInt32, enum values must be cast to it.
 * Drawing reads state held in the native context: parameters set through vgSet*, the matrix
 * selected by VG_MATRIX_MODE and the paints bound with vgSetPaint all affect later draw calls.
 * Failures are not thrown; callers poll vgGetError after a call.
 */
using System;
using System.Runtime.InteropServices;

namespace CRUISE.Rendering {
	/// <summary>
	/// Every member is static or a nested type, so callers use it without creating an instance.
	/// </summary>
	public class OpenVG {
		/// <summary>
		/// The runtime's native library search resolves this name on the first call to any extern.
		/// If the library cannot be loaded, that call throws DllNotFoundException, and a missing
		/// export throws EntryPointNotFoundException.
		/// </summary>
		private const string DllName = "OpenVG.dll";
		
		#region Constants
		private const Int32 VG_MAXSHORT = Int16.MaxValue;
		private const Int32 VG_MAXINT = Int32.MaxValue;
		/// <summary>
		/// Given to each enum's *_FORCE_SIZE member, mirroring the native sentinel that pins the
		/// enum to 32 bits; it is not a value to pass to any call.
		/// </summary>
		private const Int32 VG_MAX_ENUM = Int32.MaxValue;
		#endregion
		#region Functions
/// <summary>
/// Errors are recorded in the native context instead of being thrown. This returns the oldest
/// pending code and resets it to VG_NO_ERROR, so check it right after the call whose failure
/// matters.
/// </summary>
[DllImport(DllName, EntryPoint="vgGetError")]
public static extern VGErrorCode vgGetError();
[DllImport(DllName, EntryPoint="vgFlush")]
public static extern void vgFlush();
[DllImport(DllName, EntryPoint="vgFinish")]
public static extern void vgFinish();
/// <summary>
/// Sets a scalar context parameter; enum-valued parameters take the enum cast to Int32, e.g.
/// vgSeti(VGParamType.VG_FILL_RULE, (Int32)VGFillRule.VG_NON_ZERO) passes 6401.
/// </summary>
[DllImport(DllName, EntryPoint="vgSetf")]
public static extern void vgSetf(VGParamType type, Single value);
[DllImport(DllName, EntryPoint="vgSeti")]
public static extern void vgSeti(VGParamType type, Int32 value);
/// <summary>
/// count is how many elements native code reads from values, so values needs at least count
/// entries; for VG_SCISSOR_RECTS each rectangle takes four ints, so two rectangles need count 8.
/// </summary>
[DllImport(DllName, EntryPoint="vgSetfv")]
public static extern void vgSetfv(VGParamType type, Int32 count, [In] [Out] Single[] values);
[DllImport(DllName, EntryPoint="vgSetiv")]
public static extern void vgSetiv(VGParamType type, Int32 count, [In] [Out] Int32[] values);
[DllImport(DllName, EntryPoint="vgGetf")]
public static extern Single vgGetf(VGParamType type);
[DllImport(DllName, EntryPoint="vgGeti")]
public static extern Int32 vgGeti(VGParamType type);
/// <summary>
/// Returns how many elements a vector parameter currently holds, used to size the array handed to
/// vgGetfv or vgGetiv.
/// </summary>
[DllImport(DllName, EntryPoint="vgGetVectorSize")]
public static extern Int32 vgGetVectorSize(VGParamType type);
/// <summary>
/// values is filled in place, so the caller allocates it with at least count elements before the
/// call.
/// </summary>
[DllImport(DllName, EntryPoint="vgGetfv")]
public static extern void vgGetfv(VGParamType type, Int32 count, [In] [Out] Single[] values);
[DllImport(DllName, EntryPoint="vgGetiv")]
public static extern void vgGetiv(VGParamType type, Int32 count, [In] [Out] Int32[] values);
/// <summary>
/// obj is a paint, path, image or font handle and paramType is a plain Int32, so callers cast from
/// VGPaintParamType, VGPathParamType, VGImageParamType or VGFontParamType to match the kind of
/// object.
/// </summary>
[DllImport(DllName, EntryPoint="vgSetParameterf")]
public static extern void vgSetParameterf(IntPtr obj, Int32 paramType, Single value);
[DllImport(DllName, EntryPoint="vgSetParameteri")]
public static extern void vgSetParameteri(IntPtr obj, Int32 paramType, Int32 value);
/// <summary>
/// Vector form for parameters such as VG_PAINT_COLOR_RAMP_STOPS, where each stop takes five floats
/// (offset, red, green, blue, alpha), so three stops need count 15.
/// </summary>
[DllImport(DllName, EntryPoint="vgSetParameterfv")]
public static extern void vgSetParameterfv(IntPtr obj, Int32 paramType, Int32 count, [In] [Out] Single[] values);
[DllImport(DllName, EntryPoint="vgSetParameteriv")]
public static extern void vgSetParameteriv(IntPtr obj, Int32 paramType, Int32 count, [In] [Out] Int32[] values);
[DllImport(DllName, EntryPoint="vgGetParameterf")]
public static extern Single vgGetParameterf(IntPtr obj, Int32 paramType);
[DllImport(DllName, EntryPoint="vgGetParameteri")]
public static extern Int32 vgGetParameteri(IntPtr obj, Int32 paramType);
/// <summary>
/// Same sizing role as vgGetVectorSize, but for a parameter of the given object.
/// </summary>
[DllImport(DllName, EntryPoint="vgGetParameterVectorSize")]
public static extern Int32 vgGetParameterVectorSize(IntPtr obj, Int32 paramType);
[DllImport(DllName, EntryPoint="vgGetParameterfv")]
public static extern void vgGetParameterfv(IntPtr obj, Int32 paramType, Int32 count, [In] [Out] Single[] values);
[DllImport(DllName, EntryPoint="vgGetParameteriv")]
public static extern void vgGetParameteriv(IntPtr obj, Int32 paramType, Int32 count, [In] [Out] Int32[] values);
/// <summary>
/// These act on the matrix chosen by VG_MATRIX_MODE, so set that with vgSeti first; switching modes
/// between calls changes which transform a later draw uses.
/// </summary>
[DllImport(DllName, EntryPoint="vgLoadIdentity")]
public static extern void vgLoadIdentity();
/// <summary>
/// m holds nine floats; vgGetMatrix writes into it, so allocate nine elements before the call.
/// </summary>
[DllImport(DllName, EntryPoint="vgLoadMatrix")]
public static extern void vgLoadMatrix([In] [Out] Single[] m);
[DllImport(DllName, EntryPoint="vgGetMatrix")]
public static extern void vgGetMatrix([In] [Out] Single[] m);
[DllImport(DllName, EntryPoint="vgMultMatrix")]
public static extern void vgMultMatrix([In] [Out] Single[] m);
/// <summary>
/// Each of these post-multiplies the current matrix, so transforms reach points in reverse order of
/// issue: after vgTranslate then vgRotate, points are rotated first and then moved.
/// </summary>
[DllImport(DllName, EntryPoint="vgTranslate")]
public static extern void vgTranslate(Single tx, Single ty);
[DllImport(DllName, EntryPoint="vgScale")]
public static extern void vgScale(Single sx, Single sy);
[DllImport(DllName, EntryPoint="vgShear")]
public static extern void vgShear(Single shx, Single shy);
/// <summary>
/// angle is in degrees.
/// </summary>
[DllImport(DllName, EntryPoint="vgRotate")]
public static extern void vgRotate(Single angle);
/// <summary>
/// Combines a mask layer or image with the surface mask over the rectangle using operation;
/// vgRenderToMask does the same with a path's coverage, where paintModes 1 | 2 = 3 takes both
/// stroke and fill.
/// </summary>
[DllImport(DllName, EntryPoint="vgMask")]
public static extern void vgMask(IntPtr mask, VGMaskOperation operation, Int32 x, Int32 y, Int32 width, Int32 height);
[DllImport(DllName, EntryPoint="vgRenderToMask")]
public static extern void vgRenderToMask(IntPtr path, UInt32 paintModes, VGMaskOperation operation);
/// <summary>
/// The caller owns the returned handle and frees it with vgDestroyMaskLayer; a zero handle means
/// creation failed and vgGetError holds the reason.
/// </summary>
[DllImport(DllName, EntryPoint="vgCreateMaskLayer")]
public static extern IntPtr vgCreateMaskLayer(Int32 width, Int32 height);
[DllImport(DllName, EntryPoint="vgDestroyMaskLayer")]
public static extern void vgDestroyMaskLayer(IntPtr maskLayer);
[DllImport(DllName, EntryPoint="vgFillMaskLayer")]
public static extern void vgFillMaskLayer(IntPtr maskLayer, Int32 x, Int32 y, Int32 width, Int32 height, Single value);
[DllImport(DllName, EntryPoint="vgCopyMask")]
public static extern void vgCopyMask(IntPtr maskLayer, Int32 dx, Int32 dy, Int32 sx, Int32 sy, Int32 width, Int32 height);
/// <summary>
/// Fills the rectangle, in surface pixels, with the colour set as VG_CLEAR_COLOR through vgSetfv.
/// </summary>
[DllImport(DllName, EntryPoint="vgClear")]
public static extern void vgClear(Int32 x, Int32 y, Int32 width, Int32 height);
/// <summary>
/// Coordinates are stored in datatype and read as raw value × scale + bias, so S_16 data with scale
/// 0.5 and bias 0 turns a stored 10 into 5.0. capabilities is an OR of VGPathCapabilities.
/// Operations whose bit is absent fail with VG_PATH_CAPABILITY_ERROR, and VG_PATH_CAPABILITY_ALL
/// (4095) enables every one.
/// </summary>
[DllImport(DllName, EntryPoint="vgCreatePath")]
public static extern unsafe IntPtr vgCreatePath(Int32 pathFormat, VGPathDatatype datatype, Single scale, Single bias, Int32 segmentCapacityHint, Int32 coordCapacityHint, UInt32 capabilities);
/// <summary>
/// Empties the path's segments and sets its capabilities to the given mask while keeping the
/// handle.
/// </summary>
[DllImport(DllName, EntryPoint="vgClearPath")]
public static extern void vgClearPath(IntPtr path, UInt32 capabilities);
[DllImport(DllName, EntryPoint="vgDestroyPath")]
public static extern void vgDestroyPath(IntPtr path);
/// <summary>
/// Capabilities can only be removed here, not added back, so create the path with every bit a later
/// call will need.
/// </summary>
[DllImport(DllName, EntryPoint="vgRemovePathCapabilities")]
public static extern void vgRemovePathCapabilities(IntPtr path, UInt32 capabilities);
[DllImport(DllName, EntryPoint="vgGetPathCapabilities")]
public static extern UInt32 vgGetPathCapabilities(IntPtr path);
/// <summary>
/// Appends a copy of srcPath's segments; the source needs APPEND_FROM and the destination
/// APPEND_TO.
/// </summary>
[DllImport(DllName, EntryPoint="vgAppendPath")]
public static extern void vgAppendPath(IntPtr dstPath, IntPtr srcPath);
/// <summary>
/// pathSegments holds one byte per segment, each a VGPathCommand value or VG_CLOSE_PATH, and
/// numSegments is how many are read. pathData packs their coordinates in the path's datatype:
/// VG_MOVE_TO_ABS (2) then VG_LINE_TO_ABS (4) on a float path is bytes {2, 4} plus four floats, 16
/// bytes.
/// </summary>
[DllImport(DllName, EntryPoint="vgAppendPathData")]
public static extern unsafe void vgAppendPathData(IntPtr dstPath, Int32 numSegments, [Out] Byte[] pathSegments, [Out] Byte[] pathData);
/// <summary>
/// Overwrites the coordinates of numSegments segments from startIndex without changing their
/// commands; needs VG_PATH_CAPABILITY_MODIFY and data laid out as for vgAppendPathData.
/// </summary>
[DllImport(DllName, EntryPoint="vgModifyPathCoords")]
public static extern void vgModifyPathCoords(IntPtr dstPath, Int32 startIndex, Int32 numSegments, [In] [Out] Byte[] pathData);
/// <summary>
/// Appends srcPath transformed by the current path-user-to-surface matrix.
/// </summary>
[DllImport(DllName, EntryPoint="vgTransformPath")]
public static extern void vgTransformPath(IntPtr dstPath, IntPtr srcPath);
/// <summary>
/// Returns false and leaves dstPath unchanged when the two paths' segment types do not match;
/// otherwise it appends the blend at amount, where 0 gives startPath and 1 gives endPath.
/// </summary>
[DllImport(DllName, EntryPoint="vgInterpolatePath")]
public static extern Boolean vgInterpolatePath(IntPtr dstPath, IntPtr startPath, IntPtr endPath, Single amount);
[DllImport(DllName, EntryPoint="vgPathLength")]
public static extern Single vgPathLength(IntPtr path, Int32 startSegment, Int32 numSegments);
/// <summary>
/// x, y, tangentX and tangentY are one-element arrays that receive the point and unit tangent at
/// distance along the chosen segments.
/// </summary>
[DllImport(DllName, EntryPoint="vgPointAlongPath")]
public static extern void vgPointAlongPath(IntPtr path, Int32 startSegment, Int32 numSegments, Single distance, Single[] x, Single[] y, Single[] tangentX, Single[] tangentY);
/// <summary>
/// Each out argument is a one-element array. vgPathBounds reports the box in path coordinates;
/// vgPathTransformedBounds reports it after the path-user-to-surface matrix is applied.
/// </summary>
[DllImport(DllName, EntryPoint="vgPathBounds")]
public static extern void vgPathBounds(IntPtr path, Single[] minX, Single[] minY, Single[] width, Single[] height);
[DllImport(DllName, EntryPoint="vgPathTransformedBounds")]
public static extern void vgPathTransformedBounds(IntPtr path, Single[] minX, Single[] minY, Single[] width, Single[] height);
/// <summary>
/// Draws with the paint bound by vgSetPaint for each mode set in paintModes, and with the current
/// stroke parameters for stroking.
/// </summary>
[DllImport(DllName, EntryPoint="vgDrawPath")]
public static extern void vgDrawPath(IntPtr path, UInt32 paintModes);
[DllImport(DllName, EntryPoint="vgCreatePaint")]
public static extern IntPtr vgCreatePaint();
[DllImport(DllName, EntryPoint="vgDestroyPaint")]
public static extern void vgDestroyPaint(IntPtr paint);
[DllImport(DllName, EntryPoint="vgSetPaint")]
public static extern void vgSetPaint(IntPtr paint, UInt32 paintModes);
[DllImport(DllName, EntryPoint="vgGetPaint")]
public static extern IntPtr vgGetPaint(VGPaintMode paintMode);
/// <summary>
/// rgba packs one byte per channel, with red in the top byte and alpha in the lowest, so opaque red
/// is 0xFF0000FF.
/// </summary>
[DllImport(DllName, EntryPoint="vgSetColor")]
public static extern void vgSetColor(IntPtr paint, UInt32 rgba);
[DllImport(DllName, EntryPoint="vgGetColor")]
public static extern UInt32 vgGetColor(IntPtr paint);
/// <summary>
/// pattern is an image handle that the paint samples when its VG_PAINT_TYPE is
/// VG_PAINT_TYPE_PATTERN.
/// </summary>
[DllImport(DllName, EntryPoint="vgPaintPattern")]
public static extern void vgPaintPattern(IntPtr paint, IntPtr pattern);
/// <summary>
/// allowedQuality is an OR of VGImageQuality bits naming the resampling levels the image may be
/// drawn with; free the handle with vgDestroyImage.
/// </summary>
[DllImport(DllName, EntryPoint="vgCreateImage")]
public static extern IntPtr vgCreateImage(VGImageFormat format, Int32 width, Int32 height, UInt32 allowedQuality);
[DllImport(DllName, EntryPoint="vgDestroyImage")]
public static extern void vgDestroyImage(IntPtr image);
[DllImport(DllName, EntryPoint="vgClearImage")]
public static extern void vgClearImage(IntPtr image, Int32 x, Int32 y, Int32 width, Int32 height);
/// <summary>
/// data holds rows of width pixels in dataFormat, dataStride bytes apart. A 16×16 VG_sRGBA_8888
/// region uses four bytes per pixel, so the stride is at least 64 and data needs 1024 bytes.
/// </summary>
[DllImport(DllName, EntryPoint="vgImageSubData")]
public static extern unsafe void vgImageSubData(IntPtr image, Byte[] data, Int32 dataStride, VGImageFormat dataFormat, Int32 x, Int32 y, Int32 width, Int32 height);
/// <summary>
/// Reverse of vgImageSubData: fills data with the region in the same layout, so size the array the
/// same way.
/// </summary>
[DllImport(DllName, EntryPoint="vgGetImageSubData")]
public static extern unsafe void vgGetImageSubData(IntPtr image, Byte[] data, Int32 dataStride, VGImageFormat dataFormat, Int32 x, Int32 y, Int32 width, Int32 height);
/// <summary>
/// The child shares pixels with parent, so writes through either handle show in both; vgGetParent
/// returns the image a child was made from.
/// </summary>
[DllImport(DllName, EntryPoint="vgChildImage")]
public static extern IntPtr vgChildImage(IntPtr parent, Int32 x, Int32 y, Int32 width, Int32 height);
[DllImport(DllName, EntryPoint="vgGetParent")]
public static extern IntPtr vgGetParent(IntPtr image);
[DllImport(DllName, EntryPoint="vgCopyImage")]
public static extern void vgCopyImage(IntPtr dst, Int32 dx, Int32 dy, IntPtr src, Int32 sx, Int32 sy, Int32 width, Int32 height, Boolean dither);
/// <summary>
/// Draws through the image-user-to-surface matrix, using the VG_IMAGE_MODE and VG_IMAGE_QUALITY
/// settings.
/// </summary>
[DllImport(DllName, EntryPoint="vgDrawImage")]
public static extern void vgDrawImage(IntPtr image);
/// <summary>
/// vgSetPixels copies from an image onto the drawing surface and vgGetPixels copies the other way;
/// neither applies a matrix.
/// </summary>
[DllImport(DllName, EntryPoint="vgSetPixels")]
public static extern void vgSetPixels(Int32 dx, Int32 dy, IntPtr src, Int32 sx, Int32 sy, Int32 width, Int32 height);
/// <summary>
/// Same byte layout as vgImageSubData, but reading from or writing to the drawing surface.
/// </summary>
[DllImport(DllName, EntryPoint="vgWritePixels")]
public static extern unsafe void vgWritePixels(Byte[] data, Int32 dataStride, VGImageFormat dataFormat, Int32 dx, Int32 dy, Int32 width, Int32 height);
[DllImport(DllName, EntryPoint="vgGetPixels")]
public static extern void vgGetPixels(IntPtr dst, Int32 dx, Int32 dy, Int32 sx, Int32 sy, Int32 width, Int32 height);
[DllImport(DllName, EntryPoint="vgReadPixels")]
public static extern unsafe void vgReadPixels(Byte[] data, Int32 dataStride, VGImageFormat dataFormat, Int32 sx, Int32 sy, Int32 width, Int32 height);
[DllImport(DllName, EntryPoint="vgCopyPixels")]
public static extern void vgCopyPixels(Int32 dx, Int32 dy, Int32 sx, Int32 sy, Int32 width, Int32 height);
/// <summary>
/// glyphCapacityHint only presizes storage.
/// </summary>
[DllImport(DllName, EntryPoint="vgCreateFont")]
public static extern IntPtr vgCreateFont(Int32 glyphCapacityHint);
[DllImport(DllName, EntryPoint="vgDestroyFont")]
public static extern void vgDestroyFont(IntPtr font);
/// <summary>
/// glyphOrigin and escapement are two-element (x, y) arrays; assigning an index that already holds
/// a glyph replaces it.
/// </summary>
[DllImport(DllName, EntryPoint="vgSetGlyphToPath")]
public static extern void vgSetGlyphToPath(IntPtr font, UInt32 glyphIndex, IntPtr path, Boolean isHinted, [Out] Single[] glyphOrigin, [Out] Single[] escapement);
[DllImport(DllName, EntryPoint="vgSetGlyphToImage")]
public static extern void vgSetGlyphToImage(IntPtr font, UInt32 glyphIndex, IntPtr image, [Out] Single[] glyphOrigin, [Out] Single[] escapement);
[DllImport(DllName, EntryPoint="vgClearGlyph")]
public static extern void vgClearGlyph(IntPtr font, UInt32 glyphIndex);
/// <summary>
/// Draws one glyph at the position in VG_GLYPH_ORIGIN, then advances that origin by the glyph's
/// escapement.
/// </summary>
[DllImport(DllName, EntryPoint="vgDrawGlyph")]
public static extern void vgDrawGlyph(IntPtr font, UInt32 glyphIndex, UInt32 paintModes, Boolean allowAutoHinting);
/// <summary>
/// glyphIndices, adjustments_x and adjustments_y each need glyphCount elements; each adjustment is
/// added to its glyph's escapement.
/// </summary>
[DllImport(DllName, EntryPoint="vgDrawGlyphs")]
public static extern void vgDrawGlyphs(IntPtr font, Int32 glyphCount, UInt32[] glyphIndices, [Out] Single[] adjustments_x, [Out] Single[] adjustments_y, UInt32 paintModes, Boolean allowAutoHinting);
/// <summary>
/// matrix holds 20 floats: a 4 × 4 channel multiply plus four offsets, applied to each pixel of src
/// and written into dst.
/// </summary>
[DllImport(DllName, EntryPoint="vgColorMatrix")]
public static extern void vgColorMatrix(IntPtr dst, IntPtr src, Single[] matrix);
/// <summary>
/// kernel holds kernelWidth × kernelHeight taps, and each weighted sum is multiplied by scale and
/// offset by bias before it is stored; a 3 × 3 box blur uses nine 1s with scale 1/9.
/// </summary>
[DllImport(DllName, EntryPoint="vgConvolve")]
public static extern void vgConvolve(IntPtr dst, IntPtr src, Int32 kernelWidth, Int32 kernelHeight, Int32 shiftX, Int32 shiftY, [Out] Int16[] kernel, Single scale, Single bias, VGTilingMode tilingMode);
/// <summary>
/// kernelX has kernelWidth taps and kernelY has kernelHeight taps, applied as two one-dimensional
/// passes.
/// </summary>
[DllImport(DllName, EntryPoint="vgSeparableConvolve")]
public static extern void vgSeparableConvolve(IntPtr dst, IntPtr src, Int32 kernelWidth, Int32 kernelHeight, Int32 shiftX, Int32 shiftY, [Out] Int16[] kernelX, [Out] Int16[] kernelY, Single scale, Single bias, VGTilingMode tilingMode);
/// <summary>
/// Pixels outside src are read according to tilingMode.
/// </summary>
[DllImport(DllName, EntryPoint="vgGaussianBlur")]
public static extern void vgGaussianBlur(IntPtr dst, IntPtr src, Single stdDeviationX, Single stdDeviationY, VGTilingMode tilingMode);
/// <summary>
/// Each table maps an 8-bit channel value to a new one, so each needs 256 entries.
/// </summary>
[DllImport(DllName, EntryPoint="vgLookup")]
public static extern void vgLookup(IntPtr dst, IntPtr src, [Out] Byte[] redLUT, [Out] Byte[] greenLUT, [Out] Byte[] blueLUT, [Out] Byte[] alphaLUT, Boolean outputLinear, Boolean outputPremultiplied);
/// <summary>
/// lookupTable holds 256 packed RGBA entries indexed by the value of sourceChannel.
/// </summary>
[DllImport(DllName, EntryPoint="vgLookupSingle")]
public static extern void vgLookupSingle(IntPtr dst, IntPtr src, [Out] UInt32[] lookupTable, VGImageChannel sourceChannel, Boolean outputLinear, Boolean outputPremultiplied);
/// <summary>
/// setting is a VGImageFormat or VGPathDatatype cast to Int32, matching key.
/// </summary>
[DllImport(DllName, EntryPoint="vgHardwareQuery")]
public static extern VGHardwareQueryResult vgHardwareQuery(VGHardwareQueryType key, Int32 setting);
/// <summary>
/// The string is the library's own and must not be freed; read it with Marshal.PtrToStringAnsi.
/// </summary>
[DllImport(DllName, EntryPoint="vgGetString")]
public static extern unsafe IntPtr vgGetString(VGStringID name);
		#endregion
		#region VGBlendMode
		/// <summary>
		/// Values for VG_BLEND_MODE, set with vgSeti.
		/// </summary>
		public enum VGBlendMode {
			VG_BLEND_SRC = 8192,
			VG_BLEND_SRC_OVER = 8193,
			VG_BLEND_DST_OVER = 8194,
			VG_BLEND_SRC_IN = 8195,
			VG_BLEND_DST_IN = 8196,
			VG_BLEND_MULTIPLY = 8197,
			VG_BLEND_SCREEN = 8198,
			VG_BLEND_DARKEN = 8199,
			VG_BLEND_LIGHTEN = 8200,
			VG_BLEND_ADDITIVE = 8201,
			VG_BLEND_MODE_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGCapStyle
		/// <summary>
		/// Values for VG_STROKE_CAP_STYLE.
		/// </summary>
		public enum VGCapStype {
			VG_CAP_BUTT = 5888,
			VG_CAP_ROUND = 5889,
			VG_CAP_SQUARE = 5890,
			VG_CAP_STYLE_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGColorRampSpreadMode
		public enum VGColorRampSpreadMode {
			VG_COLOR_RAMP_SPREAD_PAD = 7168,
			VG_COLOR_RAMP_SPREAD_REPEAT = 7169,
			VG_COLOR_RAMP_SPREAD_REFLECT = 7170,
			VG_COLOR_RAMP_SPREAD_MODE_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGErrorCode
		/// <summary>
		/// Returned by vgGetError; VG_NO_ERROR is the only zero member, so a nonzero result means a
		/// call since the last check failed.
		/// </summary>
		public enum VGErrorCode {
			VG_NO_ERROR = 0,
			VG_BAD_HANDLE_ERROR = 4096,
			VG_ILLEGAL_ARGUMENT_ERROR = 4097,
			VG_OUT_OF_MEMORY_ERROR = 4098,
			VG_PATH_CAPABILITY_ERROR = 4099,
			VG_UNSUPPORTED_IMAGE_FORMAT_ERROR = 4100,
			VG_UNSUPPORTED_PATH_FORMAT_ERROR = 4101,
			VG_IMAGE_IN_USE_ERROR = 4102,
			VG_NO_CONTEXT_ERROR = 4103,
			VG_ERROR_CODE_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGFillRule
		public enum VGFillRule {
			VG_EVEN_ODD = 6400,
			VG_NON_ZERO = 6401,
			VG_FILL_RULE_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGFontParamType
		public enum VGFontParamType {
			VG_FONT_NUM_GLYPHS = 12032,
			VG_FONT_PARAM_TYPE_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGHardwareQueryResult
		public enum VGHardwareQueryResult {
			VG_HARDWARE_ACCELERATED = 8704,
			VG_HARDWARE_UNACCELERATED = 8705,
			VG_HARDWARE_QUERY_RESULT_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGHardwareQueryType
		public enum VGHardwareQueryType {
			VG_IMAGE_FORMAT_QUERY = 8448,
			VG_PATH_DATATYPE_QUERY = 8449,
			VG_HARDWARE_QUERY_TYPE_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGImageChannel
		/// <summary>
		/// Bit flags combined for VG_FILTER_CHANNEL_MASK or chosen singly for vgLookupSingle; red
		/// and alpha together give 8 | 1 = 9.
		/// </summary>
		public enum VGImageChannel {
			VG_RED = (1 << 3),
			VG_GREEN = (1 << 2),
			VG_BLUE = (1 << 1),
			VG_ALPHA = (1 << 0),
			VG_IMAGE_CHANNEL_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGImageFormat
		/// <summary>
		/// The low bits pick channel depth and colour space. As the names show, bit 6 moves alpha
		/// or padding to the front and bit 7 swaps RGB to BGR, so VG_sABGR_8888 is 1 | 64 | 128 =
		/// 193.
		/// </summary>
		public enum VGImageFormat {
			VG_sRGBX_8888 = 0,
			VG_sRGBA_8888 = 1,
			VG_sRGBA_8888_PRE = 2,
			VG_sRGB_565 = 3,
			VG_sRGBA_5551 = 4,
			VG_sRGBA_4444 = 5,
			VG_sL_8 = 6,
			VG_lRGBX_8888 = 7,
			VG_lRGBA_8888 = 8,
			VG_lRGBA_8888_PRE = 9,
			VG_lL_8 = 10,
			VG_A_8 = 11,
			VG_BW_1 = 12,
			VG_A_1 = 13,
			VG_A_4 = 14,
			VG_sXRGB_8888 = 0 | (1 << 6),
			VG_sARGB_8888 = 1 | (1 << 6),
			VG_sARGB_8888_PRE = 2 | (1 << 6),
			VG_sARGB_1555 = 4 | (1 << 6),
			VG_sARGB_4444 = 5 | (1 << 6),
			VG_lXRGB_8888 = 7 | (1 << 6),
			VG_lARGB_8888 = 8 | (1 << 6),
			VG_lARGB_8888_PRE = 9 | (1 << 6),
			VG_sBGRX_8888 = 0 | (1 << 7),
			VG_sBGRA_8888 = 1 | (1 << 7),
			VG_sBGRA_8888_PRE = 2 | (1 << 7),
			VG_sBGR_565 = 3 | (1 << 7),
			VG_sBGRA_5551 = 4 | (1 << 7),
			VG_sBGRA_4444 = 5 | (1 << 7),
			VG_lBGRX_8888 = 7 | (1 << 7),
			VG_lBGRA_8888 = 8 | (1 << 7),
			VG_lBGRA_8888_PRE = 9 | (1 << 7),
			VG_sXBGR_8888 = 0 | (1 << 6) | (1 << 7),
			VG_sABGR_8888 = 1 | (1 << 6) | (1 << 7),
			VG_sABGR_8888_PRE = 2 | (1 << 6) | (1 << 7),
			VG_sABGR_1555 = 4 | (1 << 6) | (1 << 7),
			VG_sABGR_4444 = 5 | (1 << 6) | (1 << 7),
			VG_lXBGR_8888 = 7 | (1 << 6) | (1 << 7),
			VG_lABGR_8888 = 8 | (1 << 6) | (1 << 7),
			VG_lABGR_8888_PRE = 9 | (1 << 6) | (1 << 7),
			VG_IMAGE_FORMAT_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGImageMode
		public enum VGImageMode {
			VG_DRAW_IMAGE_NORMAL = 7936,
			VG_DRAW_IMAGE_MULTIPLY = 7937,
			VG_DRAW_IMAGE_STENCIL = 7938,
			VG_IMAGE_MODE_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGImageParamType
		public enum VGImageParamType {
			VG_IMAGE_FORMAT = 7680,
			VG_IMAGE_WIDTH = 7681,
			VG_IMAGE_HEIGHT = 7682,
			VG_IMAGE_PARAM_TYPE_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGImageQuality
		/// <summary>
		/// Bit flags ORed into vgCreateImage's allowedQuality, while VG_IMAGE_QUALITY takes one of
		/// them.
		/// </summary>
		public enum VGImageQuality {
			VG_IMAGE_QUALITY_NONANTIALIASED = (1 << 0),
			VG_IMAGE_QUALITY_FASTER = (1 << 1),
			VG_IMAGE_QUALITY_BETTER = (1 << 2),
			VG_IMAGE_QUALITY_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGJoinStyle
		public enum VGJoinStyle {
			VG_JOIN_MITER = 6144,
			VG_JOIN_ROUND = 6145,
			VG_JOIN_BEVEL = 6146,
			VG_JOIN_STYLE_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGMaskOperation
		/// <summary>
		/// The operation argument of vgMask and vgRenderToMask.
		/// </summary>
		public enum VGMaskOperation {
			VG_CLEAR_MASK = 5376,
			VG_FILL_MASK = 5377,
			VG_SET_MASK = 5378,
			VG_UNION_MASK = 5379,
			VG_INTERSECT_MASK = 5380,
			VG_SUBTRACT_MASK = 5381,
			VG_MASK_OPERATION_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGMatrixMode
		/// <summary>
		/// Chosen through VG_MATRIX_MODE to pick which matrix the matrix calls change.
		/// </summary>
		public enum VGMatrixMode {
			VG_MATRIX_PATH_USER_TO_SURFACE = 5120,
			VG_MATRIX_IMAGE_USER_TO_SURFACE = 5121,
			VG_MATRIX_FILL_PAINT_TO_USER = 5122,
			VG_MATRIX_STROKE_PAINT_TO_USER = 5123,
			VG_MATRIX_GLYPH_USER_TO_SURFACE = 5124,
			VG_MATRIX_MODE_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGPaintMode
		/// <summary>
		/// Bits ORed into the paintModes arguments.
		/// </summary>
		public enum VGPaintMode {
			VG_STROKE_PATH = (1 << 0),
			VG_FILL_PATH = (1 << 1),
			VG_PAINT_MODE_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGPaintParamType
		/// <summary>
		/// Cast to the Int32 paramType of the parameter calls on a paint handle; the members are
		/// not listed in numeric order, so compare them by name.
		/// </summary>
		public enum VGPaintParamType {
			VG_PAINT_TYPE = 6656,
			VG_PAINT_COLOR = 6657,
			VG_PAINT_COLOR_RAMP_SPREAD_MODE = 6658,
			VG_PAINT_COLOR_RAMP_PREMULTIPLIED = 6663,
			VG_PAINT_COLOR_RAMP_STOPS = 6659,
			VG_PAINT_LINEAR_GRADIENT = 6660,
			VG_PAINT_RADIAL_GRADIENT = 6661,
			VG_PAINT_PATTERN_TILING_MODE = 6662,
			VG_PAINT_PARAM_TYPE_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGPaintType
		public enum VGPaintType {
			VG_PAINT_TYPE_COLOR = 6912,
			VG_PAINT_TYPE_LINEAR_GRADIENT = 6913,
			VG_PAINT_TYPE_RADIAL_GRADIENT = 6914,
			VG_PAINT_TYPE_PATTERN = 6915,
			VG_PAINT_TYPE_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGParamType
		/// <summary>
		/// Keys for vgSet* and vgGet*; the VG_MAX_ group from 4448 up reports implementation limits
		/// and is only read.
		/// </summary>
		public enum VGParamType {
			VG_MATRIX_MODE = 4352,
			VG_FILL_RULE = 4353,
			VG_IMAGE_QUALITY = 4354,
			VG_RENDERING_QUALITY = 4355,
			VG_BLEND_MODE = 4356,
			VG_IMAGE_MODE = 4357,
			VG_SCISSOR_RECTS = 4358,
			VG_COLOR_TRANSFORM = 4464,
			VG_COLOR_TRANSFORM_VALUES = 4465,
			VG_STROKE_LINE_WIDTH = 4368,
			VG_STROKE_CAP_STYLE = 4369,
			VG_STROKE_JOIN_STYLE = 4370,
			VG_STROKE_MITER_LIMIT = 4371,
			VG_STROKE_DASH_PATTERN = 4372,
			VG_STROKE_DASH_PHASE = 4373,
			VG_STROKE_DASH_PHASE_RESET = 4374,
			VG_TILE_FILL_COLOR = 4384,
			VG_CLEAR_COLOR = 4385,
			VG_GLYPH_ORIGIN = 4386,
			VG_MASKING = 4400,
			VG_SCISSORING = 4401,
			VG_PIXEL_LAYOUT = 4416,
			VG_SCREEN_LAYOUT = 4417,
			VG_FILTER_FORMAT_LINEAR = 4432,
			VG_FILTER_FORMAT_PREMULTIPLIED = 4433,
			VG_FILTER_CHANNEL_MASK = 4434,
			VG_MAX_SCISSOR_RECTS = 4448,
			VG_MAX_DASH_COUNT = 4449,
			VG_MAX_KERNEL_SIZE = 4450,
			VG_MAX_SEPARABLE_KERNEL_SIZE = 4451,
			VG_MAX_COLOR_RAMP_STOPS = 4452,
			VG_MAX_IMAGE_WIDTH = 4453,
			VG_MAX_IMAGE_HEIGHT = 4454,
			VG_MAX_IMAGE_PIXELS = 4455,
			VG_MAX_IMAGE_BYTES = 4456,
			VG_MAX_FLOAT = 4457,
			VG_MAX_GAUSSIAN_STD_DEVIATION = 4458,
			VG_PARAM_TYPE_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGPathAbsRel
		/// <summary>
		/// Bit 0 of a path command: a command is its VGPathSegment value ORed with this, so
		/// VG_LINE_TO (4) | VG_RELATIVE (1) is VG_LINE_TO_REL (5).
		/// </summary>
		public enum VGPathAbsRel {
			VG_ABSOLUTE = 0,
			VG_RELATIVE = 1,
			VG_PATH_ABS_REL_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGPathCapabilities
		/// <summary>
		/// Bits ORed into vgCreatePath's capabilities; VG_PATH_CAPABILITY_ALL is (1 &lt;&lt; 12) -
		/// 1 = 4095, which sets bits 0 to 11.
		/// </summary>
		public enum VGPathCapabilities {
			VG_PATH_CAPABILITY_APPEND_FROM = (1 << 0),
			VG_PATH_CAPABILITY_APPEND_TO = (1 << 1),
			VG_PATH_CAPABILITY_MODIFY = (1 << 2),
			VG_PATH_CAPABILITY_TRANSFORM_FROM = (1 << 3),
			VG_PATH_CAPABILITY_TRANSFORM_TO = (1 << 4),
			VG_PATH_CAPABILITY_INTERPOLATE_FROM = (1 << 5),
			VG_PATH_CAPABILITY_INTERPOLATE_TO = (1 << 6),
			VG_PATH_CAPABILITY_PATH_LENGTH = (1 << 7),
			VG_PATH_CAPABILITY_POINT_ALONG_PATH = (1 << 8),
			VG_PATH_CAPABILITY_TANGENT_ALONG_PATH = (1 << 9),
			VG_PATH_CAPABILITY_PATH_BOUNDS = (1 << 10),
			VG_PATH_CAPABILITY_PATH_TRANSFORMED_BOUNDS = (1 << 11),
			VG_PATH_CAPABILITY_ALL = (1 << 12) - 1,
			VG_PATH_CAPABILITIES_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGPathCommand
		/// <summary>
		/// Each value is a VGPathSegment plus its VGPathAbsRel bit and fills one byte of
		/// vgAppendPathData's pathSegments.
		/// </summary>
		public enum VGPathCommand {
			VG_MOVE_TO_ABS = 2,
			VG_MOVE_TO_REL = 3,
			VG_LINE_TO_ABS = 4,
			VG_LINE_TO_REL = 5,
			VG_HLINE_TO_ABS = 6,
			VG_HLINE_TO_REL = 7,
			VG_VLINE_TO_ABS = 8,
			VG_VLINE_TO_REL = 9,
			VG_QUAD_TO_ABS = 10,
			VG_QUAD_TO_REL = 11,
			VG_CUBIC_TO_ABS = 12,
			VG_CUBIC_TO_REL = 13,
			VG_SQUAD_TO_ABS = 14,
			VG_SQUAD_TO_REL = 15,
			VG_SCUBIC_TO_ABS = 16,
			VG_SCUBIC_TO_REL = 17,
			VG_SCCWARC_TO_ABS = 18,
			VG_SCCWARC_TO_REL = 19,
			VG_SCWARC_TO_ABS = 20,
			VG_SCWARC_TO_REL = 21,
			VG_LCCWARC_TO_ABS = 22,
			VG_LCCWARC_TO_REL = 23,
			VG_LCWARC_TO_ABS = 24,
			VG_LCWARC_TO_REL = 25,
			VG_PATH_COMMAND_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGPathDatatype
		/// <summary>
		/// Sets whether vgCreatePath stores coordinates as 8-, 16- or 32-bit signed integers or as
		/// floats, and with that how many bytes each coordinate takes in pathData.
		/// </summary>
		public enum VGPathDatatype {
			VG_PATH_DATATYPE_S_8 = 0,
			VG_PATH_DATATYPE_S_16 = 1,
			VG_PATH_DATATYPE_S_32 = 2,
			VG_PATH_DATATYPE_F = 3,
			VG_PATH_DATATYPE_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGPathParamType
		/// <summary>
		/// Parameters of a path handle, read with vgGetParameteri or vgGetParameterf;
		/// VG_PATH_NUM_COORDS helps size a coordinate buffer.
		/// </summary>
		public enum VGPathParamType {
			VG_PATH_FORMAT = 5632,
			VG_PATH_DATATYPE = 5633,
			VG_PATH_SCALE = 5634,
			VG_PATH_BIAS = 5635,
			VG_PATH_NUM_SEGMENTS = 5636,
			VG_PATH_NUM_COORDS = 5637,
			VG_PATH_PARAM_TYPE_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGPathSegment
		/// <summary>
		/// Shifted left one bit so that bit 0 stays free for VGPathAbsRel; VG_CLOSE_PATH is 0.
		/// </summary>
		public enum VGPathSegment {
			VG_CLOSE_PATH = (0 << 1),
			VG_MOVE_TO = (1 << 1),
			VG_LINE_TO = (2 << 1),
			VG_HLINE_TO = (3 << 1),
			VG_VLINE_TO = (4 << 1),
			VG_QUAD_TO = (5 << 1),
			VG_CUBIC_TO = (6 << 1),
			VG_SQUAD_TO = (7 << 1),
			VG_SCUBIC_TO = (8 << 1),
			VG_SCCWARC_TO = (9 << 1),
			VG_SCWARC_TO = (10 << 1),
			VG_LCCWARC_TO = (11 << 1),
			VG_LCWARC_TO = (12 << 1),
			VG_PATH_SEGMENT_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGPixelLayout
		public enum VGPixelLayout {
			VG_PIXEL_LAYOUT_UNKNOWN = 4864,
			VG_PIXEL_LAYOUT_RGB_VERTICAL = 4865,
			VG_PIXEL_LAYOUT_BGR_VERTICAL = 4866,
			VG_PIXEL_LAYOUT_RGB_HORIZONTAL = 4867,
			VG_PIXEL_LAYOUT_BGR_HORIZONTAL = 4868,
			VG_PIXEL_LAYOUT_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGRenderingQuality
		/// <summary>
		/// Values for VG_RENDERING_QUALITY.
		/// </summary>
		public enum VGRenderingQuality {
			VG_RENDERING_QUALITY_NONANTIALIASED = 4608,
			VG_RENDERING_QUALITY_FASTER = 4609,
			VG_RENDERING_QUALITY_BETTER = 4610,
			VG_RENDERING_QUALITY_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGStringID
		/// <summary>
		/// Keys for vgGetString.
		/// </summary>
		public enum VGStringID {
			VG_VENDOR = 8960,
			VG_RENDERER = 8961,
			VG_VERSION = 8962,
			VG_EXTENSIONS = 8963,
			VG_STRING_ID_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
		#region VGTilingMode
		/// <summary>
		/// How filter calls and pattern paints read pixels outside the source; VG_TILE_FILL uses
		/// the VG_TILE_FILL_COLOR parameter.
		/// </summary>
		public enum VGTilingMode {
			VG_TILE_FILL = 7424,
			VG_TILE_PAD = 7425,
			VG_TILE_REPEAT = 7426,
			VG_TILE_REFLECT = 7427,
			VG_TILING_MODE_FORCE_SIZE = VG_MAX_ENUM,
		}
		#endregion
	}
}
