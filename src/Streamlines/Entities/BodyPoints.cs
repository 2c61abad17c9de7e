/*
 * Converts body polylines into closed point loops for the panel solver, one PointList per
 * polyline, and can print them as text.
 */
using System;
using System.Text;
using System.Collections.Generic;
using CamBam.CAD;
using CamBam.Geom;

namespace Streamlines.Entities
{ 
        public class BodyPoints
        {   
            public List<PointList> ListOfPoints;

            public BodyPoints()
            {
                ListOfPoints = new List<PointList>();
            }

            public void MakeProfilePoints(Polyline inpoly) 
            {  
                PointList pl = new PointList();
                PointList pl_out = new PointList();

                bool orientation = true; //By default, the list is created counter clockwise
                // CCW polylines are reversed for sampling and restored afterwards, so every loop
                // is sampled in the same direction and the drawing ends up unchanged.
                if(inpoly.Direction.ToString() == "CCW"){
                    orientation = false;
                    inpoly.Reverse();
                }                           
                pl = PointListUtils.CreatePointlistFromPolyline(inpoly, 200);
                if(!orientation) inpoly.Reverse(); //this restores the reversed polyline so that no changes are made to the drawing

                foreach(Point3F p in pl.Points) pl_out.Add(p);
                // This repeated first point, with Z at its default, is what makes the calculator
                // count m-1 panels for m points.
                pl_out.Add(new Point3F(){X = pl.Points[0].X, Y = pl.Points[0].Y}); //This closes the loop for calculation purposes
                ListOfPoints.Add(pl_out);
            }

            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                int counter = 1;
                sb.AppendLine("BodyPoints");
                foreach(PointList pl in ListOfPoints)
                {
                    foreach(Point3F P in pl.Points)
                    {
                        sb.Append("("+ P.X.ToString("F3") + ", " + P.Y.ToString("F3") + ") ");
                        // The counter is not reset per loop, so the "/" break falls after every
                        // 20th point overall.
                        if((counter++)%20 == 0){
                            sb.AppendLine("/");
                        }
                    }
                    sb.AppendLine("~~~~~~~~~~~~~~~~~~~~~~");
                }
                return sb.ToString();
            }  

        }

         
}
