/*
 * Loads an entity by picking the loader registered for the file's extension and handing it an
 * opened stream, which is closed afterwards.
 */
using System.Collections.Generic;
using CRUISE.IO;
using System.IO;
using CRUISE.Rendering.Entities;

namespace CRUISE.Resources
{
    public class EntityManager : ResourceManager<Entity>
    {
        private Dictionary<string, EntityLoader> _Loaders = new Dictionary<string,EntityLoader>();

        public void AddLoader(EntityLoader Loader, string FileExtension)
        {
            // A later loader for the same extension replaces the earlier one.
            _Loaders[FileExtension] = Loader;
        }

        public void AddLoader(EntityLoader Loader)
        {
            AddLoader(Loader, Loader.FileExtension);
        }

        protected override Entity _Load(string filename)
        {
            FileSystem fs = FileSystem.FindFile(filename);
            // Path.GetExtension keeps the leading dot, so "model.obj" gives ".obj"; loaders must
            // be registered with the dot and in the same letter case.
            string FileExtension = Path.GetExtension(filename);
            Stream io = fs.Open(filename, FileMode.Open);
            // An extension with no loader throws, and the stream is closed all the same.
            Entity entity;
            try
            {
                entity = _Loaders[FileExtension].Load(io);
            }
            finally
            {
                io.Close();
            }
            return entity;
        }
    }
}
