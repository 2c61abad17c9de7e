/*
 * Solves steady two-dimensional flow past closed outlines with a source panel method and then
 * gives the velocity at any point. The constructor does all the work in order: it cuts each loop
 * into straight panels with midpoints, lengths and unit normals, requires zero normal velocity at
 * every midpoint, and solves for one source strength per panel with SolverLUD. StreamVelocityXY
 * then adds the free stream to the field of each panel treated as a point source at its midpoint.
 */
using System;
using Streamlines.Entities;
using CamBam.CAD;

namespace Streamlines.Calculators
{
    public class PanelMethodCalculator
    {
        public string SolvedID = CalculateID();
        private int NumberOfPoints;
        private int NumberOfPanels;
        private double[] Q;
        private Vector2D[] Pm;
        private Vector2D[] n;
        private Vector2D[] Vp;
        private double[] S;
        private Vector2D Velocity;

        public PanelMethodCalculator(BodyPoints bp, Vector2D V) 
        {
            //Preambula of the Panel Method
            NumberOfPoints = 0;
            int panelCount = 0;
            foreach (PointList pl in bp.ListOfPoints)
            {
                NumberOfPoints += pl.Points.Count;
                panelCount++;
            }
            // Each loop's last point repeats its first, so a loop of m points gives m-1 panels;
            // two loops of 201 points give 402 points and 400 panels.
            NumberOfPanels = NumberOfPoints - panelCount; 
            double[,] A = new double[NumberOfPanels, NumberOfPanels];
            double[] TC = new double[NumberOfPanels];
            Vector2D previousPoint = new Vector2D();
            Vp = new Vector2D[NumberOfPanels];
            Pm = new Vector2D[NumberOfPanels];
            n = new Vector2D[NumberOfPanels];
            S = new double[NumberOfPanels];
            Velocity = V;
            

            //filling of parameters needed to solve the Panel Method 
            panelCount = 0;
            // Panel index is the global point index minus the loop number, so loops pack end to
            // end: with loop 1 of m1 points, point k of loop 2 becomes panel (m1-1)+(k-1).
            int order = 1;
            foreach (PointList pl in bp.ListOfPoints)
            {
                int counter = 0;
                foreach (CamBam.Geom.Point3F p in pl.Points)
                {
                    if(counter != 0){
                        S[panelCount - order] = Math.Sqrt((p - previousPoint) * (p - previousPoint));
                        // The normal is the panel direction rotated 90 degrees counterclockwise
                        // and divided by the length, so it has unit length and lies left of the
                        // direction of travel.
                        n[panelCount - order].X = (previousPoint.Y - p.Y) / S[panelCount - order];
                        n[panelCount - order].Y = (p.X - previousPoint.X) / S[panelCount - order];
                        Pm[panelCount - order] = (p + previousPoint) / 2.0;
                    }
                    previousPoint.X = p.X;
                    previousPoint.Y = p.Y;
                    panelCount++;
                    counter++;                
                }
                order++;
            }    
            
            Vector2D distance = new Vector2D();
            for (panelCount = 0; panelCount < NumberOfPanels; panelCount++)
            {
                for (int j = 0; j < NumberOfPanels; j++)
                {
                    if(panelCount == j){
                        // A source spread evenly over its own panel pushes outward at Q/(2S) at
                        // the midpoint.
                        A[panelCount, j] = 1.0 / (2 * S[panelCount]);
                    }
                    else{
                        distance = Pm[panelCount] - Pm[j];
                        // Other panels act as point sources at their midpoints, giving velocity
                        // Q/(2π r²) times the offset, here projected onto panel i's normal.
                        A[panelCount, j] = n[panelCount] * distance / (2 * Math.PI * (distance * distance));
                    }
                    // Row i then says the induced normal velocity at midpoint i cancels the free
                    // stream's normal part.
                    TC[panelCount] = -n[panelCount] * Velocity;
                }
            }

            Q = new double[NumberOfPanels];
            SolverLUD(A, TC, ref Q);
            
            for (panelCount = 0; panelCount < NumberOfPanels; panelCount++)
            {
                Vp[panelCount] = Velocity;
                for (int j = 0; j < NumberOfPanels; j++)
                {
                    if(panelCount == j) {
                        Vp[panelCount] += Q[panelCount] / 2 / S[panelCount] * n[panelCount];
                    }
                    else{
                        distance = Pm[panelCount] - Pm[j];
                        double module = Q[j] / (distance * distance) / 2 / Math.PI;
                        Vp[panelCount] += module * distance;
                    }
                }
            }

        }

        public Vector2D StreamVelocityXY(Vector2D P)
        {
            Vector2D distance;
            Vector2D Vi = Velocity;
            for (int k = 0; k < NumberOfPanels; k++)
            {
                distance = P - Pm[k];
                // There is no self term, so a point exactly on a midpoint divides by zero and
                // yields infinite or NaN components.
                Vi += Q[k] / (distance * distance) / 2 / Math.PI * distance;
            }
            return Vi;
        }

        /// <summary>
        /// Doolittle LU without pivoting: L holds multipliers under a unit diagonal that is never
        /// stored; forward substitution then gives y, and back substitution gives x.
        /// </summary>
        private void SolverLUD(double[,] a, double[] b, ref double[] x)
        {
            int n = b.GetLength(0);
            double[] y = new double[n];
            double[,] L = new double[n, n];
            double[,] U = new double[n, n];
            double sum = 0.0;
            for (int i = 0; i < n; i++)
            {
                for (int j = i; j < n; j++)
                {
                    sum = 0.0;
                    for (int k = 0; k <= i - 1; k++)
                        sum = sum + L[i, k] * U[k, j];
                    U[i, j] = a[i, j] - sum;
                }
                for (int j = i + 1; j < n; j++)
                {
                    sum = 0.0;
                    for (int k = 0; k <= i - 1; k++)
                        sum = sum + L[j, k] * U[k, i];
                    // With no row swaps, a zero U[i,i] gives infinities or NaN, not an exception,
                    // since this is double division.
                    L[j, i] = (a[j, i] - sum) / U[i, i];

                }
            }
            for (int i = 0; i < n; i++)
            {
                sum = 0.0;
                for (int j = 0; j < i; j++)
                    sum = sum + L[i, j] * y[j];
                y[i] = b[i] - sum;
            }
            for (int i = n - 1; i >= 0; i--)
            {
                sum = 0;
                for (int k = i + 1; k < n; k++)
                    sum = sum + U[i, k] * x[k];
                x[i] = (y[i] - sum) / U[i, i];
            }
        }

        private static string CalculateID()
        {
            Random Rand = new Random();
            // Next(9999) yields 0 to 9998, padded to four digits, so 42 gives "Streamlines0042";
            // two calculators can draw the same name.
            return "Streamlines" + Rand.Next(9999).ToString("D4");
        }
    }
}
