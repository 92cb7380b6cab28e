/*
 * Declares callback signatures for handing over an opened file's stream, its FileInfo, or whether
 * it exists, plus an enum of operation kinds.
 */
namespace CRUISE.IO
{
    using System;
    using System.IO;

    public delegate void FileOpenedDelegate(String Filename, String Type, Stream file);
    public delegate void FileInfoDelegate(String Filename, FileInfo FileInfo);
    public delegate void FileExsistsDelegate(string Filename, bool Exsists);

    public enum FileOperationType
    {
        Open, Opened, Exsists, DoesNotExsist, DoesExsist, ReadFileData
    }
}
