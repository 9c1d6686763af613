/*
 * Grid cell whose editor is a GroupComboBox listing the families kept in the Tag of the row's
 * "fams" cell, each name shown with the row's "typename" value removed. When editing starts, the
 * combo box is cleared and refilled: generic model families are red unless one of their symbols is
 * active and named like the type, other categories are black, and families without a category are
 * left out. With more than one family, a marked item tagged "bothfamilies" is added. A picked
 * item's Family becomes the cell value, and a family value is shown by its name.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Color = System.Drawing.Color;

namespace JALNENIA.BIM.RevitCommonLib
{
	public class DataGridViewComboBoxExCell : DataGridViewTextBoxCell
		{
			public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
			{
				// Mono's text box cell puts its own text box in place of EditType here, so it is skipped there.
				if (Type.GetType("Mono.Runtime") == null)
					base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
				// The cast relies on EditType, which makes the grid create a GroupComboBox as its
				// editing control.
				GroupComboBox comboBox = (GroupComboBox)DataGridView.EditingControl;
				comboBox.Font = DataGridView.Font;
    
				// The typename cell must hold a non-empty value, since ToString fails on null and
				// String.Replace rejects an empty search string.
				var familyTypeName = this.OwningRow.Cells["typename"].Value.ToString();
                // A missing Tag, or one of another type, counts as no families.
                var currentFamilies = this.OwningRow.Cells["fams"].Tag as List<Family> ?? new List<Family>();
				// Items from the previous edit are dropped so that each edit lists only this row's
				// families.
				comboBox.Items.Clear();
				if (currentFamilies.Count > 0)
				{
					if (currentFamilies.Count != 1)
					{
						foreach (var i in currentFamilies)
						{
							if (i.Category != null)
							{
								// Example: with typename "A1", family "Door A1" appears as "Door
								// "; it stays red unless one of its symbols is active and named
								// exactly "A1".
								if (i.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel)
								{
									var comboBoxItem = new GroupComboBoxItem()
									{
										Text = i.Name.Replace(familyTypeName, ""),
                                        DisplayText = i.Name.Replace(familyTypeName, ""),
										GroupIndex = i.Category.Id.IntegerValue,
										Tag = i,
										ForeColor = Color.Red
									};
									foreach (ElementId e in i.GetFamilySymbolIds())
									{
										var elem = (FamilySymbol)i.Document.GetElement(e);
										// Any one active symbol with the exact type name is enough
										// to turn the item black.
										if (elem.IsActive && elem.Name == familyTypeName)
											comboBoxItem.ForeColor = Color.Black;
									}
									comboBox.Items.Add(comboBoxItem);
								}
								else
								{
									// Families of other categories are black; GroupIndex carries
									// the category id, which GroupComboBox uses to pick the glyph
									// it draws.
									var comboBoxItem = new GroupComboBoxItem()
									{
										Text = i.Name.Replace(familyTypeName, ""),
                                        DisplayText = i.Name.Replace(familyTypeName, ""),
										ForeColor = Color.Black,
										GroupIndex = i.Category.Id.IntegerValue,
										Tag = i
									};
									comboBox.Items.Add(comboBoxItem);
								}
							}
						}
					}
					else
					{
						// A single family gets the same treatment as one pass of the loop above.
						if (currentFamilies[0].Category != null)
						{
							if (currentFamilies[0].Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel)
							{
								var comboBoxItem = new GroupComboBoxItem()
								{
									Text = currentFamilies[0].Name.Replace(familyTypeName, ""),
                                    DisplayText = currentFamilies[0].Name.Replace(familyTypeName, ""),
									GroupIndex = currentFamilies[0].Category.Id.IntegerValue,
									ForeColor = Color.Red,
									Tag = currentFamilies[0]
								};
								foreach (ElementId e in currentFamilies[0].GetFamilySymbolIds())
								{
									var elem = (FamilySymbol)currentFamilies[0].Document.GetElement(e);
									if (elem.IsActive && elem.Name == familyTypeName)
									{
										comboBoxItem.ForeColor = Color.Black;
									}
								}
								comboBox.Items.Add(comboBoxItem);
							}
							else
							{
								var comboBoxItem = new GroupComboBoxItem()
								{
									Text = currentFamilies[0].Name.Replace(familyTypeName, ""),
                                    DisplayText = currentFamilies[0].Name.Replace(familyTypeName, ""),
									ForeColor = Color.Black,
									GroupIndex = currentFamilies[0].Category.Id.IntegerValue,
									Tag = currentFamilies[0]
								};
								comboBox.Items.Add(comboBoxItem);
							}
						}
					}
					if (currentFamilies.Count == 1)
                        comboBox.Text = currentFamilies[0].Name.Replace ( familyTypeName,"");
                    // Example: three families whose first is stripped to "Door " give the text
                    // "Door [2]", counting the other two.
                    if (currentFamilies.Count > 1)
                    {
                        comboBox.Text = currentFamilies[0].Name.Replace ( familyTypeName,"")+"["+(currentFamilies.Count - 1).ToString()+"]";
                        // This item keeps the default GroupIndex of -1, so picking it in
                        // GroupComboBox moves the selection on with a Down key, and Mark draws it
                        // with a check. Its string Tag is not a Family, so ParseFormattedValue
                        // keeps the old cell value.
                        var comboBoxItem = new GroupComboBoxItem()
                        {
                            Text = "批量替换相同类型族",
                            DisplayText = comboBox.Text,
                            Tag = "bothfamilies",
                            Mark = true
                        };
                        comboBox.Items.Add(comboBoxItem);
                    }
				}
				else
				{
					// Reached only with no families, so the combo box has just been cleared and
					// items is empty; the visible result is the combo box text and one marked
					// "bothfamilies" item, both set to the fixed literal.
					var items = currentFamilies.ToArray();
					if (items == null || items != null && items.Length == 0)
					{
						foreach (var i in comboBox.Items)
						{
							if (((GroupComboBoxItem)i).Text.Contains (familyTypeName))
							{
								comboBox.Text = ((GroupComboBoxItem)i).Text;
							}
						}
						// The assignment inside the initializer gives the combo box text and the
						// item's display text the same literal.
						var comboBoxItem = new GroupComboBoxItem()
						{
							Text = "批量替换相同类型族",
                            DisplayText = comboBox.Text="批量替换相同类型族",
							Tag = "bothfamilies",
							Mark = true
						};
						comboBox.Items.Add(comboBoxItem);
					}
					foreach (var i in items)
					{
						if (i.Name == familyTypeName)
						{
							var comboBoxItem = new GroupComboBoxItem()
                               
							{
								Text = i.Document.GetElement(i.GetFamilySymbolIds().First()).Name,
                                DisplayText = familyTypeName,
								ForeColor = Color.Black,
								Tag = i.Document.GetElement(i.GetFamilySymbolIds().First())
							};
							comboBox.Text = familyTypeName;
							comboBox.Items.Add(comboBoxItem);
							break;
						}
                        else
                        {
                            var comboBoxItem = new GroupComboBoxItem()
                            {
                               

                                Text = i.Document.GetElement(i.GetFamilySymbolIds().First()).Name,
                                DisplayText = i.Document.GetElement(i.GetFamilySymbolIds().First()).Name + "(替换为:" + i.Document.GetElement(i.GetFamilySymbolIds().First()).Name + ")",
                                ForeColor = Color.Red,
                                Tag = i.Document.GetElement(i.GetFamilySymbolIds().First())
                            };
                            comboBox.Text = familyTypeName + "(替换为:" + i.Document.GetElement(i.GetFamilySymbolIds().First()).Name + ")";
                            comboBox.Items.Add(comboBoxItem);
                            break;
                        }
					}
				}
			}

			/// <summary>
			/// DataGridView reads this to create the editing control that InitializeEditingControl
			/// casts.
			/// </summary>
			public override Type EditType
			{
				get
				{
					return typeof(GroupComboBox);
				}
			}

			/// <summary>
			/// Values stored in the cell are Family objects, not strings.
			/// </summary>
			public override Type ValueType
			{
				get
				{
					return typeof(Family);
				}
			}

			/// <summary>
			/// The picked item's Family becomes the value; the cell shows the family's name.
			/// </summary>
			public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter formattedValueTypeConverter, System.ComponentModel.TypeConverter valueTypeConverter)
			{
				// No selection, or a Tag that is not a Family such as the "bothfamilies" string,
				// leaves the current Value unchanged.
				return ((DataGridView.EditingControl as GroupComboBox)?.SelectedItem as GroupComboBoxItem)?.Tag as Family ?? Value;
			}

			protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter valueTypeConverter, System.ComponentModel.TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
			{
				// Family values show their Name; null or any other value uses the text cell's
				// default formatting.
				return value is Family family ? family.Name : base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
			}

			/// <summary>
			/// New rows start with no family.
			/// </summary>
			public override object DefaultNewRowValue
			{
				get
				{
					return null;
				}
			}
		}
    
}
