using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace JALNENIA.BIM.RevitCommonLib
{
    /// <summary>
    ///     Define the relationship between the current filter(this) and the next filter.
    /// </summary>
    public enum PassLogic
    {
        /// <summary>
        /// And short-circuits: the sub pass is not consulted once the current pass rejects.
        /// </summary>
        And,
        /// <summary>
        /// Or short-circuits: the sub pass is not consulted once the current pass accepts.
        /// </summary>
        Or,
        /// <summary>
        /// Not acts as exclusive-or: it passes when exactly one of the two passes accepts. Example:
        /// current true and sub false gives true; both true gives false.
        /// </summary>
        Not,
        /// <summary>
        /// Ignores the sub pass, exactly as if there were none.
        /// </summary>
        Independent
    }

    /// <summary>
    ///     A selection pass for Revit UI,you can operate your custom filter,and derivate from this class to implement special
    /// function,or just use those sub-classes.Memory logic:
    ///     A.And(LzSelectionPass)
    ///     Logic of independent and null subpass is the same.
    /// </summary>
    public abstract class LzSelectionPass : ISelectionFilter
    {
        /// <summary>
        ///     The relationship is "And".
        /// </summary>
        private PassLogic m_logic;

        /// <summary>
        ///     The sub pass. Is have, you should specify the independence and logic between the two pass.
        /// </summary>
        private LzSelectionPass m_subPass;

        /// <summary>
        ///     It's a virtual method for user to implement.
        /// </summary>
        /// <param name="element">the element to filter.</param>
        /// <returns>bool</returns>
        protected abstract bool CurrentAllow(Element element);

        /// <summary>
        /// The parameterless form leaves the sub pass null, so only CurrentAllow decides.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected LzSelectionPass()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected LzSelectionPass(LzSelectionPass subPass, PassLogic logic)
        {
            // With a null subPass the logic value is never read.
            this.m_subPass = subPass;
            this.m_logic = logic;
        }

        /// <summary>
        /// Sub passes are evaluated recursively, so a chain can nest several passes. It must not
        /// loop back to an earlier pass, or the recursion never ends.
        /// </summary>
        public bool AllowElement(Element element)
        {
            //just current filter
            if (this.m_subPass == null)
            {
                return CurrentAllow(element);
            }

            if (this.m_logic == PassLogic.Independent)
            {
                return CurrentAllow(element);
            }
            switch (this.m_logic)
            {
                case PassLogic.And:
                    return CurrentAllow(element) && this.m_subPass.AllowElement(element);
                case PassLogic.Or:
                    return CurrentAllow(element) || this.m_subPass.AllowElement(element);
                case PassLogic.Not:
                    return CurrentAllow(element) != this.m_subPass.AllowElement(element);
            }
            // Reached only for a PassLogic value outside the four named members, such as one cast
            // from an integer.
            throw new ArgumentOutOfRangeException();
        }

        public bool AllowReference(Reference reference, XYZ point)
        {
            // Every reference on an accepted element passes; this class filters on elements only.
            return true;
        }
    }

    /// <summary>
    ///     A selection pass for Revit UI,you can operate your custom filter,and derivate from this class to implement special
    /// function,or just use those sub-classes.Memory logic:
    ///     A.And(LzSelectionPass)
    ///     Logic of independent and null subpass is the same.
    /// </summary>
    public abstract class LzSelectionPass4Geometry : ISelectionFilter
    {
        /// <summary>
        ///     Revit document fot operated.
        /// </summary>
        protected Document m_doc;

        /// <summary>
        ///     The relationship is "And".
        /// </summary>
        private PassLogic m_logic;

        /// <summary>
        ///     The sub pass. Is have, you should specify the independence and logic between the two pass.
        /// </summary>
        private LzSelectionPass4Geometry m_subPass;

        /// <summary>
        ///     It's a virtual method for user to implement.
        /// </summary>
        /// <param name="reference">The reference picked.</param>
        /// <param name="position">The picked position.</param>
        /// <returns>bool</returns>
        protected abstract bool CurrentAllow(Reference reference, XYZ position);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected LzSelectionPass4Geometry(Document doc)
        {
            // m_doc is kept for derived passes to resolve the picked references.
            this.m_doc = doc;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected LzSelectionPass4Geometry(Document doc, LzSelectionPass4Geometry subPass, PassLogic logic)
        {
            this.m_doc = doc;
            this.m_subPass = subPass;
            this.m_logic = logic;
        }

        public bool AllowElement(Element elem)
        {
            // Every element passes, so all filtering is done on the picked reference and position.
            return true;
        }

        /// <summary>
        /// The same combination rules as LzSelectionPass.AllowElement, applied to reference and
        /// position.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position)
        {
            //just current filter
            if (this.m_subPass == null)
            {
                return CurrentAllow(reference, position);
            }

            if (this.m_logic == PassLogic.Independent)
            {
                return CurrentAllow(reference, position);
            }

            switch (this.m_logic)
            {
                case PassLogic.And:
                    return CurrentAllow(reference, position) && this.m_subPass.AllowReference(reference, position);
                case PassLogic.Or:
                    return CurrentAllow(reference, position) || this.m_subPass.AllowReference(reference, position);
                case PassLogic.Not:
                    return CurrentAllow(reference, position) != this.m_subPass.AllowReference(reference, position);
            }
            // Reached only for a PassLogic value outside the four named members.
            throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    ///     A mixed method cooperate with UI or pass settings.
    /// </summary>
    public class LzValidatorPicker
    {
        private ControlValidator m_validator;

        private LzPicker m_picker;

        /// <summary>
        ///     Initializes a new instance of the <see cref="LzValidatorPicker" /> class.
        /// </summary>
        /// <param name="uidoc">The UIdocument.</param>
        /// <param name="validator">The update user interface.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LzValidatorPicker(UIDocument uidoc, ControlValidator validator)
        {
            // Creates a fresh picker on the UI document; the other constructor shares an existing
            // picker.
            this.m_picker = new LzPicker(uidoc);
            this.m_validator = validator;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="LzValidatorPicker" /> class.
        /// </summary>
        /// <param name="picker">The LzPicker.</param>
        /// <param name="validator">The update user interface.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LzValidatorPicker(LzPicker picker, ControlValidator validator)
        {
            this.m_picker = picker;
            this.m_validator = validator;
        }

        /// <summary>
        ///     User can use this function in the revit UI to pick some elements of specified element type.
        /// LzElementFilter can be custom.If null there is no filter work.
        /// </summary>
        /// <typeparam name="T">Requete element type.</typeparam>
        /// <param name="tips">Inform user to do sth.</param>
        /// <returns>Generic specified type.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<T> RectElements<T>(string tips) where T : Element
        {
            // Update runs after the UI pick ends but before the elements are resolved, since the
            // lookup is deferred until enumeration. A cancelled pick throws before Update is
            // reached.
            IEnumerable<T> elements = this.m_picker.RectElements<T>(tips);
            // A null validator is allowed and only skips the update.
            this.m_validator?.Update();
            return elements;
        }

        /// <summary>
        ///     Use customized filter to pick elements
        /// </summary>
        /// <param name="pass">The filter for picking.</param>
        /// <param name="tips">Informing user to do something.</param>
        /// <returns>Element type fixed.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Element> RectElements(LzSelectionPass pass, string tips)
        {
            // Same ordering: the pick finishes, then Update runs, then the caller enumerates.
            IEnumerable<Element> elements = this.m_picker.RectElements(pass, tips);
            this.m_validator?.Update();
            return elements;
        }

        /// <summary>
        ///     Pick element using customized pass.Pick one element.
        /// </summary>
        /// <param name="pass">User's customized pass,or Category or Sub-Pass.</param>
        /// <param name="tips">User's words.</param>
        /// <returns>The picked element in the UI.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Element PickElement(LzSelectionPass pass, string tips)
        {
            Element element = this.m_picker.PickElement(pass, tips);
            this.m_validator?.Update();
            return element;
        }

        /// <summary>
        ///     Pick element using customized pass.Pick one element.
        /// We can get the picked point on the Revit UI.
        /// </summary>
        /// <param name="pass">User's customized pass,or Category or Sub-Pass.</param>
        /// <param name="tips">User's words.</param>
        /// <param name="point">The picked point by user.</param>
        /// <returns>The picked element in the UI.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Element PickElement(LzSelectionPass pass, string tips, out XYZ point)
        {
            // Forwards directly; the validator is not updated after this pick.
            return this.m_picker.PickElement(pass, tips, out point);
        }

        /// <summary>
        ///     User can use this function in the revit UI to pick a elements of specified element type.
        /// LzElementFilter can be custom.If null there is no filter work.
        /// </summary>
        /// <typeparam name="T">Requete element type.</typeparam>
        /// <param name="tips">Inform user to do sth.</param>
        /// <returns>Generic specified type.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T PickElement<T>(string tips) where T : Element
        {
            T t = this.m_picker.PickElement<T>(tips);
            this.m_validator?.Update();
            return t;
        }

        /// <summary>
        ///     User can use this function in the revit UI to multiple-pick elements of specified element type.
        /// LzElementFilter can be custom.If null there is no filter work.
        /// </summary>
        /// <typeparam name="T">Requete element type.</typeparam>
        /// <param name="tips">Inform user to do sth.</param>
        /// <returns>Generic specified type.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Element> PickElements(LzSelectionPass pass, string tips)
        {
            IEnumerable<Element> elements = this.m_picker.PickElements(pass, tips);
            this.m_validator?.Update();
            return elements;
        }

        /// <summary>
        ///     User can use this function in the revit UI to multiple-pick elements of specified element type.
        /// LzElementFilter can be custom.If null there is no filter work.
        /// </summary>
        /// <typeparam name="T">Requete element type.</typeparam>
        /// <param name="tips">Inform user to do sth.</param>
        /// <returns>Generic specified type.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<T> PickElements<T>(string tips) where T : Element
        {
            // Update fires before any cast to T runs, because the inner query is deferred.
            IEnumerable<T> elements = this.m_picker.PickElements<T>(tips);
            this.m_validator?.Update();
            return elements;
        }

        /// <summary>
        ///     User can use this to pick a point.Defaultly does not support snap
        /// </summary>
        /// <param name="tips">The tip.</param>
        /// <param name="snap">The snap of object.</param>
        /// <returns>Selected Point.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public XYZ PickPoint(string tips, ObjectSnapTypes snap = ObjectSnapTypes.Endpoints | ObjectSnapTypes.Midpoints |
                                                                 ObjectSnapTypes.Nearest | ObjectSnapTypes.WorkPlaneGrid |
                                                                 ObjectSnapTypes.Intersections | ObjectSnapTypes.Centers |
                                                                 ObjectSnapTypes.Perpendicular | ObjectSnapTypes.Tangents |
                                                                 ObjectSnapTypes.Quadrants)
        {
            // Update follows a completed pick and is skipped when the pick throws.
            XYZ point = this.m_picker.PickPoint(tips, snap);
            this.m_validator?.Update();
            return point;
        }

        /// <summary>
        ///     Pick selecte point.TransactionScoep must be provided to avoid family temporary file to be created on user's disk.
        /// </summary>
        /// <param name="trans">Transaction working now.</param>
        /// <param name="tips">The tip.</param>
        /// <param name="snap">The snap of object.</param>
        /// <returns>Selected Point.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public XYZ PickPointUnderTransaction(Transaction trans, string tips,
            ObjectSnapTypes snap = ObjectSnapTypes.Endpoints | ObjectSnapTypes.Midpoints | ObjectSnapTypes.Nearest |
                                   ObjectSnapTypes.WorkPlaneGrid | ObjectSnapTypes.Intersections |
                                   ObjectSnapTypes.Centers | ObjectSnapTypes.Perpendicular |
                                   ObjectSnapTypes.Tangents | ObjectSnapTypes.Quadrants)
        {
            // Forwards without a validator update. A cancelled pick returns null here instead of
            // throwing.
            return this.m_picker.PickPointUnderTransaction(trans, tips, snap);
        }

        /// <summary>
        ///     User can user this function to pick a point on a element under quasi constraint.
        ///     This is a batter one then method named "ClickPointOnElement".
        /// </summary>
        /// <param name="pass">The specified filter for Revit.</param>
        /// <param name="tips">The tips that to inform user.</param>
        /// <returns>The picked point.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public XYZ PickPointOnElement(LzSelectionPass pass, string tips)
        {
            Element element;
            // Goes through the overload below, so this pick also updates the validator.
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
        [MethodImpl(MethodImplOptions.NoInlining)]
        public XYZ PickPointOnElement(LzSelectionPass pass, string tips, out Element element)
        {
            // The validator updates only after a successful pick; a cancel throws past it.
            XYZ point = this.m_picker.PickPointOnElement(pass, tips, out element);
            this.m_validator?.Update();
            return point;
        }

        /// <summary>
        ///     Picks one box.Use heigth of zero as plan one.
        /// </summary>
        /// <param name="tips">The information tips.</param>
        /// <param name="min">The min point.</param>
        /// <param name="max">The max point.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PickBox(string tips, out XYZ min, out XYZ max)
        {
            // Box picks do not update the validator.
            this.m_picker.PickBox(tips, out min, out max);
        }

        /// <summary>
        ///     Picks one box and directional.Use heigth of zero as plan one.
        /// Direction means the first and second point's sequence can indicate direction.
        /// </summary>
        /// <param name="tips">The information tips.</param>
        /// <param name="first">The first point.</param>
        /// <param name="second">The second point.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PickBoxDirectional(string tips, out XYZ first, out XYZ second)
        {
            // Forwards without updating the validator.
            this.m_picker.PickBoxDirectional(tips, out first, out second);
        }

        /// <summary>
        ///     Pick the object on element.The object can only can be point,line,face.
        /// </summary>
        /// <typeparam name="T">Type can be GeometryObject point,line,face.</typeparam>
        /// <param name="elePass">The element pass.</param>
        /// <param name="tips">The prompt tips.</param>
        /// <param name="element">The element picked on.</param>
        /// <returns>The Object with certain type.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T PickGeometryObjectOnElement<T>(LzSelectionPass elePass, string tips, out Element element)
            where T : GeometryObject
        {
            // Forwards without a validator update.
            return this.m_picker.PickGeometryObjectOnElement<T>(elePass, tips, out element);
        }

        /// <summary>
        ///     Pick the object on element.The object can only can be point,line,face.
        /// </summary>
        /// <typeparam name="TGeometry">The subelement point,line,face.</typeparam>
        /// <typeparam name="TElement">The element type to pick on.</typeparam>
        /// <param name="tips">The prompt tips.</param>
        /// <param name="element">The element picked on.</param>
        /// <returns>The Object with certain type.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TGeometry PickGeometryObjectOnElement<TGeometry, TElement>(string tips, out TElement element)
            where TGeometry : GeometryObject where TElement : Element
        {
            // Forwards without a validator update; the element and geometry can each come back
            // null.
            return this.m_picker.PickGeometryObjectOnElement<TGeometry, TElement>(tips, out element);
        }
    }
}
