/*
 * Reads gzip-compressed entities: the loader registers under the compressed file's extension and
 * hands the wrapped loader a decompressing view of the input stream, so that loader sees plain
 * bytes.
 */
using CRUISE.Resources;
using CRUISE.Rendering.Entities;
using System.IO;
using System.IO.Compression;

namespace CRUISE.IO
{
    public class GZipCompressionLoader : EntityLoader
    {
        string _ZipExtension;
        EntityLoader _RealLoader;
        public GZipCompressionLoader(string zipextension, EntityLoader subloader)
            :base(zipextension)
        {
            _ZipExtension = zipextension;
            _RealLoader = subloader;
        }

        #region EntityLoader Members

        public override Entity Load(Stream stream)
        {
            return _RealLoader.Load(new GZipStream(stream, CompressionMode.Decompress));
        }

        #endregion
    }
}
