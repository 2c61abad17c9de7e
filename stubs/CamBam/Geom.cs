// Stand-in for CamBam's API (CamBam.Geom): CamBam is the host program and is not on this
// machine; only the members that the plug-in calls are here.
namespace CamBam.Geom
{
    public struct Point3F
    {
        public double X;
        public double Y;
        public double Z;
    }
}
