using System.Collections.Generic;

namespace CRUISE.Math3D.SpatialPartitioning
{
    /// <summary>
    /// A spatial index of objects by their bounding boxes.
    /// </summary>
    public interface PartitionMethod<T>
    {
        /// <summary>
        /// Stores the object under the given bounds.
        /// </summary>
        void Add(T obj, AABB bounds);

        /// <summary>
        /// The objects whose bounds overlap the given box.
        /// </summary>
        List<T> Query(AABB bounds);
    }
}
