/*
 * Restricts interactive picking to elements that pass an optional validator and then either a
 * category list or a predicate. References are accepted at any point.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace JALNENIA.BIM.RevitCommonLib
{
	public sealed class SelectionFilter<T> : ISelectionFilter where T : Element
	{
		private Autodesk.Revit.DB.Document doc;
		private BuiltInCategory[] builtinCategorys;
		private ControlValidator validator;


		public SelectionFilter(Autodesk.Revit.DB.Document document, params BuiltInCategory[] builtinCategorys)
		{
			this.doc = document;
			this.builtinCategorys = builtinCategorys;
		}

		public SelectionFilter(Document doc, ControlValidator validator, params BuiltInCategory[] builtinCategorys)
		{
			this.doc = doc;
			this.builtinCategorys = builtinCategorys;
			this.validator = validator;

		}

		private Func<Element, bool> _predicate;
		public SelectionFilter(Document doc, Func<Element, bool> predicate)
		{
			this.doc = doc;
			_predicate = predicate;
		}

		public SelectionFilter(Document doc, Func<Element, bool> predicate, ControlValidator validator)
		{
			this.doc = doc;
			this._predicate = predicate;
			this.validator = validator;
		}

		public bool AllowElement(Element element)
		{
			// Elements without a category are rejected before the validator, category list or
			// predicate is consulted.
			if (element == null || element.Category == null)
				return false;

			if (validator == null || validator.Validate(element))
			{
				// A non-empty category list takes precedence over the predicate. With neither set,
				// every element that passes the validator is allowed.
				if (builtinCategorys != null && builtinCategorys.Length > 0)
				{
					foreach (var builtinCot in builtinCategorys)
					{
						// Builds an id from each listed built-in category and returns on the first
						// match with the element's category id.
						if (element.Category.Id == new ElementId(builtinCot))
							return true;
					}
					return false;
				}
				else if (_predicate != null)
					return _predicate(element);
				else
					return true;
			}

			return false;
		}

		public bool AllowReference(Reference refer, XYZ point)
		{
			return true;
		}
	}
}
