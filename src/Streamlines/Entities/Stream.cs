/*
 * Holds the stream box read from a tagged rectangle and traces streamlines through a solved flow.
 * StreamlineBoxParse must run first, since it sets the corners, line count and free-stream
 * direction that DrawStreamlines reads. Each line starts on the edge from corner 0 to corner 3 and
 * is stepped with the calculator's velocity.
 */
using CamBam.CAD;
using CamBam.UI;
using CamBam.Util;
using Streamlines.Calculators;
using System.Drawing;


namespace Streamlines.Entities    
{
    public class Stream
    {
        //Streamlines Box
        private Vector2D[] StreamlineBox = new Vector2D[4];

        private int NumberOfStreamlines;

        public Vector2D Velocity;

        private int StreamBoxCounter;
 
        public void DrawStreamlines(PanelMethodCalculator pmc, CamBamUI ui)
        {
            // With a 10-unit first edge, each step moves 0.005 times the local velocity.
            double Delta = (StreamlineBox[1] - StreamlineBox[0]).Norm()/2000.0;
            if(StreamBoxCounter > 1) ThisApplication.AddLogMessage(TextTranslation.Translate("Multiples StreamBox found, using the last one.\n"));
            Layer StreamlinesLayer = ui.ActiveView.CADFile.CreateLayer(pmc.SolvedID);
            ui.ActiveView.CADFile.SetActiveLayer(pmc.SolvedID);
            StreamlinesLayer.Color = Color.DodgerBlue;
            for (int i = 0; i < NumberOfStreamlines; i++)
            {
                Polyline pf = new Polyline();
                Vector2D P = nthStreamline(i);
                int j = 0;
                // Integrates by explicit Euler until the point crosses the line through corners 1
                // and 2, or for at most 100 times the 2000 steps a line takes at unit speed, so a
                // line that never crosses stops there.
                while(!InBoxPointTest(P) && j < 200000) 
                {
                    P = P + Delta * pmc.StreamVelocityXY(P);
                    // Only steps 0, 7, 14 and so on are kept, so a full 200000-step run stores
                    // 28572 vertices.
                    if( (j++)%7 == 0)  pf.Add(P.X, P.Y, 0.0);
                    }
                ui.ActiveView.CADFile.Add(pf);   
            }
            ui.ActiveView.ZoomToFit();
            ui.ActiveView.RefreshView();
        }
            
        private Vector2D nthStreamline(int OrderOfStreamline)
        {
                Vector2D InitialPoint = StreamlineBox[0];
                Vector2D FinalPoint = StreamlineBox[3];
                // Start points include both corners; 5 lines on a 10-unit edge sit 2.5 apart, and
                // the minimum of 3 keeps the divisor at least 2.
                Vector2D inc = (FinalPoint - InitialPoint) / (NumberOfStreamlines - 1);
                return InitialPoint + OrderOfStreamline * inc;
        }
        
        private bool InBoxPointTest(Vector2D point) //ref for normal vector "Higher Engineering Mechanics", R S Bedi, K S Kasana, Discovery Publishing House, 2005
        {
               // Sign of the cross product of point minus corner 1 with the edge from corner 1 to
               // 2: true once the point is right of that directed line; points on the line give
               // false.
               return (point - StreamlineBox[1]).X * (StreamlineBox[2] - StreamlineBox[1]).Y > (point - StreamlineBox[1]).Y *(StreamlineBox[2] - StreamlineBox[1]).X;
        }

        public bool StreamlineBoxParse(Polyline polyrectangle)
        {
            Polyline[] polyrectConverted = new Polyline[1];
            string tag = polyrectangle.Tag;
            if (tag != null)
            {
                NumberOfStreamlines = int.Parse(tag);
                // Only positive tags count toward the multiple-box warning, yet zero or negative
                // values still become 3.
                if(NumberOfStreamlines > 0) StreamBoxCounter++;
                if(NumberOfStreamlines < 3) NumberOfStreamlines = 3;

                polyrectConverted = polyrectangle.ConvertToPolylines(true);

                for (int i = 0; i < 4; i++)
                {
                    StreamlineBox[i].X = polyrectConverted[0].Points[i].Point.X;
                    StreamlineBox[i].Y = polyrectConverted[0].Points[i].Point.Y;
                }
                // Unit vector along the first edge, so the free-stream speed is always 1.
                Velocity = (StreamlineBox[1] - StreamlineBox[0])/(StreamlineBox[1] - StreamlineBox[0]).Norm();
                return true;
            }
            return false;
        }   


    }
}
