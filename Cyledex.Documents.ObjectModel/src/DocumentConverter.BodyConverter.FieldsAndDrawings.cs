using System;
using System.Collections.Generic;

using OpenXmlWord = DocumentFormat.OpenXml.Wordprocessing;
using OpenXmlVml = DocumentFormat.OpenXml.Vml;

using d2c = Cyledex.Documents.ObjectModel;
using d2cSh = Cyledex.Documents.ObjectModel.Shapes;
using d2cCF = Cyledex.Documents.ObjectModel.Fields;

internal sealed partial class DocumentConverter
{
	internal sealed partial class BodyConverter
	{
		#region Methods

		#region Run contents

		void ConvertDrawing(OpenXmlWord.Drawing source)
		{
			d2cSh.ShapeBase shape = owner.resourceResolver.CreateShape(source.Inline, source.Anchor, part);
			// A null shape from the resolver means the drawing has no model counterpart, and
			// nothing is added to the current collection.
			if (shape == null)
			{
				return;
			}

			collectionStack.Peek().Add(shape);
		}

		void ConvertVmlShape(OpenXmlVml.Shape shape)
		{
			d2cSh.ShapeBase ds = CreateVmlShape(shape);
			if (ds == null)
			{
				return;
			}


			collectionStack.Peek().Add(ds);
		}

		void ConvertVmlLine(OpenXmlVml.Line line)
		{
			var ds = CreateVmlLine(line);

			if (ds == null)
			{
				return;
			}

			collectionStack.Peek().Add(ds);
		}

		void ConvertVmlRectangle(OpenXmlVml.Rectangle source)
		{
			var ds = CreateVmlRectangle(source);
			if (ds == null)
			{
				return;
			}

			collectionStack.Peek().Add(ds);
		}

		/// <summary>
		/// Shapes, lines and rectangles all go through the same conversion, using their own inline
		/// style.
		/// </summary>
		d2cSh.ShapeBase CreateVmlShape(OpenXmlVml.Shape source)
		{
			return ConvertShape(source, source.Style);
		}

		d2cSh.ShapeBase CreateVmlLine(OpenXmlVml.Line source)
		{
			return ConvertShape(source, source.Style);
		}

		d2cSh.ShapeBase CreateVmlRectangle(OpenXmlVml.Rectangle source)
		{
			return ConvertShape(source, source.Style);
		}


		#endregion Run contents

		#region Fields

		void ConvertSimpleField(OpenXmlWord.SimpleField source)
		{
			var peeked = collectionStack.Peek();

			//For SimpleField add FieldStart and FieldEnd to simulate complex field
			peeked.Add(new d2c.Run(new d2cCF.FieldStart()));

			// A missing or valueless instruction becomes an empty instruction run rather than no
			// run, so the five-part sequence is always emitted.
			string instruction = source.Instruction != null && source.Instruction.HasValue ? source.Instruction.Value : string.Empty;

			//Add FieldCode
			peeked.Add(new d2c.Run(new d2cCF.FieldInstructionText(instruction)));

			//Add FieldSeparator
			peeked.Add(new d2c.Run(new d2cCF.FieldSeparator()));

			//Add SimpleField results
			var parent = elementStack.Count > 0 ?
				elementStack.Peek() :
				null;

			//add child elements
			ConvertChildren(source.ChildElements, parent);

			//Add FieldEnd
			peeked.Add(new d2c.Run(new d2cCF.FieldEnd()));
		}

		void ConvertFieldCode(OpenXmlWord.FieldCode source)
		{
			// InnerText joins all descendant text, so an instruction split across child nodes
			// arrives as one string.
			string instruction = source.InnerText;
			collectionStack.Peek().Add(new d2cCF.FieldInstructionText(instruction));
		}

		#endregion Fields

		#region Form Fields

