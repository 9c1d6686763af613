/*
 * Carries the objects that a SelectedListBox transfer moved, and whether they went to the
 * right-hand list (true) or back to the left (false).
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB.Electrical;

namespace JALNENIA.BIM.RevitCommonLib
{
    public class ItemAddedOrRemovedEventArgs : EventArgs
    {
        public ItemAddedOrRemovedEventArgs(IList<object> objects, bool isAdded)
        {
            Objects = objects;
            IsAdded = isAdded;
        }

        public bool IsAdded { get; set; }
        public IList<object> Objects { get; set; }
    }
}
