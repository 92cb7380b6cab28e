/*
 * Defines a callback-based file store and a process-wide registry of every store that has been
 * constructed. Subclasses implement Exists and Open by invoking the given delegate, possibly
 * later. The Open(string, FileMode) and Exists(string) wrappers block the calling thread until
 * that delegate fires, and EasyOpen and FindFile search the registry in construction order.
 * GetFileInfo chains Exists, Open and FileInfo.Parse through callbacks and groups callers waiting
 * on the same file name. LocalFileSystem implements a store over a directory on disk and answers
 * each callback before returning.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;

namespace CRUISE.IO
{
    public abstract class FileSystem
    {
        /// <summary>
        /// Checks if the given file exists.
        /// </summary>
        /// <param name="Filename">The file to check.</param>
        /// <param name="handler">The callback.</param>
        public abstract void Exists(string Filename, FileExsistsDelegate handler);

        /// <summary>
        /// Opens the given file.
        /// </summary>
        /// <param name="Filename">The file to open.</param>
        /// <param name="mode">The file mode.</param>
        /// <param name="fileOpenedDelegate">The callback</param>
        public abstract void Open(string Filename, FileMode mode, FileOpenedDelegate fileOpenedDelegate);

        /// <summary>
        /// Filled by the base constructor, so every instance of any subclass is registered; no code
        /// here removes entries.
        /// </summary>
        private static List<FileSystem> _FileSystems = new List<FileSystem>();
        public static FileSystem[] AllFileSystems
        {
            get
            {
                return _FileSystems.ToArray();
            }
        }

        private bool _Writeable;
        public bool Writeable
        {
            get { return _Writeable; }
            set { _Writeable = value; }
        }

        private Dictionary<string, List<FileInfoDelegate>> _FileInfoDelegates = new Dictionary<string, List<FileInfoDelegate>>();
        public FileSystem()
        {
            _FileSystems.Add(this);
        }

        /// <summary>
        /// Picks a store by mode: modes that need an existing file use the first registered store
        /// that reports the file, and modes that may create it use the first store marked
        /// Writeable. Example: with a read-only store registered before a LocalFileSystem, Create
        /// goes to the LocalFileSystem. Returns null when no store qualifies.
        /// </summary>
        public static Stream EasyOpen(string Filename, FileMode mode)
        {
            FileSystem system = null;
            switch (mode)
            {
                case FileMode.Open:
                case FileMode.Truncate:
                case FileMode.Append:
                    system = FindFile(Filename);
                    break;
                case FileMode.Create:
                case FileMode.CreateNew:
                case FileMode.OpenOrCreate:
                    foreach (FileSystem fs in FileSystem.AllFileSystems)
                    {
                        if(fs.Writeable)
                        {
                            system = fs;
                            break;
                        }
                    }
                    break;
            }

            if (system == null)
                return null;

            return system.Open(Filename, mode);
        }

        /// <summary>
        /// Turns the callback-based Open into a blocking call. If the store calls back before Open
        /// returns, Set happens before WaitOne, and the AutoResetEvent stays signalled, so WaitOne
        /// returns at once instead of hanging.
        /// </summary>
        private class OpenWaiting
        {
            AutoResetEvent Event;
            Stream Stream;
            public static Stream Open(FileSystem fs, string Filename, FileMode mode)
            {
                OpenWaiting wait = new OpenWaiting();
                wait.Event = new AutoResetEvent(false);
                wait.Event.Reset();
                fs.Open(Filename, mode, wait._FileOpened);
                wait.Event.WaitOne();
                return wait.Stream;
            }

            void _FileOpened(string filename, string filetype, Stream str)
            {
                Stream = str;
                Event.Set();
            }
        }

        /// <summary>
        /// Same blocking pattern as OpenWaiting, applied to Exists.
        /// </summary>
        private class ExsistsWaiting
        {
            AutoResetEvent Event;
            bool ret;
            public static bool Exists(FileSystem fs, string Filename)
            {
                ExsistsWaiting wait = new ExsistsWaiting();
                wait.Event = new AutoResetEvent(false);
                wait.Event.Reset();
                fs.Exists(Filename, wait._FileExists);
                wait.Event.WaitOne();
                return wait.ret;
            }

            void _FileExists(string filename, bool exists)
            {
                ret = exists;
                Event.Set();
            }
        }

        /// <summary>
        /// Only the first request for a file name starts the Exists/Open chain; requests made while
        /// that chain is pending join the list and are answered by the same parse. The list is
        /// stored before Exists is called because a store that calls back at once finishes the
        /// whole chain, and looks the entry up, before this method returns.
        /// </summary>
        public void GetFileInfo(string filename, FileInfoDelegate handler)
        {
            if (!_FileInfoDelegates.ContainsKey(filename))
            {
                _FileInfoDelegates[filename] = new List<FileInfoDelegate>();
                _FileInfoDelegates[filename].Add(handler);
                Exists(filename, GetFileInfoFileExsists);
                return;
            }

            _FileInfoDelegates[filename].Add(handler);
        }

        private void GetFileInfoFileExsists(string filename, bool result)
        {
            // A missing file answers every waiting handler with a null FileInfo.
            if (!result)
            {
                HandleFileInfoDelegate(filename, null);
                return;
            }

            Open(filename, FileMode.Open, GetFileInfoFileOpen);
        }

        /// <summary>
        /// Runs on whatever thread the store calls back on; the stream is closed once parsing is
        /// done.
        /// </summary>
        private void GetFileInfoFileOpen(string filename, string filetype, Stream str)
        {
            FileInfo nfo = new FileInfo();
            nfo.Parse(str);
            str.Close();
            HandleFileInfoDelegate(filename, nfo);
        }

        /// <summary>
        /// Removing the entry after the calls lets the next GetFileInfo for that name start a new
        /// read instead of joining a list nobody will answer.
        /// </summary>
        private void HandleFileInfoDelegate(string filename, FileInfo nfo)
        {
            if (_FileInfoDelegates.ContainsKey(filename))
            {
                foreach (FileInfoDelegate del in _FileInfoDelegates[filename])
                    del(filename, nfo);
                _FileInfoDelegates.Remove(filename);
            }
        }

        public Stream Open(string Filename, FileMode mode)
        {
            return FileSystem.OpenWaiting.Open(this, Filename, mode);
        }

        public bool Exists(string file)
        {
            return FileSystem.ExsistsWaiting.Exists(this, file);
        }

        /// <summary>
        /// Asks each registered store in turn, blocking on each answer, and returns the first that
        /// has the file, or null.
        /// </summary>
        public static FileSystem FindFile(string filename)
        {
            foreach(FileSystem fs in _FileSystems)
            {
                if(fs.Exists(filename))
                    return fs;
            }
            return null;
        }
    }

    /// <summary>
    /// Maps file names to paths under a root directory and answers each callback on the caller's
    /// thread before returning.
    /// </summary>
    public class LocalFileSystem : FileSystem
    {
        private string _Path;
        /// <summary>
        /// Creates the root directory if needed and marks the store writeable, so EasyOpen's create
        /// modes can choose it.
        /// </summary>
        public LocalFileSystem(string path)
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            _Path = path;
            Writeable = true;
        }

        public string Path
        {
            get { return _Path; }
        }

        private string Join(string file)
        {
            return System.IO.Path.Combine(Path, file);
        }

        #region FileSystem Members

        public override void Exists(string filename, FileExsistsDelegate handler)
        {
            handler(filename, LocalExsists(filename));
        }

        public bool LocalExsists(string filename)
        {
            string perfectpath = Join(filename);
            bool result = false;
            if (File.Exists(perfectpath))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// A missing file is an error only for Open and Truncate; every other mode may create the
        /// file, so missing parent directories are created first. Success reports an empty file
        /// type and the stream; failure reports "ERROR" and a null stream.
        /// </summary>
        public override void Open(string filename, FileMode mode, FileOpenedDelegate fileOpenedDelegate)
        {
            string perfectpath = Join(filename);
            if (File.Exists(perfectpath) || (mode != FileMode.Open && mode != FileMode.Truncate))
            {
                string fullpath = System.IO.Path.GetFullPath(Join(filename));
                if (!Directory.Exists(System.IO.Path.GetDirectoryName(fullpath)))
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fullpath));
                fileOpenedDelegate(filename, "", LocalOpen(filename, mode));
            }
            else
            {
                fileOpenedDelegate(filename, "ERROR", null);
            }
        }

        /// <summary>
        /// Hook used by LocalGetFileInfo so a subclass can return its own FileInfo subtype with
        /// overridden parsing.
        /// </summary>
        protected virtual FileInfo CreateFileInfo()
        {
            return new FileInfo();
        }

        /// <summary>
        /// FileMode.Append only allows write access, so asking for ReadWrite with it would throw;
        /// all other modes open read-write. FileShare.ReadWrite lets other readers and writers hold
        /// the file at the same time.
        /// </summary>
        public Stream LocalOpen(string filename, FileMode fileMode)
        {
            return File.Open(Join(filename), fileMode, fileMode == FileMode.Append ? FileAccess.Write : FileAccess.ReadWrite, FileShare.ReadWrite);
        }

        /// <summary>
        /// Reads and parses the description synchronously, bypassing the callback chain and the
        /// request grouping of GetFileInfo.
        /// </summary>
        public FileInfo LocalGetFileInfo(string filename)
        {
            FileInfo nfo = CreateFileInfo();
            nfo.Parse(Join(filename));
            return nfo;
        }

        #endregion
    }
}
