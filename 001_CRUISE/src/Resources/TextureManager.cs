/*
 * Loads image files into OpenGL textures through the DevIL libraries. The constructor initializes
 * IL, ILU and ILUT with OpenGL as the renderer and registers read callbacks that serve DevIL's
 * file access from the engine's FileSystem. Each stream opened by FileOpen is kept in _FileHandles
 * under a random handle until FileClose removes it. _Load turns a file into a Texture and records
 * its size, and LoadExt turns on mipmap building for a single load.
 */
using System;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Security;
using System.Runtime.InteropServices;
using System.IO;

using Tao.DevIl;

using CRUISE.Rendering;
using CRUISE.IO;

namespace CRUISE.Resources
{
    [SuppressUnmanagedCodeSecurity()]
    public class TextureManager : ResourceManager<Texture>
    {
        /// <summary>
        /// These are held in fields so the delegates handed to native code stay reachable and are
        /// not collected while DevIL may still call them.
        /// </summary>
        Il.fOpenRProc pOpen;
        Il.fCloseRProc pClose;
        Il.fEofProc pEof;
        Il.fGetcProc pGetC;
        Il.fReadProc pRead;
        Il.fSeekRProc pSeek;
        Il.fTellRProc pTell;

        bool _GenerateMipmaps = false;

        /// <summary>
        /// The file handles loaded by Il.LoadImage()
        /// </summary>
        private Dictionary<IntPtr, Stream> _FileHandles = new Dictionary<IntPtr, Stream>();

        /// <summary>
        /// All of the textures loaded from the application
        /// </summary>
        private Dictionary<string, Texture> _Textures = new Dictionary<string, Texture>();

        /// <summary>
        /// Initializes the TextureManager and native DevIL libraries.
        /// </summary>
        public TextureManager()
        {
            // Older native libraries only produce console warnings, and initialization goes ahead
            // either way.
            if (Il.ilGetInteger(Il.IL_VERSION_NUM) < Il.IL_VERSION ||
                Ilu.iluGetInteger(Ilu.ILU_VERSION_NUM) < Ilu.ILU_VERSION ||
                Ilut.ilutGetInteger(Ilut.ILUT_VERSION_NUM) < Ilut.ILUT_VERSION)
            {
                System.Console.WriteLine("*** Your DevIL native libraries are older than what Tao.DevIl supports, get the latest DevIL native libraries. ***");
                System.Console.WriteLine("Your DevIL native IL version: {0}.  Tao.DevIl's IL version: {1}.", Il.ilGetInteger(Il.IL_VERSION_NUM), Il.IL_VERSION);
                System.Console.WriteLine("Your DevIL native ILU version: {0}.  Tao.DevIl's ILU version: {1}.", Ilu.iluGetInteger(Ilu.ILU_VERSION_NUM), Ilu.ILU_VERSION);
                System.Console.WriteLine("Your DevIL native ILUT version: {0}.  Tao.DevIl's ILUT version: {1}.", Ilut.ilutGetInteger(Ilut.ILUT_VERSION_NUM), Ilut.ILUT_VERSION);
            }

            Il.ilInit();
            Ilu.iluInit();
            Ilut.ilutInit();
            Ilut.ilutRenderer(Ilut.ILUT_OPENGL);


            pOpen = new Il.fOpenRProc(this.FileOpen);
            pClose = new Il.fCloseRProc(this.FileClose);
            pEof = new Il.fEofProc(this.FileEof);
            pGetC = new Il.fGetcProc(this.FileGetC);
            pRead = new Il.fReadProc(this.FileRead);
            pSeek = new Il.fSeekRProc(this.FileSeek);
            pTell = new Il.fTellRProc(this.FilePosition);

            // Register the callback functions
            Il.ilSetRead(pOpen, pClose, pEof, pGetC, pRead, pSeek, pTell);
        }


        /// <summary>
        /// Draws random values until one is not already a key, so no two open streams share a
        /// handle.
        /// </summary>
        private IntPtr GetNewHandle()
        {
            IntPtr p = new IntPtr(_Rand.Next());

            while (_FileHandles.ContainsKey(p))
            {
                p = new IntPtr(_Rand.Next());
            }
            return p;
        }

        protected override Texture _Load(string filename)
        {
            Texture T = Texture.FromTexID(Ilut.ilutGLLoadImage(filename), filename);
            if (_GenerateMipmaps)
            {
                Ilut.ilutGLBuildMipmaps();
            }
            // Width and height come from DevIL's current image, so these reads must come after the
            // load call.
            T.Width = Il.ilGetInteger(Il.IL_IMAGE_WIDTH);
            T.Height = Il.ilGetInteger(Il.IL_IMAGE_HEIGHT);

            return T;
        }

        #region Devil.NET I/O stuff 
        /// <summary>
        /// Returns IntPtr.Zero when no FileSystem has the file; otherwise the opened stream is
        /// stored under a fresh handle.
        /// </summary>
        private IntPtr FileOpen(string file)
        {
            FileSystem f = FileSystem.FindFile(file);

            if (f == null)
            {
                return IntPtr.Zero;
            }
            Stream s = f.Open(file, FileMode.Open);
            IntPtr p = this.GetNewHandle();
            _FileHandles[p] = s;
            return p;
        }

        /// <summary>
        /// Closes the stream before dropping its entry; a handle that is not in the table throws
        /// KeyNotFoundException.
        /// </summary>
        private void FileClose(IntPtr handle)
        {
            _FileHandles[handle].Close();
            _FileHandles.Remove(handle);
        }

        private bool FileEof(IntPtr handle)
        {
            return ((_FileHandles[handle].Length == _FileHandles[handle].Position) ? true : false);
        }

        /// <summary>
        /// ReadByte gives -1 at the end of the stream, the same value getc returns at EOF.
        /// </summary>
        private int FileGetC(IntPtr handle)
        {
            return _FileHandles[handle].ReadByte();
        }

        private int FileRead(IntPtr data, int size, int count, IntPtr handle)
        {
            // Example: size 4 and count 3 ask for 12 bytes; if the stream yields 10, count becomes
            // 10 and the call returns 2.
            int byteSize = size * count;
            byte[] buffer = new byte[byteSize];

            count = _FileHandles[handle].Read(buffer, 0, byteSize);
            if (count > 0)
            {
                System.Runtime.InteropServices.Marshal.Copy(buffer, 0, data, byteSize);
            }

            // Like fread, the result counts whole items of size bytes, and is 0 when size is.
            return size > 0 ? count / size : 0;
        }

        private int FileSeek(IntPtr handle, int bytes, int mode)
        {
            // The mode is cast straight to SeekOrigin, whose values 0, 1 and 2 match C's SEEK_SET,
            // SEEK_CUR and SEEK_END; the new position is returned as an int.
            _FileHandles[handle].Seek(bytes, (SeekOrigin)mode);
            return (int)_FileHandles[handle].Position;
        }

        private int FilePosition(IntPtr handle)
        {
            return (int)_FileHandles[handle].Position;
        }

        #endregion

        /// <summary>
        /// The flag is on only while Load runs and is cleared afterward, so later plain loads build
        /// no mipmaps.
        /// </summary>
        public Texture LoadExt(string filename, bool buildmipmaps)
        {
            _GenerateMipmaps = buildmipmaps;
            Texture t = Load(filename);
            _GenerateMipmaps = false;
            return t;
        }
    }
}