		void ConvertFormFieldData(OpenXmlWord.FormFieldData source)
		{
			// Form field data is only processed while a FieldStart is on top of the element stack,
			// which happens when a begin field char converts its children.
			var fieldStart = elementStack.Peek() as d2cCF.FieldStart;
			//if the fieldchar (begin) doesn't have any formfield data then nothing to do really
			if (fieldStart == null)
			{
				return;
			}

			d2cCF.FormField field;

			// A check box, then a text input, then a drop-down list is the precedence. Only the
			// first kind present is converted, and data with none of them is ignored.
			var c = source.GetFirstChild<OpenXmlWord.CheckBox>();
			if (c != null)
			{
				field = ConvertCheckBox(c);
			}
			else
			{
				var textInput = source.GetFirstChild<OpenXmlWord.TextInput>();
				if (textInput != null)
				{
					field = ConvertTextInput(textInput);
				}
				else
				{
					var dropDown = source.GetFirstChild<OpenXmlWord.DropDownListFormField>();
					//if this is a dropdown then create a dropdown...otherwise there is no formfield 
					//and nothing to do really
					if (dropDown != null)
					{
						field = ConvertDropDown(dropDown);
					}
					else
					{
						return;
					}
				}
			}


			//Is the <w:enabled> element present?
			OpenXmlWord.Enabled enabled = source.GetFirstChild<OpenXmlWord.Enabled>();
			if (enabled != null)
			{
				//[w:enabled]
				//If present, then this field's value specifies whether the form field is enabled or disabled. 
				//The default value for this element is true. If true, then this form field can 
				//receive user input, and the contents of this form field are modified. Otherwise, 
				//the form field is disabled 
				field.IsEnabled =
					(enabled.Val == null || (enabled.Val.HasValue && enabled.Val.Value == true));
			}
			else
			{
				// With no w:enabled element the field is treated as disabled, which is the
				// opposite of the case where the element is present but has no val.
				field.IsEnabled = false;
			}

			var name = source.GetFirstChild<OpenXmlWord.FormFieldName>();
			if (name != null && name.Val != null && name.Val.HasValue)
			{
				field.Name = name.Val.Value;
			}

			//insert formfield before field start
			int index = fieldStart.GetContainingList().IndexOf(fieldStart);
			// Inserting the form field directly before its FieldStart in the same containing list
			// keeps both as siblings. Adding the same FieldStart twice throws, so each begin
			// character can carry at most one form field.
			fieldStart.GetContainingList().Insert(index, field);


			if (api == null)
			{
				api = new Dictionary<d2cCF.FieldStart, d2cCF.FormField>();
			}

			api.Add(fieldStart, field);
		}

		d2cCF.CheckBox ConvertCheckBox(OpenXmlWord.CheckBox checkBox)
		{
			d2cCF.CheckBox cb = new d2cCF.CheckBox();

			//set autoSize flag - The 'on' value corresponds to a true state; 
			//the 'off' value corresponds to the false state. If this setting is omitted 
			//for this form field's check box, then its value shall default to false.
			var auto = checkBox.GetFirstChild<OpenXmlWord.AutomaticallySizeFormField>();
			if (auto != null)
			{
				// An element present with no val means on, which matches the OOXML on/off default.
				// An explicit false val gives false.
				cb.AutoSize = (auto.Val == null || (auto.Val.HasValue && auto.Val.Value == true));
			}
			else
			{
				cb.AutoSize = false;
			}

			//set checked flag - The 'on' value corresponds to a true state; the 'off' 
			//value corresponds to the false state. If this setting is omitted for this 
			//form field's check box, then its value shall default to false.
			var ic = checkBox.GetFirstChild<OpenXmlWord.DefaultCheckBoxFormFieldState>();
			if (ic != null)
			{
				cb.IsChecked = (ic.Val == null || (ic.Val.HasValue && ic.Val.Value == true));
			}
			else
			{
				cb.IsChecked = false;
			}

			//set font size of the checkbox - this value represents the size of the checkbox in half-points (1/144 of an inch)
			//If this element is omitted, the size of the box shall be specified by the document's font size 
			//(or the font size of the containing table cell if this formfield appears within a table). If 
			//this element is present, then it specifies the size of this form field's check box in half-points. 
			//This value may range from 1/2 point to 4086 half-points.
			var s = checkBox.GetFirstChild<OpenXmlWord.FormFieldSize>();
			double size;
			if (s != null &&
				s.Val != null &&
				s.Val.HasValue &&
				TryParseLength(s.Val, out size))
			{
				// The size is converted only when it parses as a length, and otherwise the check
				// box keeps its own default size.
				cb.Size = d2c.Length.ccn(size);
			}

			return cb;
		}

