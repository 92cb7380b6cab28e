/*
 * Gives each test a fresh folder served by its own LocalFileSystem, then drives the static
 * FileSystem lookup (EasyOpen, FindFile), LocalFileSystem.Open in each FileMode, FileInfo's
 * parsing of an XML file description and the EntityManager's loader chain. Parsing calls go
 * through Within so a parse that never returns fails the test instead of stalling the run. Because
 * the registry of file systems is static and shared, the EasyOpen test makes the other writeable
 * systems read-only, and Dispose undoes both that and this test's registration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using CRUISE.IO;
using CRUISE.Rendering.Entities;
using CRUISE.Resources;
using Xunit;
using FileInfo = CRUISE.IO.FileInfo;

namespace CRUISE.Tests
{
    /// <summary>
    /// Each test registers a LocalFileSystem over its own temporary folder; Dispose takes it out
    /// of the static registry again and deletes the folder.
    /// </summary>
    public class FileSystemTests : IDisposable
    {
        /// <summary>
        /// A GUID per instance keeps each test's folder apart from every other test's folder and
        /// from folders left behind.
        /// </summary>
        private readonly string _Folder = Path.Combine(Path.GetTempPath(), "cruise-fs-" + Guid.NewGuid().ToString("N"));
        private readonly LocalFileSystem _System;
        /// <summary>
        /// Systems the EasyOpen test made read-only, kept so Dispose can make them writeable again;
        /// only systems that were writeable are added.
        /// </summary>
        private readonly List<FileSystem> _Others = new List<FileSystem>();

        public FileSystemTests()
        {
            _System = new LocalFileSystem(_Folder);
        }

        public void Dispose()
        {
            // The other systems are restored before this one leaves the registry, so later tests
            // find the same writeable set.
            foreach (FileSystem fs in _Others)
                fs.Writeable = true;
            ((List<FileSystem>)typeof(FileSystem).GetField("_FileSystems", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Remove(_System);
            // Recursive, since the tests leave subfolders such as sub, new and parts.
            Directory.Delete(_Folder, true);
        }

        private static string Read(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// Runs f on another thread, failing rather than hanging when it does not return.
        /// </summary>
        private static T Within<T>(Func<T> f)
        {
            Task<T> task = Task.Run(f);
            // Ten seconds; if f threw, reading Result rethrows its exception wrapped in an
            // AggregateException.
            Assert.True(task.Wait(10000), "did not finish");
            return task.Result;
        }

        [Fact]
        public void EasyOpenCreatesFindsAndOpensFilesInEachMode()
        {
            // Only this test's system may take new files.
            foreach (FileSystem fs in FileSystem.AllFileSystems)
                if (fs != _System && fs.Writeable)
                {
                    // With the others read-only, a file EasyOpen creates can land only in this
                    // test's folder, which the next asserts check on disk.
                    fs.Writeable = false;
                    _Others.Add(fs);
                }

            using (StreamWriter w = new StreamWriter(FileSystem.EasyOpen("sub/a.txt", FileMode.Create)))
                w.Write("one");
            // Create made the missing sub folder as well as the file.
            Assert.True(File.Exists(Path.Combine(_Folder, "sub", "a.txt")));
            Assert.Same(_System, FileSystem.FindFile("sub/a.txt"));
            Assert.True(_System.Exists("sub/a.txt"));
            // A missing file gives null from both lookup and open rather than an exception.
            Assert.Null(FileSystem.FindFile("sub/none.txt"));
            Assert.Null(FileSystem.EasyOpen("sub/none.txt", FileMode.Open));

            // Append writes after the existing text, so reading back gives onetwo.
            using (StreamWriter w = new StreamWriter(FileSystem.EasyOpen("sub/a.txt", FileMode.Append)))
                w.Write("two");
            Assert.Equal("onetwo", Read(FileSystem.EasyOpen("sub/a.txt", FileMode.Open)));
            // Truncate empties the file; the stream is closed at once because only the empty
            // result matters.
            FileSystem.EasyOpen("sub/a.txt", FileMode.Truncate).Close();
            Assert.Equal("", Read(FileSystem.EasyOpen("sub/a.txt", FileMode.Open)));

            using (StreamWriter w = new StreamWriter(FileSystem.EasyOpen("b.txt", FileMode.CreateNew)))
                w.Write("new");
            // OpenOrCreate opens an existing file without clearing it, and on the missing c.txt it
            // creates the file.
            Assert.Equal("new", Read(FileSystem.EasyOpen("b.txt", FileMode.OpenOrCreate)));
            FileSystem.EasyOpen("c.txt", FileMode.OpenOrCreate).Close();
            Assert.True(File.Exists(Path.Combine(_Folder, "c.txt")));
        }

        [Fact]
        public void LocalFileSystemOpensAMissingFileOnlyInModesThatCreate()
        {
            // Each creating mode writes a differently named file into the new folder, which does
            // not exist yet, so four files result.
            foreach (FileMode mode in new[] { FileMode.Create, FileMode.CreateNew, FileMode.OpenOrCreate, FileMode.Append })
                _System.Open("new/" + mode + ".txt", mode).Close();
            Assert.Equal(4, Directory.GetFiles(Path.Combine(_Folder, "new")).Length);
            // Open and Truncate need the file to exist, so both return null for a missing one.
            Assert.Null(_System.Open("none.txt", FileMode.Open));
            Assert.Null(_System.Open("none.txt", FileMode.Truncate));
        }

        /// <summary>
        /// Two versions with the second current; one Permission sits inside version 2 and one at
        /// file level, so the parse must give each element to the right owner.
        /// </summary>
        private const string Description =
            "<?xml version=\"1.0\"?>\n" +
            "<File Name=\"info.xml\" Type=\"model\" CurrentVersion=\"2\">\n" +
            "  <Version Number=\"1\" Size=\"10\" MD5=\"aa\"></Version>\n" +
            "  <Version Number=\"2\" Size=\"20\" MD5=\"bb\">\n" +
            "    <Permission Name=\"read\" Value=\"all\"></Permission>\n" +
            "  </Version>\n" +
            "  <MetaData Name=\"author\" Value=\"Ann\"></MetaData>\n" +
            "  <Permission Name=\"write\" Value=\"owner\"></Permission>\n" +
            "</File>\n";

        private static void AssertDescription(FileInfo nfo)
        {
            Assert.Equal("info.xml", nfo.FileName);
            Assert.Equal("model", nfo.Type);
            Assert.Equal(2, nfo.Versions.Length);
            // Size 20 shows CurrentVersion picked version 2, not the first one listed.
            Assert.Equal(20, nfo.CurrentVersion.Size);
            Assert.Equal("read", nfo.CurrentVersion.Permissions[0].Name);
            Assert.Equal("Ann", nfo.MetaData[0].Value);
            // Exactly one file-level metadata entry and permission: the permission nested in
            // version 2 must not leak to the file.
            Assert.Single(nfo.MetaData);
            Assert.Equal("owner", Assert.Single(nfo.Permissions).Value);
        }

        [Fact]
        public void GetFileInfoParsesTheDescriptionAndCallsBack()
        {
            File.WriteAllText(Path.Combine(_Folder, "info.xml"), Description);
            Directory.CreateDirectory(Path.Combine(_Folder, "parts"));
            // The same description under a subfolder shows that the callback receives the path
            // asked for.
            File.WriteAllText(Path.Combine(_Folder, "parts", "info.xml"), Description);
            List<string> calls = new List<string>();
            FileInfo found = null;
            Within(() =>
            {
                _System.GetFileInfo("info.xml", (name, nfo) => { calls.Add(name); found = nfo; });
                // A missing file still calls back, with null info.
                _System.GetFileInfo("none.xml", (name, nfo) => calls.Add(name + (nfo == null ? ":null" : "")));
                // Found under the name asked for, not the Name inside the description.
                _System.GetFileInfo("parts/info.xml", (name, nfo) => calls.Add(name + ":" + nfo.FileName));
                // Asking for the same path again calls back again.
                _System.GetFileInfo("parts/info.xml", (name, nfo) => calls.Add("again"));
                return 0;
            });
            // Comparing in order means every callback had run, in request order, before the worker
            // returned.
            Assert.Equal(new[] { "info.xml", "none.xml:null", "parts/info.xml:info.xml", "again" }, calls);
            AssertDescription(found);
            AssertDescription(Within(() => _System.LocalGetFileInfo("info.xml")));

            // Self-closing elements end where they start; input without a File element throws.
            FileInfo brief = Within(() => Parse("<File Name=\"b\" Type=\"t\" CurrentVersion=\"2\"><Version Number=\"1\" Size=\"1\"/>" +
                "<MetaData Name=\"m\"/><Permission Name=\"p\"/><Version Number=\"2\" Size=\"2\"><MetaData Name=\"n\"/></Version></File>"));
            // Version 1 closes itself, so the MetaData m and Permission p after it belong to the
            // file; version 2's child MetaData n belongs to that version.
            Assert.Equal(2, brief.Versions.Length);
            Assert.Equal("n", Assert.Single(brief.CurrentVersion.MetaData).Name);
            Assert.Equal("m", Assert.Single(brief.MetaData).Name);
            Assert.Equal("p", Assert.Single(brief.Permissions).Name);
            // A version without permissions gives an empty array, not null, and a self-closing
            // File gives an empty array of versions.
            Assert.Empty(Within(() => Parse("<File Name=\"c\" Type=\"t\" CurrentVersion=\"1\"><Version Number=\"1\" Size=\"1\"/></File>")).CurrentVersion.Permissions);
            Assert.Empty(Within(() => Parse("<File Name=\"e\" Type=\"t\" CurrentVersion=\"1\"/>")).Versions);
            Within(() => Assert.ThrowsAny<Exception>(() => Parse("<Other/>")));
            XmlTextReader reader = new XmlTextReader(new StringReader("<a><Permission Name=\"p\"/><b/></a>"));
            // Two reads move from <a> onto the self-closing Permission element.
            reader.Read();
            reader.Read();
            Within(() => { new Permission(reader).Parse(reader); return 0; });
            // Parsing a self-closing Permission leaves the reader on it, not on the <b/> that
            // follows.
            Assert.Equal("Permission", reader.Name);
        }

        private static FileInfo Parse(string text)
        {
            FileInfo nfo = new FileInfo();
            // The text is fed as UTF-8 bytes in a MemoryStream, as a file's content would be.
            nfo.Parse(new MemoryStream(Encoding.UTF8.GetBytes(text)));
            return nfo;
        }

        private class TextEntity : Entity
        {
            public string Text;
        }

        private class TextLoader : EntityLoader
        {
            public TextLoader() : base(".txt")
            {
            }

            /// <summary>
            /// Reads the whole stream as text, so a stream already unpacked by a wrapping loader
            /// comes out as plain text.
            /// </summary>
            public override Entity Load(Stream stream)
            {
                return new TextEntity { Text = new StreamReader(stream).ReadToEnd() };
            }
        }

        [Fact]
        public void EntityManagerLoadsByExtensionThroughGZip()
        {
            // The writer is disposed before the GZipStream, which flushes the text into the
            // compressed file.
            using (GZipStream gz = new GZipStream(File.Create(Path.Combine(_Folder, "packed.txt.gz")), CompressionMode.Compress))
            using (StreamWriter w = new StreamWriter(gz))
                w.Write("packed text");
            File.WriteAllText(Path.Combine(_Folder, "plain.txt"), "plain text");

            EntityManager manager = new EntityManager();
            TextLoader text = new TextLoader();
            manager.AddLoader(text);
            // The .gz loader is given the text loader, so packed.txt.gz is unpacked and then read
            // as text; plain.txt goes straight to the text loader.
            manager.AddLoader(new GZipCompressionLoader(".gz", text));
            Assert.Equal("packed text", ((TextEntity)manager.Load("packed.txt.gz")).Text);
            Assert.Equal("plain text", ((TextEntity)manager.Load("plain.txt")).Text);
        }
    }
}
