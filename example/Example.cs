// Does CamBam's part, as CamBam and its user would: loads the plug-in, draws a box and a body,
// selects them, clicks Plugins -> Draw Streamlines and prints the drawing's layers.
using System;
using System.Linq;
using System.Windows.Forms;
using CamBam.CAD;
using CamBam.Geom;
using CamBam.UI;

namespace Example
{
    public static class Example
    {
        public static void Main(string[] args)
        {
            CamBamUI ui = new CamBamUI();
            CambamPlugin.Program.InitPlugin(ui);

            CADFile drawing = ui.ActiveView.CADFile;
            PolyRectangle box = new PolyRectangle(new Point3F(), 10, 5) { Tag = args.Length > 0 ? args[0] : "10" };
            // The circle lies off the box's midline, so that no seed starts on its stagnation line.
            Polyline body = new Polyline() { Closed = true };
            for (int i = 0; i < 36; i++) body.Add(3 + 0.8 * Math.Cos(i * Math.PI / 18), 2.6 + 0.8 * Math.Sin(i * Math.PI / 18), 0);
            drawing.Add(box);
            drawing.Add(body);
            ((CADView)ui.ActiveView).SelectedEntities = new Entity[] { box, body };

            ui.Menus.mnuPlugins.DropDownItems.Cast<ToolStripItem>().First(item => item.Text == "Draw Streamlines").PerformClick();

            foreach (Layer layer in drawing.Layers)
            {
                Console.WriteLine("Layer {0}, {1}, {2} entities", layer.Name, layer.Color.Name, layer.Entities.Count);
                foreach (Polyline line in layer.Entities.OfType<Polyline>())
                {
                    Point3F first = line.Points[0].Point;
                    Point3F last = line.Points[line.Points.Count - 1].Point;
                    Console.WriteLine("  {0} points from ({1:F3}, {2:F3}) to ({3:F3}, {4:F3})", line.Points.Count, first.X, first.Y, last.X, last.Y);
                }
            }
        }
    }
}
