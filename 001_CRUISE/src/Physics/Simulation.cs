/*
 * Advances physics objects over a time step in sub-steps, each ending at the earliest predicted
 * contact. Each sub-step asks the broadphase for overlapping pairs and finds the soonest
 * intersection time within the remaining time. It then moves every non-resting object by that much
 * under the global forces, updates each moved object's broadphase box, and activates both objects
 * of each pair that meets at that time. Add registers an object in both the object list and the
 * broadphase.
 */
using System.Collections.Generic;
using CRUISE.Math3D;
using CRUISE.Math3D.SpatialPartitioning;

namespace CRUISE.Physics
{
    public class Simulation
    {
        public void Run(float timestep)
        {
            for (float i = 0; i < timestep; )
            {
                float t = timestep - i;
                IList<SortAndSweep<PhysicsObject>.OverlapResult> overlaps = _Broadphase.GetOverlaps();
                // Times at or after the remaining time are ignored, so with no earlier contact the
                // sub-step covers all of it and the loop ends; a pair meeting exactly at that time
                // is still collected and activated.
                float earliest = t;
                List<SortAndSweep<PhysicsObject>.OverlapResult> earlies = new List<SortAndSweep<PhysicsObject>.OverlapResult>();
                foreach (SortAndSweep<PhysicsObject>.OverlapResult overlap in overlaps)
                {
                    float tmin = overlap.Left.GetIntersectTime(overlap.Right);
                    if (!float.IsNaN(tmin))
                    {
                        if (tmin < earliest)
                        {
                            earliest = tmin;
                            earlies.Clear();
                            earlies.Add(overlap);
                        }
                        else if (tmin == earliest)
                        {
                            earlies.Add(overlap);
                        }
                    }
                }
                foreach (PhysicsObject obj in _Objects)
                {
                    if (!obj.Resting)
                    {
                        foreach (IForce force in _GlobalForces)
                        {
                            // Forces update before the object's own Update, and the broadphase box
                            // is refreshed after it, so the next GetOverlaps sees the moved boxes.
                            force.Update(obj, earliest);
                        }
                        obj.Update(earliest);
                        _Broadphase.Update(obj, obj.AABB);
                    }
                }
                foreach (SortAndSweep<PhysicsObject>.OverlapResult earlyoverlap in earlies)
                {
                    earlyoverlap.Left.Activate();
                    earlyoverlap.Right.Activate();
                }
                // A pair that already touches gives NaN, not zero, so each sub-step moves i on.
                i += earliest;
            }
        }

        public void Add(PhysicsObject obj)
        {
            _Objects.Add(obj);
            _Broadphase.Add(obj, obj.AABB);
        }

        public void Add(MoveableObject obj)
        {
            Add(new PhysicsObject(obj));
        }

        SortAndSweep<PhysicsObject> _Broadphase = new SortAndSweep<PhysicsObject>();
        List<PhysicsObject> _Objects = new List<PhysicsObject>();

        List<IForce> _GlobalForces = new List<IForce>();
        public List<IForce> GlobalForces
        {
            get { return _GlobalForces; }
        }

        bool _Pause = false;
        public bool Pause
        {
            get { return _Pause; }
            set { _Pause = value; }
        }

        float _Speed = 1.0f;
        public float Speed
        {
            get { return _Speed; }
            set { _Speed = value; }
        }
    }
}
