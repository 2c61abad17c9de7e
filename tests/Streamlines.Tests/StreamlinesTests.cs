/*
 * These tests drive the plug-in as CamBam would, by clicking its menu item on a fresh CamBamUI,
 * and check the drawn layer and lines. They check the panel solver against the known potential
 * flow past a circle. They also check how BodyPoints stores outlines and how Stream reads box
 * tags. Each plug-in test builds its own CamBamUI before calling InitPlugin. The multi-box test
 * swaps Console output to capture the log, then restores it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using StringWriter = System.IO.StringWriter;
using TextWriter = System.IO.TextWriter;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using CamBam.CAD;
using CamBam.Geom;
using CamBam.UI;
using CambamPlugin;
using Streamlines.Calculators;
using Streamlines.Entities;
using Xunit;

// The plug-in keeps its CamBamUI in a static field and the log goes to the one standard output.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Streamlines.Tests
{
    public class StreamlinesTests
    {
        // A closed counter-clockwise polygon of n points on a circle.
        private static Polyline Circle(double cx, double cy, double r, int n)
        {
            Polyline circle = new Polyline() { Closed = true };
            // The angle grows with i, so the points run counter-clockwise; the first point is not
            // repeated, and Closed joins the ends.
            for (int i = 0; i < n; i++) circle.Add(cx + r * Math.Cos(2 * Math.PI * i / n), cy + r * Math.Sin(2 * Math.PI * i / n), 0);
            return circle;
        }

        [Fact]
        public void DrawStreamlinesMenuDrawsTheBoxLinesIntoANewLayer()
        {
            CamBamUI ui = new CamBamUI();
            Program.InitPlugin(ui);
            // The numeric tag is the number of lines, so five polylines are expected below.
            PolyRectangle box = new PolyRectangle(new Point3F(), 10, 5) { Tag = "5" };
            // An untagged rectangle is no box: it is the body here.
            PolyRectangle body = new PolyRectangle(new Point3F() { X = 3, Y = 1.6 }, 1, 0.6);
            ((CADView)ui.ActiveView).SelectedEntities = new Entity[] { box, body };

            // Single also checks that InitPlugin registered the command exactly once.
            ui.Menus.mnuPlugins.DropDownItems.Cast<ToolStripItem>().Single(item => item.Text == "Draw Streamlines").PerformClick();

            Layer drawn = ui.ActiveView.CADFile.Layers.Last();
            // The two layers are the drawing's Default layer and the one the command creates.
            Assert.Equal(2, ui.ActiveView.CADFile.Layers.Count);
            Assert.Matches(@"^Streamlines\d{4}$", drawn.Name);
            Assert.Equal(Color.DodgerBlue, drawn.Color);
            Assert.Equal(5, drawn.Entities.OfType<Polyline>().Count());
            // Every seventh step of length 10/2000 is kept, so each line ends within seven steps of the exit edge.
            foreach (Polyline line in drawn.Entities) Assert.InRange(line.Points.Last().Point.X, 10 - 7 * 0.0055, 10.0055);

            // A body drawn as one straight line gives no flow that crosses the exit edge, yet the command ends and draws its lines.
            ui = new CamBamUI();
            Program.InitPlugin(ui);
            // This open two-point polyline is the vertical segment x = 3, y from 1 to 4.
            Polyline plate = new Polyline();
            plate.Add(3, 1, 0);
            plate.Add(3, 4, 0);
            ((CADView)ui.ActiveView).SelectedEntities = new Entity[] { box, plate };
            // The click runs on another task and is given one minute, so a loop that never ends
            // fails the assertion instead of hanging the run.
            Assert.True(Task.Run(() => ui.Menus.mnuPlugins.DropDownItems[0].PerformClick()).Wait(TimeSpan.FromMinutes(1)));
            Assert.Equal(5, ui.ActiveView.CADFile.Layers.Last().Entities.Count);
        }

        // The known flow of speed 1 along X past a circle of radius 1, at 1.2 to 2 radii.
        private static void AssertFlowPastUnitCircle(PanelMethodCalculator pmc, double cx, double cy)
        {
            // The flow is sampled at three radii and twelve angles, 30 degrees apart.
            foreach (double r in new[] { 1.2, 1.5, 2.0 })
                for (int degrees = 0; degrees < 360; degrees += 30)
                {
                    // This is unit speed and unit radius in polar form; for example, r = 2 and t =
                    // 90° give radial 0 and tangential −1.25.
                    double t = degrees * Math.PI / 180, radial = (1 - 1 / (r * r)) * Math.Cos(t), tangential = -(1 + 1 / (r * r)) * Math.Sin(t);
                    Vector2D v = pmc.StreamVelocityXY(new Vector2D() { X = cx + r * Math.Cos(t), Y = cy + r * Math.Sin(t) });
                    // Rotating by t turns polar into Cartesian; with that example, the expected
                    // velocity is (1.25, 0). Each component may differ by 0.01.
                    Assert.InRange(v.X - (radial * Math.Cos(t) - tangential * Math.Sin(t)), -0.01, 0.01);
                    Assert.InRange(v.Y - (radial * Math.Sin(t) + tangential * Math.Cos(t)), -0.01, 0.01);
                }
        }

        [Fact]
        public void SolverMatchesThePotentialFlowPastACircle()
        {
            BodyPoints bp = new BodyPoints();
            bp.MakeProfilePoints(Circle(0, 0, 1, 200));
            // A second argument of (1, 0) is the unit flow along X that the analytic formula
            // assumes.
            PanelMethodCalculator pmc = new PanelMethodCalculator(bp, new Vector2D() { X = 1 });

            AssertFlowPastUnitCircle(pmc, 0, 0);
            // About 72 radii away, the velocity should be back to the free flow within 0.001.
            Vector2D far = pmc.StreamVelocityXY(new Vector2D() { X = 60, Y = -40 });
            Assert.InRange(far.X, 0.999, 1.001);
            Assert.InRange(far.Y, -0.001, 0.001);
        }

        [Fact]
        public void SolverMatchesTheFlowPastTheSecondOfTwoCircles()
        {
            BodyPoints bp = new BodyPoints();
            bp.MakeProfilePoints(Circle(0, 0, 1, 200));
            // The first circle's effect near the second falls off roughly as 1/30², about 0.0011,
            // which is within the 0.01 tolerance.
            bp.MakeProfilePoints(Circle(30, 0, 1, 200));

            AssertFlowPastUnitCircle(new PanelMethodCalculator(bp, new Vector2D() { X = 1 }), 30, 0);
        }

        [Fact]
        public void BodyPointsStoresEveryOutlineClockwiseAndClosed()
        {
            Polyline counterClockwise = Circle(0, 0, 1, 36);
            // The drawing's points are kept so the test can check that MakeProfilePoints leaves
            // the user's polyline unchanged.
            List<Point3F> drawing = counterClockwise.Points.Select(item => item.Point).ToList();
            Polyline clockwise = Circle(5, 0, 1, 36);
            clockwise.Reverse();
            BodyPoints bp = new BodyPoints();
            bp.MakeProfilePoints(counterClockwise);
            bp.MakeProfilePoints(clockwise);

            List<Point3F> first = bp.ListOfPoints[0].Points, second = bp.ListOfPoints[1].Points;
            // Whatever the input count of 36, each outline is expected to be stored as 201 points,
            // with the last equal to the first.
            Assert.Equal(201, first.Count);
            Assert.Equal(first[0], first[200]);
            // A negative cross product of the first two points about the centre means the points
            // turn clockwise.
            Assert.True(first[0].X * first[1].Y - first[0].Y * first[1].X < 0); // clockwise about the centre
            Assert.Equal(drawing, counterClockwise.Points.Select(item => item.Point));
            // An outline that is already clockwise keeps its starting point.
            Assert.Equal(clockwise.Points[0].Point, second[0]);
            // The same cross-product test is applied about the second circle's centre at x = 5.
            Assert.True((second[0].X - 5) * second[1].Y - second[0].Y * (second[1].X - 5) < 0);
        }

        [Fact]
        public void BoxNeedsANumericTag()
        {
            // An untagged rectangle is not taken as a box.
            Assert.False(new Stream().StreamlineBoxParse(new PolyRectangle(new Point3F(), 10, 5)));
            // A tag that is not a number throws instead of being skipped.
            Assert.Throws<FormatException>(() => new Stream().StreamlineBoxParse(new PolyRectangle(new Point3F(), 10, 5) { Tag = "many" }));
        }

        [Fact]
        public void LastOfTwoBoxesIsDrawnWithAtLeastThreeLines()
        {
            Stream flow = new Stream();
            // The second box spans x from −4 to 4 and y from −3 to 3, and the circle below lies
            // inside it.
            flow.StreamlineBoxParse(new PolyRectangle(new Point3F(), 10, 5) { Tag = "7" });
            flow.StreamlineBoxParse(new PolyRectangle(new Point3F() { X = -4, Y = -3 }, 8, 6) { Tag = "1" });
            BodyPoints bp = new BodyPoints();
            bp.MakeProfilePoints(Circle(0, 1.5, 0.5, 36));
            CamBamUI ui = new CamBamUI();
            StringWriter log = new StringWriter();
            TextWriter output = Console.Out;
            // The log goes to standard output, so it is captured here to read the warning.
            Console.SetOut(log);
            try
            {
                flow.DrawStreamlines(new PanelMethodCalculator(bp, flow.Velocity), ui);
            }
            finally
            {
                Console.SetOut(output);
            }

            Assert.Contains("Multiples StreamBox found, using the last one.", log.ToString());
            List<Entity> lines = ui.ActiveView.CADFile.Layers.Last().Entities;
            // The tag asks for one line, yet three are expected, the minimum.
            Assert.Equal(3, lines.Count);
            // Each line must start at the last box's left edge, x = −4, within 0.1.
            foreach (Polyline line in lines) Assert.InRange(line.Points[0].Point.X, -4, -3.9);
        }
    }
}
