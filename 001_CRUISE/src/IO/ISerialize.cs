/*
 * Interface for objects that read and write their state through binary readers and writers.
 */
namespace CRUISE.IO
{
    using System.IO;

    public interface ISerialize
    {
        void Load(BinaryReader reader);

        void Save(BinaryWriter writer);
    }
}
