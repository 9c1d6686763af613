using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace JALNENIA.BIM.RevitCommonLib
{
    /// <summary>
    ///     A tool for pick up elements and points in the Revit.
    /// </summary>
    public class LzPicker
    {
        private readonly Document m_doc;
        private readonly Selection m_selection;
        private readonly UIDocument m_uidoc;

        /// <summary>
        ///     Initialization function
        /// </summary>
        /// <param name="uidoc">The uidocument.</param>
        public LzPicker(UIDocument uidoc)
        {
            // The document and selection are taken once here, so the picker stays bound to this UI
            // document.
            this.m_uidoc = uidoc;
            this.m_doc = uidoc.Document;
            this.m_selection = uidoc.Selection;
        }

        /// <summary>
        ///     User can use this function in the revit UI to pick some elements of specified element type.
        /// LzElementFilter can be custom.If null there is no filter work.
        /// </summary>
        /// <typeparam name="T">Requete element type.</typeparam>
        /// <param name="tips">Inform user to do sth.</param>
        /// <returns>Generic specified type.</returns>
        public IEnumerable<T> RectElements<T>(string tips) where T : Element
        {
            // The prompt is passed unchanged, without the default from Tips. The exact-type pass
            // limits picks to class T, and the element lookup is deferred until the result is
            // enumerated.
            IList<Reference> refer = this.m_selection.PickObjects(ObjectType.Element, new LzClassPass(typeof (T)), tips);
            return refer.Select(r => this.m_doc.GetElement(r)).OfType<T>();
        }

        /// <summary>
        ///     Use customized filter to pick elements
        /// </summary>
        /// <param name="pass">The filter for picking.</param>
        /// <param name="tips">Informing user to do something.</param>
        /// <returns>Element type fixed.</returns>
        public IEnumerable<Element> RectElements(LzSelectionPass pass, string tips)
        {
            // Cancelling a pick throws from the Selection call. Only LzPickPoint in this class
            // catches that.
            IList<Reference> refer = this.m_selection.PickObjects(ObjectType.Element, pass, Tips(tips));
            return refer.Select(r => this.m_doc.GetElement(r));
        }

        /// <summary>
        ///     Pick element using customized pass.Pick one element.
        /// </summary>
        /// <param name="pass">User's customized pass,or Category or Sub-Pass.</param>
        /// <param name="tips">User's words.</param>
        /// <returns>The picked element in the UI.</returns>
        public Element PickElement(LzSelectionPass pass, string tips)
        {
            return ToElement(this.m_selection.PickObject(ObjectType.Element, pass, Tips(tips)));
        }

        /// <summary>
        ///     Pick element using customized pass.Pick one element.
        /// We can get the picked point on the Revit UI.
        /// </summary>
        /// <param name="pass">User's customized pass,or Category or Sub-Pass.</param>
        /// <param name="tips">User's words.</param>
        /// <param name="point">The picked point by user.</param>
        /// <returns>The picked element in the UI.</returns>
        public Element PickElement(LzSelectionPass pass, string tips, out XYZ point)
        {
            Reference refer = this.m_selection.PickObject(ObjectType.Element, pass, Tips(tips));
            // GlobalPoint is the model-space point where the element was clicked.
            point = refer.GlobalPoint;
            return ToElement(refer);
        }

        /// <summary>
        ///     User can use this function in the revit UI to pick a elements of specified element type.
        /// LzElementFilter can be custom.If null there is no filter work.
        /// </summary>
        /// <typeparam name="T">Requete element type.</typeparam>
        /// <param name="tips">Inform user to do sth.</param>
        /// <returns>Generic specified type.</returns>
        public T PickElement<T>(string tips) where T : Element
        {
            Reference refer = this.m_selection.PickObject(ObjectType.Element, new LzClassPass(typeof (T)), tips);
            // ToElement<T> already applies the cast to T; the second as only changes the static type.
            return ToElement<T>(refer) as T;
        }

        /// <summary>
        ///     User can use this function in the revit UI to multiple-pick elements of specified element type.
        /// LzElementFilter can be custom.If null there is no filter work.
        /// </summary>
        /// <typeparam name="T">Requete element type.</typeparam>
        /// <param name="tips">Inform user to do sth.</param>
        /// <returns>Generic specified type.</returns>
        public IEnumerable<Element> PickElements(LzSelectionPass pass, string tips)
        {
            IList<Reference> refers = this.m_selection.PickObjects(ObjectType.Element, pass, Tips(tips));
            return refers.Select(r => this.m_doc.GetElement(r));
        }

        /// <summary>
        ///     User can use this function in the revit UI to multiple-pick elements of specified element type.
        /// LzElementFilter can be custom.If null there is no filter work.
        /// </summary>
        /// <typeparam name="T">Requete element type.</typeparam>
        /// <param name="tips">Inform user to do sth.</param>
        /// <returns>Generic specified type.</returns>
        public IEnumerable<T> PickElements<T>(string tips) where T : Element
        {
            IList<Reference> refers = this.m_selection.PickObjects(ObjectType.Element, new LzClassPass(typeof (T)), tips);
            // The direct cast relies on the exact-type pass, which lets through only elements
            // whose runtime type is T.
            return from r in refers select (T) this.m_doc.GetElement(r);
        }

        /// <summary>
        ///     User can use this to pick a point.Defaultly does not support snap
        /// </summary>
        /// <param name="tips">The tip.</param>
        /// <param name="snap">The snap of object.</param>
        /// <returns>Selected Point.</returns>
        public XYZ PickPoint(string tips, ObjectSnapTypes snap = ObjectSnapTypes.Endpoints | ObjectSnapTypes.Midpoints |
                                                                 ObjectSnapTypes.Nearest | ObjectSnapTypes.WorkPlaneGrid |
                                                                 ObjectSnapTypes.Intersections | ObjectSnapTypes.Centers |
                                                                 ObjectSnapTypes.Perpendicular | ObjectSnapTypes.Tangents |
                                                                 ObjectSnapTypes.Quadrants)
        {
            return this.m_selection.PickPoint(snap, Tips(tips));
        }

        /// <summary>
        ///     Pick selecte point.TransactionScoep must be provided to avoid family temporary file to be created on user's disk.
        /// </summary>
        /// <param name="transaction">Transaction working now.</param>
        /// <param name="tips">The tip.</param>
        /// <param name="snap">The snap of object.</param>
        /// <returns>Selected Point.</returns>
        public XYZ PickPointUnderTransaction(Transaction transaction, string tips,
            ObjectSnapTypes snap = ObjectSnapTypes.Endpoints | ObjectSnapTypes.Midpoints | ObjectSnapTypes.Nearest |
                                   ObjectSnapTypes.WorkPlaneGrid | ObjectSnapTypes.Intersections |
                                   ObjectSnapTypes.Centers | ObjectSnapTypes.Perpendicular |
                                   ObjectSnapTypes.Tangents | ObjectSnapTypes.Quadrants)
        {
            // The transaction lives only for the pick and is always rolled back, so nothing done
            // during it is kept. LzPickPoint swallows every exception, so RollBack is reached
            // whenever Start returns.
            transaction.Start();
            XYZ selPt = null;
            if (!LzPickPoint(this.m_uidoc, null, tips, out selPt, snap)) selPt = null;
            transaction.RollBack();
            // On a cancelled or failed pick this returns null.
            return selPt;
        }

        /// <summary>
        ///     User can user this function to pick a point on a element under quasi constraint.
        ///     This is a batter one then method named "ClickPointOnElement".
        /// </summary>
        /// <param name="tips">The tips that to inform user.</param>
        /// <returns>The picked point.</returns>
        public XYZ PickPointOnElement(string tips)
        {
            // No selection filter is applied to face picking; the returned point lies on the
            // picked face.
            Reference refer = this.m_selection.PickObject(ObjectType.Face, Tips(tips));
            return refer.GlobalPoint;
        }

        /// <summary>
        ///     User can user this function to pick a point on a element under quasi constraint.
        ///     This is a batter one then method named "ClickPointOnElement".
        /// </summary>
        /// <param name="pass">The specified filter for Revit.</param>
        /// <param name="tips">The tips that to inform user.</param>
        /// <returns>The picked point.</returns>
        public XYZ PickPointOnElement(LzSelectionPass pass, string tips)
        {
            Element element;
            return PickPointOnElement(pass, tips, out element);
        }

        /// <summary>
        ///     User can user this function to pick a point on a element under quasi constraint.
        ///     This is a batter one then method named "ClickPointOnElement".
        /// </summary>
        /// <param name="pass">The specified filter for Revit.</param>
        /// <param name="tips">The tips that to inform user.</param>
        /// <param name="element">Element that user had picked on.</param>
        /// <returns>The picked point.</returns>
        public XYZ PickPointOnElement(LzSelectionPass pass, string tips, out Element element)
        {
            Reference refer = this.m_selection.PickObject(ObjectType.Element, pass, Tips(tips));
            element = ToElement(refer);
            return refer.GlobalPoint;
        }

        /// <summary>
        ///     User can user this function to pick a point on a element under quasi constraint.
        /// This is a batter one then method named "ClickPointOnElement".
        /// </summary>
        /// <typeparam name="T">Elment user should pick.</typeparam>
        /// <param name="tips">User tips.</param>
        /// <param name="element">Picked element.</param>
        /// <returns>The picked point.</returns>
        public XYZ PickPointOnElement<T>(string tips, out T element) where T : Element
        {
            const ObjectType ot = ObjectType.Element;
            // The tip follows a fixed prefix and does not go through Tips, so a null tip leaves
            // only the prefix.
            Reference refer = this.m_selection.PickObject(ot, new LzClassPass(typeof (T)), "拾取一个" + tips);
            element = (T) this.m_doc.GetElement(refer);
            return refer.GlobalPoint;
        }

        /// <summary>
        ///     Pick the point function.Using JALNENIA can only snap the grid intersections.
        /// </summary>
        /// <param name="uiDoc">The UI document.</param>
        /// <param name="validator">The validator to paramter selected point.</param>
        /// <param name="statusPrompt">The status prompt.</param>
        /// <param name="selXYZ">The selected point.</param>
        /// <param name="objectSnaptypes">The object snaping types.</param>
        /// <returns>Whether a point was picked.</returns>
        public bool LzPickPoint(UIDocument uiDoc, ControlValidator validator, string statusPrompt, out XYZ selXYZ,
            ObjectSnapTypes? objectSnaptypes)
        {
            try
            {
                // A null snap setting becomes the enum's zero value. Any exception, including a
                // cancelled pick, becomes a false result with XYZ.Zero.
                selXYZ = this.m_selection.PickPoint(objectSnaptypes.GetValueOrDefault(), Tips(statusPrompt));
                return true;
            }
            catch
            {
                selXYZ = XYZ.Zero;
                return false;
            }
        }

        /// <summary>
        ///     Picks one box.Use heigth of zero as plan one.
        /// </summary>
        /// <param name="tips">The information tips.</param>
        /// <param name="min">The min point.</param>
        /// <param name="max">The max point.</param>
        public void PickBox(string tips, out XYZ min, out XYZ max)
        {
            PickedBox box = this.m_selection.PickBox(PickBoxStyle.Enclosing, tips);
            min = box.Min;
            max = box.Max;
            // Z is truncated toward zero and negatives are clamped to 0, while X and Y keep full
            // precision. Example: a Z of 3.7 becomes 3, and a Z of -2.5 becomes 0.
            int z = (Int32) min.Z;
            min = new XYZ(min.X, min.Y, z > 0 ? z : 0);
            z = (Int32) max.Z;
            max = new XYZ(max.X, max.Y, z > 0 ? z : 0);
        }

        /// <summary>
        ///     Picks one box and directional.Use heigth of zero as plan one.
        /// Direction means the first and second point's sequence can indicate direction.
        /// </summary>
        /// <param name="tips">The information tips.</param>
        /// <param name="first">The first point.</param>
        /// <param name="second">The second point.</param>
        public void PickBoxDirectional(string tips, out XYZ first, out XYZ second)
        {
            PickedBox box = this.m_selection.PickBox(PickBoxStyle.Directional, tips);
            // The box's Min and Max are handed out as first and second. Z gets the same
            // truncate-and-clamp as in PickBox.
            first = box.Min;
            second = box.Max;
            int z = (Int32) first.Z;
            first = new XYZ(first.X, first.Y, z > 0 ? z : 0);
            z = (Int32) second.Z;
            second = new XYZ(second.X, second.Y, z > 0 ? z : 0);
        }

        /// <summary>
        ///     Pick the object on element.The object can only can be point,line,face.
        /// </summary>
        /// <typeparam name="T">Type can be GeometryObject point,line,face.</typeparam>
        /// <param name="elePass">The element pass.</param>
        /// <param name="tips">The prompt tips.</param>
        /// <param name="element">The element picked on.</param>
        /// <returns>The Object with certain type.</returns>
        public T PickGeometryObjectOnElement<T>(LzSelectionPass elePass, string tips, out Element element)
            where T : GeometryObject
        {
            // The pass filters elements only; LzSelectionPass.AllowReference accepts every
            // reference on an accepted element. The result is null when the picked geometry is not
            // a T.
            Reference pickedObj = this.m_selection.PickObject(ObjectType.Subelement, elePass, Tips(tips));
            element = this.m_doc.GetElement(pickedObj);
            GeometryObject geo = this.m_doc.GetElement(pickedObj).GetGeometryObjectFromReference(pickedObj);
            return geo as T;
        }

        /// <summary>
        ///     Pick the object on element.The object can only can be point,line,face.
        /// </summary>
        /// <typeparam name="TGeometry">The subelement point,line,face.</typeparam>
        /// <typeparam name="TElement">The element type to pick on.</typeparam>
        /// <param name="tips">The prompt tips.</param>
        /// <param name="element">The element picked on.</param>
        /// <returns>The Object with certain type.</returns>
        public TGeometry PickGeometryObjectOnElement<TGeometry, TElement>(string tips, out TElement element)
            where TGeometry : GeometryObject where TElement : Element
        {
            LzClassPass elePass = new LzClassPass(typeof (TElement));
            bool isCurve = typeof (TGeometry) == typeof (Curve);
            Func<Document, Reference, XYZ, bool> func = (doc, r, p) =>
            {
                return isCurve || r.GlobalPoint.DistanceTo(p) < 0.001;
            };
            // Only elements of exact type TElement can be picked. A geometry object of another
            // kind returns null, for example an edge curve when TGeometry is Face.
            Reference pickedObj = this.m_selection.PickObject(ObjectType.Subelement, elePass, Tips(tips));
            element = this.m_doc.GetElement(pickedObj) as TElement;
            GeometryObject geo = this.m_doc.GetElement(pickedObj).GetGeometryObjectFromReference(pickedObj);
            return geo as TGeometry;
        }

        /// <summary>
        /// A null or empty prompt falls back to a fixed default.
        /// </summary>
        private string Tips(string tips)
        {
            return string.IsNullOrEmpty(tips) ? "请拾取对象" : tips;
        }

        private Element ToElement(Reference r)
        {
            // A null reference maps to null instead of a lookup.
            return r == null ? null : this.m_doc.GetElement(r);
        }

        private Element ToElement<T>(Reference r) where T : Element
        {
            return r == null ? null : this.m_doc.GetElement(r) as T;
        }
    }
}
