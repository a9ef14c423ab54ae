/*
 * Moves a float, color, vector or rotation part of the way toward a target, by a fraction that
 * grows with elapsed time times speed and shrinks as the damping factor grows. All four overloads
 * compute that fraction the same way and differ only in how they interpolate.
 */
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Damping functions.
    /// </summary>
    public static class Damping
    {
        public static float Damp(float source, float target, float factor, float dt, float speed = 1f)
        {
            // The fraction is x/(x+factor) with x = dt*speed; dt 0.02 and factor 0.1 give
            // 0.02/0.12, about 0.17 of the gap closed. A zero or negative x returns source
            // unchanged, and factor 0 jumps straight to target.
            float a = dt * speed < float.Epsilon
                      ? 0
                      : dt * speed / (dt * speed + factor);

            return Mathf.Lerp(source, target, a);
        }

        public static Color Damp(Color source, Color target, float factor, float dt, float speed = 1f)
        {
            float a = dt * speed < float.Epsilon
                      ? 0
                      : dt * speed / (dt * speed + factor);

            return Color.Lerp(source, target, a);
        }


        public static Vector3 Damp(Vector3 source, Vector3 target, float factor, float dt, float speed = 1f)
        {
            float a = dt * speed < float.Epsilon 
                      ? 0
                      : dt * speed / (dt * speed + factor);

            return Vector3.Lerp(source, target, a);
        }

        public static Quaternion Damp(Quaternion source, Quaternion target, float factor, float dt, float speed = 1f)
        {
            float a = dt * speed < float.Epsilon
                      ? 0
                      : dt * speed / (dt * speed + factor);

            // Slerp follows the arc between the two rotations rather than a straight line.
            return Quaternion.Slerp(source, target, a);
        }
    }
}
