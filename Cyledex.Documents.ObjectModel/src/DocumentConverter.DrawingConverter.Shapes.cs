/*
 * Turns Open XML drawing elements from a word-processing document into the object model's picture
 * and shape objects. CreatePicture takes a blip fill, loads the embedded image bytes from the
 * related image part and copies the crop from its source rectangle. CreateShape builds a shape
 * from a wordprocessing shape: preset geometry, adjust formulas, theme style references, then
 * direct shape properties, then any text box content through a BodyConverter. Theme style
 * references are resolved by the owner's color resolver. ApplyInlineLayout copies an inline
 * drawing's wrap distances and extent onto a shape.
 */
using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Drawing;
using Cyledex.Documents.ObjectModel;
using _A = DocumentFormat.OpenXml.Drawing;
using _P = DocumentFormat.OpenXml.Drawing.Pictures;
using _DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using _D = Cyledex.Documents.ObjectModel.Shapes;
using _WP = DocumentFormat.OpenXml.Office2010.Word.DrawingShape;

internal sealed partial class DocumentConverter {
    private sealed partial class DrawingConverter {
        /// <summary>
        /// Returns null when the element is neither a blip fill nor a picture, or when the blip has
        /// no embed id. Throws when the id resolves to a part that is not an image part. Shape
        /// properties are looked up only as a direct child of element.
        /// </summary>
        private _D.Picture CreatePicture(OpenXmlElement element, OpenXmlPart part) {
            _P.BlipFill blipFill = null;

            if (element is _P.BlipFill)
                blipFill = (_P.BlipFill)element;
            else if (element is _P.Picture)
                blipFill = ((_P.Picture)element).BlipFill;
            else
                return null;

            _A.Blip blip = blipFill.Blip;

            _D.Picture pic = new _D.Picture();
            _P.ShapeProperties shapeProps = element.GetFirstChild<_P.ShapeProperties>();
            if (shapeProps != null)
                ApplyShapeProperties(pic, shapeProps);

            if (blip.Embed != null && blip.Embed.HasValue) {
                ImagePart image = part.GetPartById(blip.Embed.Value) as ImagePart;
                if (image == null)
                    throw new Exception(string.Format(ExceptionStrings.PIC_ImgPartNotExist, (blip.Embed).Value));
                // Reads the whole image stream into one array sized by the stream length;
                // disposing the reader also closes the part stream.
                using (BinaryReader reader = new BinaryReader(image.GetStream())) {
                    pic.ImageData = _D.ImageData.FromBytes(reader.ReadBytes((int)reader.BaseStream.Length));
                }
            } else {
                return null;
            }

            // Source rectangle edges are in thousandths of a percent, so dividing by 1000 gives
            // percent: l="25000" becomes CropLeft 25.0, a quarter of the width. Absent edges keep
            // their defaults.
            _A.SourceRectangle sr = blipFill.SourceRectangle;
            if (sr != null) {
                if (sr.Left != null && sr.Left.HasValue)
                    pic.ImageData.CropLeft = sr.Left.Value / 1000.0;
                if (sr.Top != null && sr.Top.HasValue)
                    pic.ImageData.CropTop = sr.Top.Value / 1000.0;
                if (sr.Right != null && sr.Right.HasValue)
                    pic.ImageData.CropRight = sr.Right.Value / 1000.0;
                if (sr.Bottom != null && sr.Bottom.HasValue)
                    pic.ImageData.CropBottom = sr.Bottom.Value / 1000.0;
            }
            return pic;
        }

        /// <summary>
        /// Style, geometry and direct properties are applied only when a ShapeProperties child
        /// exists, because ApplyShapeStyle is reached only through the three-argument
        /// ApplyShapeProperties.
        /// </summary>
        private _D.Shape CreateShape(_WP.WordprocessingShape a, OpenXmlPart e) {
            _D.Shape s = new _D.Shape();
            _WP.ShapeProperties sp = a.GetFirstChild<_WP.ShapeProperties>();
            if (sp != null)
                ApplyShapeProperties(s, a, sp);
            _WP.TextBoxInfo2 tb = (_WP.TextBoxInfo2)a.FirstOrDefault(e1 => e1 is _WP.TextBoxInfo2);
            if (tb != null)
                ApplyTextBox(s, a, tb, e);
            return s;
        }

        private void ApplyTextBox(_D.Shape s, _WP.WordprocessingShape a, _WP.TextBoxInfo2 tb, OpenXmlPart p) {
            if (tb.TextBoxContent == null) return;
            // Converted text box paragraphs are appended straight into the shape's content element
            // collection.
            BodyConverter ctx = new BodyConverter(owner, p, s.Content.Elements);
            ctx.Convert(tb.TextBoxContent);
            // When body properties exist, each missing inset becomes zero and Padding is replaced;
            // when they are absent, Padding is left as it was. Example: lIns="91440" EMU is 0.1
            // inch.
            var sp = a.FirstOrDefault(e1 => e1 is _WP.TextBodyProperties);
            if (sp != null) {
                _WP.TextBodyProperties tp = (_WP.TextBodyProperties)sp;
                Length left = (Length)0;
                Length top = (Length)0;
                Length right = (Length)0;
                Length bottom = (Length)0;
                if (tp.LeftInset != null && tp.LeftInset.HasValue)
                    left = Length.FromEmu(tp.LeftInset.Value);
                if (tp.TopInset != null && tp.TopInset.HasValue)
                    top = Length.FromEmu(tp.TopInset.Value);
                if (tp.RightInset != null && tp.RightInset.HasValue)
                    right = Length.FromEmu(tp.RightInset.Value);
                if (tp.BottomInset != null && tp.BottomInset.HasValue)
                    bottom = Length.FromEmu(tp.BottomInset.Value);
                s.Content.Padding = new Padding(left, top, right, bottom);
            }
        }

