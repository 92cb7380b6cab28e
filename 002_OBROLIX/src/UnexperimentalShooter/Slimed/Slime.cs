/*
 * Slime reacts to collisions. Bullets shrink it and score points, it absorbs a slime of the same
 * size or smaller, and touching the player costs both size and points. It starts with radius 0.1
 * and speed 0.05.
 */
using System;
using CRUISE.Math3D;
using CRUISE.Rendering;

namespace OBROLIX.UnexperimentalShooter.Slimed
{
    public class Slime : GameObject
    {
        public Slime()
        {
            _Color = new Color(0, 1, 0);
            _Radius = .1f;
            _Speed = 1 * 0.05f;
        }
        public override void Collide(GameObject gameObject, ObjectRenderer renderer)
        {
            if (gameObject is Bullet)
            {
                // Each hit removes one bullet radius, 0.005, so a new slime dies after about 18
                // hits and adds 10 more points.
                _Radius -= gameObject._Radius;
                Game.Score++;
                if (_Radius <= .01)
                {
                    renderer.Kill(this);
                    Game.Score += 10;
                }
            }
            if (gameObject is Slime)
            {
                if (_Radius >= gameObject._Radius)
                {
                    // Total area is kept: two slimes of radius 0.1 merge into one of radius √0.02
                    // ≈ 0.141.
                    float area = (float)Math.PI * _Radius * _Radius + (float)Math.PI * gameObject._Radius * gameObject._Radius;
                    _Radius = (float)Math.Sqrt(area / (float)Math.PI);
                    renderer.Kill(gameObject);
                }
            }
            if (gameObject is Player)
            {
                // Applies on every frame of contact.
                _Radius -= .01f;
                Game.Score-=10;
                if (_Radius <= .01)
                {
                    renderer.Kill(this);
                }
            }
        }
    }
}
