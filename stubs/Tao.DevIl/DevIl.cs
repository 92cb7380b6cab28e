// Stand-in for the Tao.DevIl binding: P/Invoke over Debian's DevIL 1.7 (libdevil1c2:
// libIL.so.1, libILU.so.1, libILUT.so.1), holding only the members CRUISE's TextureManager calls.
// It does the real image loading; it is not the published binding.
using System;
using System.Runtime.InteropServices;

namespace Tao.DevIl
{
    public static class Il
    {
        /// <summary>
        /// The library name here is fixed to the Linux soname, while the Tao binding names
        /// DevIL.dll, so this resolves only where libIL.so.1 is installed.
        /// </summary>
        private const string Library = "libIL.so.1";

        public const int IL_VERSION = 178;
        public const int IL_VERSION_NUM = 0x0DE2;
        public const int IL_IMAGE_WIDTH = 0x0DE4;
        public const int IL_IMAGE_HEIGHT = 0x0DE5;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IntPtr fOpenRProc([MarshalAs(UnmanagedType.LPStr)] string fileName);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void fCloseRProc(IntPtr handle);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool fEofProc(IntPtr handle);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int fGetcProc(IntPtr handle);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int fReadProc(IntPtr buffer, int size, int count, IntPtr handle);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int fSeekRProc(IntPtr handle, int offset, int origin);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int fTellRProc(IntPtr handle);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ilInit();

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ilGetInteger(int mode);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ilSetRead(fOpenRProc open, fCloseRProc close, fEofProc eof, fGetcProc getc, fReadProc read, fSeekRProc seek, fTellRProc tell);
    }

    public static class Ilu
    {
        public const int ILU_VERSION = 178;
        public const int ILU_VERSION_NUM = Il.IL_VERSION_NUM;

        [DllImport("libILU.so.1", CallingConvention = CallingConvention.Cdecl)]
        public static extern void iluInit();

        [DllImport("libILU.so.1", CallingConvention = CallingConvention.Cdecl)]
        public static extern int iluGetInteger(int mode);
    }

    public static class Ilut
    {
        private const string Library = "libILUT.so.1";

        public const int ILUT_VERSION = 178;
        public const int ILUT_VERSION_NUM = Il.IL_VERSION_NUM;
        public const int ILUT_OPENGL = 0;

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ilutInit();

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ilutGetInteger(int mode);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool ilutRenderer(int renderer);

        /// <summary>
        /// Loads the image through the registered read callbacks and uploads it as a new GL
        /// texture, whose name is returned (0 on failure); the image stays bound in DevIL.
        /// </summary>
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ilutGLLoadImage([MarshalAs(UnmanagedType.LPStr)] string fileName);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool ilutGLBuildMipmaps();
    }
}
