/*
 * Base for loaders that turn a stream into an Entity; each loader is tagged with the file
 * extension it handles, and subclasses implement Load.
 */
using System.IO;
using CRUISE.Rendering.Entities;

namespace CRUISE.Resources
{
    public abstract class EntityLoader
    {
        protected string _FileExtension;

        public EntityLoader(string FileExtension)
        {
            _FileExtension = FileExtension;
        }

        public string FileExtension
        {
            get { return _FileExtension; }
        }

        public abstract Entity Load(Stream stream);
    }
}
