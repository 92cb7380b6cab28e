using System.Collections.Generic;
using System.Threading.Tasks;
using CRUISE.Math3D;
using CRUISE.Physics;
using Xunit;

namespace CRUISE.Tests
{
    public class PhysicsTests
    {
        private class Gravity : IForce
        {
            public List<float> Steps = new List<float>();

            public void Update(PhysicsObject obj, float timestep)
            {
                Steps.Add(timestep);
                obj.Velocity += new Vector(0, 0, -10) * timestep;
            }
        }

        private static PhysicsObject Body(Vector location, Vector velocity)
        {
            PhysicsObject body = new PhysicsObject(new MoveableObject { Location = location, BoundsRadius = 1 });
            body.Velocity = velocity;
            return body;
        }

        // Their boxes overlap while their spheres, 1.6 * sqrt(2) apart, do not yet touch.
        private static readonly float MeetTime = 1.6f - (float)System.Math.Sqrt(2);

        [Fact]
        public void SimulationStepsToTheFirstContactAndAppliesForces()
        {
            Simulation simulation = new Simulation();
            Gravity gravity = new Gravity();
            simulation.GlobalForces.Add(gravity);
            PhysicsObject a = Body(Vector.Zero, Vector.Zero);
            PhysicsObject b = Body(new Vector(1.6f, 1.6f, 0), new Vector(-1, -1, 0));
            simulation.Add(a);
            simulation.Add(b);

            simulation.Run(1);

            Assert.Equal(MeetTime, gravity.Steps[0], 4);
            Assert.Equal(MeetTime, gravity.Steps[1], 4);
            float total = 0;
            for (int i = 0; i < gravity.Steps.Count; i += 2)
                total += gravity.Steps[i];
            Assert.Equal(1, total, 4);
            MathTests.Near(new Vector(0.6f, 0.6f, b.Location.Z), b.Location);
            Assert.Equal(-10, b.Velocity.Z, 4);
            Assert.Equal(a.Location.Z, b.Location.Z);

            // Touching after the first sub-step within float rounding; Run must still end.
            simulation = new Simulation();
            simulation.Add(Body(Vector.Zero, Vector.Zero));
            PhysicsObject e = Body(new Vector(1.5f, 1.5f, 0), new Vector(-3, -1.5f, 0));
            e.BoundsRadius = 0.75f;
            simulation.Add(e);
            Assert.True(Task.Run(() => simulation.Run(1)).Wait(10000), "Run did not end");
        }

        [Fact]
        public void IntersectTimeIsWhenTheBoundingSpheresFirstTouch()
        {
            PhysicsObject a = Body(Vector.Zero, new Vector(1, 0, 0));
            Assert.Equal(4, a.GetIntersectTime(Body(new Vector(10, 0, 0), new Vector(-1, 0, 0))), 4);
            Assert.Equal(MeetTime, Body(Vector.Zero, Vector.Zero).GetIntersectTime(Body(new Vector(1.6f, 1.6f, 0), new Vector(-1, -1, 0))), 4);
            Assert.True(float.IsNaN(a.GetIntersectTime(Body(new Vector(-10, 0, 0), new Vector(-1, 0, 0)))));
            Assert.True(float.IsNaN(a.GetIntersectTime(Body(new Vector(10, 5, 0), new Vector(-1, 0, 0)))));
            Assert.True(float.IsNaN(a.GetIntersectTime(Body(new Vector(1, 0, 0), new Vector(-1, 0, 0)))));
        }
    }
}