        private void ApplyShapeProperties(_D.Shape s, _WP.WordprocessingShape a, _WP.ShapeProperties sp) {
            PresetGeometry pGeom = sp.GetFirstChild<PresetGeometry>();
            // Falls back to Line when there is no preset geometry or its preset attribute is
            // unset.
            ShapeTypeValues preset = pGeom != null && pGeom.Preset != null && pGeom.Preset.HasValue ? pGeom.Preset.Value : ShapeTypeValues.Line;
            s.GeometryType = GetGeometryType(preset);
            // Each adjust guide that has both a name and a formula becomes a shape formula, added
            // in document order; other guides are skipped.
            if (pGeom != null && pGeom.AdjustValueList != null) {
                for (int i = 0; i < pGeom.AdjustValueList.ChildElements.Count; i++) {
                    ShapeGuide sg = pGeom.AdjustValueList.ChildElements[i] as ShapeGuide;
                    if (sg != null && sg.Name != null && sg.Name.HasValue) {
                        string fName = sg.Name.Value;
                        if (sg.Formula != null && sg.Formula.HasValue) {
                            string fValue = sg.Formula.Value;
                            _D.Expressions.Formula newFormula = s.CreateFormula(fName, fValue);
                            s.Formulas.Add(newFormula);
                        }
                    }
                }
            }
            // The theme style is applied before the direct shape properties, so the direct
            // properties are written last.
            _WP.ShapeStyle shapeStyle = a.GetFirstChild<_WP.ShapeStyle>();
            if (shapeStyle != null)
                ApplyShapeStyle(s, shapeStyle);
            if (sp != null)
                ApplyShapeProperties(s, sp);
        }

        private void ApplyShapeStyle(_D.ShapeBase shp, _WP.ShapeStyle ss) {
            _A.LineReference lr = ss.LineReference;
            // Style indexes are 1-based and 0 means no style, so only positive indexes are used
            // and 1 is subtracted: idx="2" selects entry 1. The reference's first child is passed
            // along to the resolver.
            if (lr != null && lr.Index != null && lr.Index.HasValue && lr.Index.Value > 0) {
                // A new outline is made only when none is set; an existing outline is updated in
                // place.
                if (!shp.HasValue(_D.ShapeBase.OutlineProperty) && shp.Outline == null)
                    shp.Outline = new _D.ShapeOutline();
                owner.colorResolver.ApplyLineStyle((int)lr.Index.Value - 1, lr.FirstChild, shp.Outline);
            }
            _A.FillReference fr = ss.FillReference;
            if (fr != null && fr.Index != null && fr.Index.HasValue && fr.Index.Value > 0) {
                Brush newBrush = owner.colorResolver.GetFillBrush((int)fr.Index.Value - 1, fr.FirstChild);
                // A null brush from the resolver leaves the current fill unchanged.
                if (newBrush != null)
                    shp.Fill = newBrush;
            }
        }

        /// <summary>
        /// DistanceFromText is always replaced, with zero for each missing distance. Width and
        /// height change only when the extent and its attribute are present: cx="914400" gives one
        /// inch.
        /// </summary>
        public void ApplyInlineLayout(_DW.Inline a, _D.ShapeBase e) {
            Length leftD = (Length)0;
            Length topD = (Length)0;
            Length rightD = (Length)0;
            Length bottomD = (Length)0;
            if (a.DistanceFromLeft != null && a.DistanceFromLeft.HasValue)
                leftD = Length.FromEmu(a.DistanceFromLeft.Value);

            if (a.DistanceFromTop != null && a.DistanceFromTop.HasValue)
                topD = Length.FromEmu(a.DistanceFromTop.Value);

            if (a.DistanceFromRight != null && a.DistanceFromRight.HasValue)
                rightD = Length.FromEmu(a.DistanceFromRight.Value);

            if (a.DistanceFromBottom != null && a.DistanceFromBottom.HasValue)
                bottomD = Length.FromEmu(a.DistanceFromBottom.Value);

            e.DistanceFromText = new Margin(leftD, topD, rightD, bottomD);
            if (a.Extent != null) {
                if (a.Extent.Cx != null && a.Extent.Cx.HasValue)
                    e.Width = Length.FromEmu(a.Extent.Cx.Value);
                if (a.Extent.Cy != null && a.Extent.Cy.HasValue)
                    e.Height = Length.FromEmu(a.Extent.Cy.Value);
            }
        }
    }
}
