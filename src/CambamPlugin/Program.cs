/*
 * Adds a "Draw Streamlines" command to the Plugins menu that turns the current selection into a
 * potential-flow drawing. The click handler sorts the selected polylines into body outlines and a
 * tagged rectangle. The outlines are sampled into one shared BodyPoints, and the rectangle is
 * parsed into the Stream object. It stops unless both kinds are present. It then builds a
 * PanelMethodCalculator, whose constructor does the whole flow solve, and passes it to
 * Stream.DrawStreamlines, logging how long each phase takes.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using CamBam.CAD;
using CamBam.UI;
using CamBam.Util;
using Streamlines;
using Streamlines.Entities;
using Streamlines.Calculators;



namespace CambamPlugin
{
    public class Program
    {
        /// <summary>
        /// Set by InitPlugin and read by the click handler, so the command works only after
        /// InitPlugin has run.
        /// </summary>
        protected static CamBamUI _ui;

        public static void InitPlugin(CamBamUI ui)
        {
            _ui = ui; // stash this away for later use

            // add a new menu item to the ui's Plugin menu - assumes it exists
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Text = "Draw Streamlines";
            item.Click += new EventHandler(DrawStreamlines_Click);
            ui.Menus.mnuPlugins.DropDownItems.Add(item);
        }

        private static void DrawStreamlines_Click(object sender, EventArgs e)
        {   
            //Basic objects
            ICADView cadview = CamBamUI.MainUI.ActiveView;
            CADFile cadfile = cadview.CADFile;

            Polyline poly = new Polyline(); //holder of the polyline
            BodyPoints bp = new BodyPoints(); //holder of the points list
            List<BodyPoints> ListOfPoints = new List<BodyPoints>(); //holder of BodyPoints Lists 

            //Performance measurement objects
            DateTime initTime;
            DateTime finalTime;
            TimeSpan elapsedTime;

            //The Streamlines Box
            Stream flow = new Stream();

            //Control booleans
            bool PolylineBodySelected = false;
            bool FlowBoxSelected = false;

            try
            {
                // reject empty selections
                if (cadview.SelectedEntities.Length == 0)
                {
                    MessageBox.Show(TextTranslation.Translate("No selection."));
                    return;
                }

                // A rectangle counts as the stream box only when StreamlineBoxParse accepts it,
                // which needs a non-null Tag; an untagged rectangle falls through and is sampled
                // as a body; if several tagged rectangles are selected, each is parsed and the
                // last one wins.
                foreach(Entity ent in cadview.SelectedEntities)
                {
                    if(ent is Polyline)
                    {
                        poly = ent as Polyline;

                        if(poly is PolyRectangle){
                            if(flow.StreamlineBoxParse(poly)) {
                                FlowBoxSelected = true;
                                continue; //This guarantees that no accidental averages of polylines are done later on
                            }
                        }

                        // Every outline is appended to the same bp, so several selected polylines
                        // become several closed loops solved together in one system.
                        bp.MakeProfilePoints(poly);
                        ListOfPoints.Add(bp);
                        PolylineBodySelected = true;        
                    }
                }
                if(!PolylineBodySelected)
                {
                    MessageBox.Show(TextTranslation.Translate("Select at least one Polyline."));
                    return;
                }
                if(!FlowBoxSelected)
                {
                    MessageBox.Show(TextTranslation.Translate("Select at least one Stream Polyline Box."));
                    return;
                }

                //Performance measurement
                initTime = DateTime.Now;

                //Basic calculation (steady state)
                PanelMethodCalculator pmc = new PanelMethodCalculator(bp, flow.Velocity);

                //Performance measurement
                finalTime = DateTime.Now;
                elapsedTime = finalTime - initTime;
                // The log line is prefixed with the calculator's random ID, which is also the name
                // of the layer the streamlines go on.
                ThisApplication.AddLogMessage(pmc.SolvedID + "*******\nPanelMethodCalculator elapsed time:\t{0:G}", elapsedTime.ToString());

                //Performance measurement
                initTime = DateTime.Now;
                
                flow.DrawStreamlines(pmc, _ui);

                //Performance measurement
                finalTime = DateTime.Now;
                elapsedTime = finalTime - initTime;
                ThisApplication.AddLogMessage("DrawStreamline elapsed time:\t\t{0:G}\n", elapsedTime.ToString());

                _ui.ActiveView.ZoomToFit();

            }
            catch (Exception ex)
            {   
                // This also catches a rectangle Tag that is not an integer, because
                // StreamlineBoxParse hands it straight to int.Parse.
                MessageBox.Show(TextTranslation.Translate("Streamlines tracer Fatal Error\n") + ex);
            }
        }
    }
}