		d2cCF.TextInput ConvertTextInput(OpenXmlWord.TextInput textBox)
		{
			d2cCF.TextInput ti = new d2cCF.TextInput();

			var f = textBox.GetFirstChild<OpenXmlWord.Format>();
			if (f != null && f.Val != null && f.Val.HasValue)
			{
				ti.Format = f.Val.Value;
			}

			var m = textBox.GetFirstChild<OpenXmlWord.MaxLength>();
			if (m != null && m.Val != null && m.Val.HasValue)
			{
				ti.MaxLength = m.Val.Value;
			}

			var def = textBox.GetFirstChild<OpenXmlWord.DefaultTextBoxFormFieldString>();
			if (def != null && def.Val != null && def.Val.HasValue)
			{
				ti.Text = def.Val.Value;
			}

			var text = textBox.GetFirstChild<OpenXmlWord.TextBoxFormFieldType>();
			if (text != null && text.Val != null && text.Val.HasValue)
			{
				// The calculated type maps to Expression. Any value not listed falls back to plain
				// text.
				switch (text.Val.Value)
				{
					case OpenXmlWord.TextBoxFormFieldValues.Calculated:
						ti.Type = d2cCF.TextInputType.Expression;
						break;
					case OpenXmlWord.TextBoxFormFieldValues.CurrentDate:
						ti.Type = d2cCF.TextInputType.CurrentDate;
						break;
					case OpenXmlWord.TextBoxFormFieldValues.CurrentTime:
						ti.Type = d2cCF.TextInputType.CurrentTime;
						break;
					case OpenXmlWord.TextBoxFormFieldValues.Date:
						ti.Type = d2cCF.TextInputType.Date;
						break;
					case OpenXmlWord.TextBoxFormFieldValues.Number:
						ti.Type = d2cCF.TextInputType.Number;
						break;
					case OpenXmlWord.TextBoxFormFieldValues.Regular:
						ti.Type = d2cCF.TextInputType.Text;
						break;
					default:
						//The value is set as Default in OOXML, however there is no default in Word 
						//in terms of restricting input.
						ti.Type = d2cCF.TextInputType.Text;
						break;
				}
			}
			else
			{
				ti.Type = d2cCF.TextInputType.Text;
			}

			return ti;
		}

		d2cCF.DropDown ConvertDropDown(OpenXmlWord.DropDownListFormField source)
		{
			d2cCF.DropDown dropDown = new d2cCF.DropDown();
			//Always initialise the items collection - an empty DropDown elements
			//needs to render while in design time
			dropDown.Items = new List<string>();
			foreach (var li in source.Elements<OpenXmlWord.ListEntryFormField>())
			{
				string text;
				//if there is no val element then set the value to empty string like word does
				if (li.Val != null && li.Val.HasValue)
				{
					text = li.Val.Value;
				}
				else
				{
					text = string.Empty;
				}

				dropDown.Items.Add(text);
			}

			//set the default selected index of the dropdown
			var def = source.GetFirstChild<OpenXmlWord.DefaultDropDownListItemIndex>();
			if (def != null && def.Val != null && def.Val.HasValue)
			{
				// The index is copied without checking it against the item count, and an empty
				// list still receives it.
				dropDown.SelectedItemIndex = def.Val.Value;
			}

			return dropDown;
		}

		#endregion Form Fields

		#endregion Methods
	}
}
