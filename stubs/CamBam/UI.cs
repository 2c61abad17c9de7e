// Stand-in for CamBam's API (CamBam.UI and CamBam.Util): CamBam is the host program and is
// not on this machine; only the members that the plug-in and the example call are here.
// CamBam's rendering is not rebuilt: ZoomToFit and RefreshView do nothing.
using System;
using System.Windows.Forms;
using CamBam.CAD;

namespace CamBam.UI
{
    public interface ICADView
    {
        CADFile CADFile { get; }
        Entity[] SelectedEntities { get; }
        void ZoomToFit();
        void RefreshView();
    }

    public class CADView : ICADView
    {
        public CADFile CADFile { get; } = new CADFile();
        public Entity[] SelectedEntities { get; set; } = new Entity[0];
        public void ZoomToFit() { }
        public void RefreshView() { }
    }

    public class Menus
    {
        public ToolStripMenuItem mnuPlugins = new ToolStripMenuItem("Plugins");
    }

    public class CamBamUI
    {
        // The CamBamUI made last.
        public static CamBamUI MainUI;

        public ICADView ActiveView = new CADView();
        public Menus Menus = new Menus();

        public CamBamUI()
        {
            MainUI = this;
        }
    }

    // CamBam's message log: here, standard output.
    public static class ThisApplication
    {
        public static void AddLogMessage(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }
    }
}

namespace CamBam.Util
{
    // Holds no translations: the text comes back as it is.
    public static class TextTranslation
    {
        public static string Translate(string text)
        {
            return text;
        }
    }
}
