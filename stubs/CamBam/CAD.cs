// Stand-in for CamBam's API (CamBam.CAD): CamBam is the host program and is not on this
// machine; only the members that the plug-in and the example call are here.
using System;
using System.Collections.Generic;
using System.Drawing;
using CamBam.Geom;

namespace CamBam.CAD
{
    public class Entity
    {
        public string Tag;
    }

    public class PolylineItem
    {
        public Point3F Point;
    }

    public enum RotationDirection { CW, CCW }

    public class Polyline : Entity
    {
        public List<PolylineItem> Points = new List<PolylineItem>();

        // A closed outline joins its last point back to its first.
        public bool Closed;

        public void Add(double x, double y, double z)
        {
            Points.Add(new PolylineItem() { Point = new Point3F() { X = x, Y = y, Z = z } });
        }

        // Counter-clockwise when the signed area (Y up) is positive.
        public RotationDirection Direction
        {
            get
            {
                double area = 0.0;
                for (int i = 0; i < Points.Count; i++)
                {
                    Point3F a = Points[i].Point;
                    Point3F b = Points[(i + 1) % Points.Count].Point;
                    area += a.X * b.Y - b.X * a.Y;
                }
                return area > 0 ? RotationDirection.CCW : RotationDirection.CW;
            }
        }

        public void Reverse()
        {
            Points.Reverse();
        }

        public Polyline[] ConvertToPolylines(bool unused)
        {
            Polyline copy = new Polyline() { Closed = Closed };
            foreach (PolylineItem item in Points) copy.Add(item.Point.X, item.Point.Y, item.Point.Z);
            return new Polyline[] { copy };
        }
    }

    // Corners in the order lower-left, lower-right, upper-right, upper-left.
    public class PolyRectangle : Polyline
    {
        public PolyRectangle(Point3F lowerLeft, double width, double height)
        {
            Closed = true;
            Add(lowerLeft.X, lowerLeft.Y, lowerLeft.Z);
            Add(lowerLeft.X + width, lowerLeft.Y, lowerLeft.Z);
            Add(lowerLeft.X + width, lowerLeft.Y + height, lowerLeft.Z);
            Add(lowerLeft.X, lowerLeft.Y + height, lowerLeft.Z);
        }
    }

    public class PointList
    {
        public List<Point3F> Points = new List<Point3F>();

        public void Add(Point3F point)
        {
            Points.Add(point);
        }
    }

    public static class PointListUtils
    {
        // n points spaced evenly by length, from the first point on; a closed polyline's
        // closing segment counts, and its first point is not repeated at the end.
        public static PointList CreatePointlistFromPolyline(Polyline polyline, int n)
        {
            List<Point3F> corners = new List<Point3F>();
            foreach (PolylineItem item in polyline.Points) corners.Add(item.Point);
            if (polyline.Closed) corners.Add(corners[0]);

            double[] lengths = new double[corners.Count - 1];
            double total = 0.0;
            for (int i = 0; i < lengths.Length; i++)
            {
                lengths[i] = Math.Sqrt(Math.Pow(corners[i + 1].X - corners[i].X, 2) + Math.Pow(corners[i + 1].Y - corners[i].Y, 2));
                total += lengths[i];
            }
            double step = total / (polyline.Closed ? n : n - 1);

            PointList result = new PointList();
            int segment = 0;
            double start = 0.0; // length along the polyline where the segment starts
            for (int k = 0; k < n; k++)
            {
                double at = k * step;
                while (segment < lengths.Length - 1 && start + lengths[segment] < at) start += lengths[segment++];
                double t = lengths[segment] > 0 ? (at - start) / lengths[segment] : 0.0;
                Point3F a = corners[segment];
                Point3F b = corners[segment + 1];
                result.Add(new Point3F() { X = a.X + t * (b.X - a.X), Y = a.Y + t * (b.Y - a.Y), Z = a.Z + t * (b.Z - a.Z) });
            }
            return result;
        }
    }

    public class Layer
    {
        public string Name;
        public Color Color;
        public List<Entity> Entities = new List<Entity>();
    }

    public class CADFile
    {
        public List<Layer> Layers = new List<Layer>();
        private Layer activeLayer;

        public CADFile()
        {
            activeLayer = CreateLayer("Default");
            activeLayer.Color = Color.Black;
        }

        public Layer CreateLayer(string name)
        {
            Layer layer = new Layer() { Name = name };
            Layers.Add(layer);
            return layer;
        }

        public void SetActiveLayer(string name)
        {
            activeLayer = Layers.Find(layer => layer.Name == name);
        }

        public void Add(Entity entity)
        {
            activeLayer.Entities.Add(entity);
        }
    }
}
