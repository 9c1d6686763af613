using System;
using Autodesk.Navisworks.Api;
using NavisworksELBETO;

namespace RevitNavisworks.AdskConversions
{
    public static class NavisworksCamera
    {
        /// <summary>
        /// The camera of a saved viewpoint: its id and name, the file its JSON goes to, and its
        /// position (in metres) and view, up and right directions.
        /// </summary>
        public static Camera CameraFromNwdSavedViewpoint(SavedViewpoint savedViewpoint)
        {
            Viewpoint viewpoint = savedViewpoint.Viewpoint;
            // Units come from the active document, so a document must be open and should be the
            // one the viewpoint belongs to.
            Units units = Autodesk.Navisworks.Api.Application.ActiveDocument.Units;
            XYZ view = new XYZ(viewpoint.Direction.X, viewpoint.Direction.Y, viewpoint.Direction.Z).normalize();
            XYZ up = new XYZ(viewpoint.Up.X, viewpoint.Up.Y, viewpoint.Up.Z).normalize();
            // view x up; for view (0,1,0) and up (0,0,1) this gives right (1,0,0). If view and up
            // are parallel, right is (0,0,0).
            XYZ right = XYZ.Cross(view, up).normalize();
            // Widening back to double keeps the float rounding already applied.
            Func<XYZ, double[]> array = v => new double[] { v.X, v.Y, v.Z };
            // The file name derives from the Guid, so exporting the same viewpoint again writes
            // the same file name.
            string strId = savedViewpoint.Guid.ToString();
            return new Camera
            {
                m_strID = strId,
                m_strName = savedViewpoint.DisplayName,
                m_strCameraJsonName = "Camera_" + strId + ".json",
                m_bIsPers = viewpoint.Projection == ViewpointProjection.Perspective,
                m_dFd = viewpoint.FarDistance.UnitToM(units),
                m_dNd = viewpoint.NearDistance.UnitToM(units),
                m_dTd = viewpoint.FocalDistance.UnitToM(units),
                m_dHext = viewpoint.HorizontalExtent.UnitToM(units),
                m_dVext = viewpoint.VerticalExtent.UnitToM(units),
                m_dOrg = new double[] { viewpoint.Position.X.UnitToM(units), viewpoint.Position.Y.UnitToM(units), viewpoint.Position.Z.UnitToM(units) },
                m_Vdir = array(view),
                m_Udir = array(up),
                m_Rdir = array(right),
                m_dScale = 1,
            };
        }
    }
}
