/*
 * Holds a plane vector as a value type, with the arithmetic the flow code uses: sum, difference,
 * negation, dot product, scaling and division by a number. Because a Point3F converts implicitly,
 * CamBam points can go straight into these operators and into any method that takes a Vector2D.
 */
using System;
using CamBam.Geom;

namespace Streamlines.Entities
{
    /// <summary>
    /// Plane vector of the flow solver; a CamBam point converts to it by dropping Z.
    /// </summary>
    public struct Vector2D
    {
        public double X;
        public double Y;

        public double Norm()
        {
            // This is the Euclidean length; for example, (3, 4) gives 5.
            return Math.Sqrt(X * X + Y * Y);
        }

        public static implicit operator Vector2D(Point3F p)
        {
            return new Vector2D() { X = p.X, Y = p.Y };
        }

        public static Vector2D operator +(Vector2D a, Vector2D b)
        {
            return new Vector2D() { X = a.X + b.X, Y = a.Y + b.Y };
        }

        public static Vector2D operator -(Vector2D a, Vector2D b)
        {
            return new Vector2D() { X = a.X - b.X, Y = a.Y - b.Y };
        }

        public static Vector2D operator -(Vector2D a)
        {
            return new Vector2D() { X = -a.X, Y = -a.Y };
        }

        // Dot product.
        public static double operator *(Vector2D a, Vector2D b)
        {
            return a.X * b.X + a.Y * b.Y;
        }

        /// <summary>
        /// Only the scalar-first form is defined, so write k * v rather than v * k.
        /// </summary>
        public static Vector2D operator *(double k, Vector2D a)
        {
            return new Vector2D() { X = k * a.X, Y = k * a.Y };
        }

        /// <summary>
        /// Dividing by zero gives infinities or NaN, not an exception.
        /// </summary>
        public static Vector2D operator /(Vector2D a, double k)
        {
            return new Vector2D() { X = a.X / k, Y = a.Y / k };
        }
    }
}
