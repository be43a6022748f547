 /*
  * Converts DrawingML outline, colour, fill and effect elements from the Open XML SDK into the
  * importer's shape model, and maps preset shape names to geometry types. ApplyOutline reads the
  * width, fill, joint, dash and compound settings and passes any fill child to ReadBrush.
  * ReadBrush calls ReadColor for a solid colour and for each gradient stop. ReadColor resolves
  * scheme or hex colours and then applies colour modifiers through the HSL helpers. ReadEffects
  * dispatches shadow and glow children to their readers, which also use ReadColor, and a second
  * nested type holds the state for converting one chart part, starting from its chart space.
  */
 using System;
 using System.Collections.Generic;
using Cyledex.Documents.ObjectModel.Shapes;
 using System.Linq;

internal sealed partial class DocumentImporter
{
    private sealed partial class ShapeConverter
    {
        /// <summary>
        /// Each of the five properties follows one rule: a value present in the outline element
        /// overwrites the target. When the value is absent, a default is written only if the target
        /// holds nothing under that key yet, so values set by an earlier call survive a later
        /// outline that omits them.
        /// </summary>
        public void ApplyOutline(DocumentFormat.OpenXml.Drawing.Outline outline, DocumentFormat.OpenXml.OpenXmlElement docPart, Cyledex.Documents.ObjectModel.Shapes.ShapeOutline shapeOutline)
        {
            // The width is read as EMUs, where 12700 EMUs make one point; without a width the
            // default is 0.75 pt.
            if (outline.Width != null && outline.Width.HasValue)
                shapeOutline.Width = Cyledex.Documents.ObjectModel.Length.FromEmus(outline.Width.Value);
            else if (!shapeOutline.HasValue(Cyledex.Documents.ObjectModel.Shapes.ShapeOutline.WidthKey))
                shapeOutline.Width = Cyledex.Documents.ObjectModel.Length.FromPoints(.75);

            // Only the first fill-type child counts; the recognised kinds are solid, gradient,
            // pattern, picture and no fill.
            var fill = outline.FirstOrDefault(f => { return f is DocumentFormat.OpenXml.Drawing.SolidFill || f is DocumentFormat.OpenXml.Drawing.GradientFill || f is DocumentFormat.OpenXml.Drawing.PatternFill || f is DocumentFormat.OpenXml.Drawing.BlipFill || f is DocumentFormat.OpenXml.Drawing.NoFill; });
            if (fill != null)
            {
                // ReadBrush returns null both for an explicit no-fill and for a fill it cannot
                // build, and the out flag tells the two apart.
                bool noFill; var b = ReadBrush(fill, docPart, out noFill);
                // An explicit no-fill stores a null brush, clearing any earlier one. A null brush
                // without the flag, from an empty solid fill or a pattern or picture fill, leaves
                // the current brush as it is, and no default is written because a fill element was
                // present.
                if (b != null || noFill)
                    shapeOutline.Brush = b;
            }
            else if (!shapeOutline.HasValue(Cyledex.Documents.ObjectModel.Shapes.ShapeOutline.BrushKey))
                shapeOutline.Brush = Cyledex.Documents.ObjectModel.Brushes.Transparent;

            // The first join child decides the joint type; with none, Miter is the default.
            var joint = (DocumentFormat.OpenXml.OpenXmlElement)outline.FirstOrDefault(f => { return f is DocumentFormat.OpenXml.Drawing.Miter || f is DocumentFormat.OpenXml.Drawing.Round || f is DocumentFormat.OpenXml.Drawing.LineJoinBevel; });
            if (joint is DocumentFormat.OpenXml.Drawing.Miter)
                shapeOutline.JointType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderJointType.Miter;
            else if (joint is DocumentFormat.OpenXml.Drawing.Round)
                shapeOutline.JointType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderJointType.Round;
            else if (joint is DocumentFormat.OpenXml.Drawing.LineJoinBevel)
                shapeOutline.JointType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderJointType.Bevel;
            else if (!shapeOutline.HasValue(Cyledex.Documents.ObjectModel.Shapes.ShapeOutline.JointTypeKey))
                shapeOutline.JointType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderJointType.Miter;


            // Dash presets map onto the model's smaller dash set, so several presets share one
            // target, and any preset not listed falls back to Solid.
            var dash = (DocumentFormat.OpenXml.Drawing.PresetDash)outline.FirstOrDefault(f => { return f is DocumentFormat.OpenXml.Drawing.PresetDash; });
            if (dash != null && dash.Val != null && dash.Val.HasValue)
            {
                // Each case is a discard pattern with a guard, tested in order, so the first guard
                // that matches the preset wins.
                switch (dash.Val.Value)
                {
                    case var _ when dash.Val.Value == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Dash: shapeOutline.DashType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType.Dash; break;

                    case var _ when dash.Val.Value == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.DashDot:
                    case var _ when dash.Val.Value == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDashDot:
                        shapeOutline.DashType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType.DashDot; break;
                    case var _ when dash.Val.Value == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Dot:
                    // Both dot presets become RoundDot.
                    case var _ when dash.Val.Value == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDot:
                        shapeOutline.DashType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType.RoundDot; break;
                    case var _ when dash.Val.Value == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.LargeDash: shapeOutline.DashType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType.LongDash; break;
                    case var _ when dash.Val.Value == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.LargeDashDot: shapeOutline.DashType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType.LongDashDot; break;
                    case var _ when dash.Val.Value == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.LargeDashDotDot:
                    case var _ when dash.Val.Value == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDashDotDot:
                        shapeOutline.DashType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType.LongDashDotDot; break;
                    case var _ when dash.Val.Value == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Solid: shapeOutline.DashType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType.Solid; break;
                    // SystemDash maps to SquareDot, not to Dash.
                    case var _ when dash.Val.Value == DocumentFormat.OpenXml.Drawing.PresetLineDashValues.SystemDash: shapeOutline.DashType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType.SquareDot; break;
                    default: shapeOutline.DashType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType.Solid; break;                            
                }
            }
            else if (!shapeOutline.HasValue(Cyledex.Documents.ObjectModel.Shapes.ShapeOutline.DashTypeKey))
                shapeOutline.DashType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType.Solid;

            // The compound type uses the same present-or-default pattern; Single is both the
            // default and the fallback for values not listed.
            if (outline.CompoundLineType != null && outline.CompoundLineType.HasValue)
            {
                switch (outline.CompoundLineType.Value)
                {
                    case var _ when outline.CompoundLineType.Value == DocumentFormat.OpenXml.Drawing.CompoundLineValues.Double: shapeOutline.CompoundType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderCompoundType.Double; break;
                    case var _ when outline.CompoundLineType.Value == DocumentFormat.OpenXml.Drawing.CompoundLineValues.Single: shapeOutline.CompoundType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderCompoundType.Single; break;
                    case var _ when outline.CompoundLineType.Value == DocumentFormat.OpenXml.Drawing.CompoundLineValues.ThickThin: shapeOutline.CompoundType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderCompoundType.ThickThin; break;
                    case var _ when outline.CompoundLineType.Value == DocumentFormat.OpenXml.Drawing.CompoundLineValues.ThinThick: shapeOutline.CompoundType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderCompoundType.ThinThick; break;
                    case var _ when outline.CompoundLineType.Value == DocumentFormat.OpenXml.Drawing.CompoundLineValues.Triple: shapeOutline.CompoundType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderCompoundType.Triple; break;
                    default: shapeOutline.CompoundType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderCompoundType.Single; break;
                }
            }
            else if (!shapeOutline.HasValue(Cyledex.Documents.ObjectModel.Shapes.ShapeOutline.CompoundTypeKey))
                shapeOutline.CompoundType = Cyledex.Documents.ObjectModel.Shapes.ShapeBorderCompoundType.Single;
        }


        /// <summary>
        /// Returns Color.Empty when the element is neither a scheme colour nor an RGB hex colour,
        /// or when its value is missing, so callers test IsEmpty rather than null. Modifiers are
        /// applied in a fixed order (shade, tint, alpha, saturation, luminance) whatever their
        /// order in the markup, and only the first child of each kind is used.
        /// </summary>
        public Cyledex.Documents.ObjectModel.Color ReadColor(DocumentFormat.OpenXml.OpenXmlElement cc, DocumentFormat.OpenXml.OpenXmlElement docpart)
        {
            HslColor color;
            if (cc is DocumentFormat.OpenXml.Drawing.SchemeColor)
            {
                var sc = (DocumentFormat.OpenXml.Drawing.SchemeColor)cc;
                if (sc.Val == null || !sc.Val.HasValue) return Cyledex.Documents.ObjectModel.Color.Empty;
                // Scheme colours are resolved through the owner's colour resolver in the context
                // of docpart, which ReadOuterShadow and ReadGlow pass as null.
                color = owner.colorResolver.GetColor(sc.Val.Value, docpart).ToHslColor();
            }
            else if (cc is DocumentFormat.OpenXml.Drawing.RgbColorModelHex)
            {
                var rgb = (DocumentFormat.OpenXml.Drawing.RgbColorModelHex)cc;
                if (rgb.Val == null || !rgb.Val.HasValue) return Cyledex.Documents.ObjectModel.Color.Empty;
                color = Cyledex.Documents.ObjectModel.Color.FromHex(rgb.Val.Value).ToHslColor();
            }
            else return Cyledex.Documents.ObjectModel.Color.Empty;


            var shade = cc.GetFirstChild<DocumentFormat.OpenXml.Drawing.Shade>();
            if (shade != null && shade.Val != null && shade.Val.HasValue)
            {
                // Modifier values are scaled so that 100000 is 1.0; a shade of 50000 gives 0.5,
                // which halves the lightness in ShadeColor.
                var coef = (float)shade.Val.Value / 100000;
                color = ShadeColor(color, coef);
            }
            var tint = cc.GetFirstChild<DocumentFormat.OpenXml.Drawing.Tint>();
            if (tint != null && tint.Val != null && tint.Val.HasValue)
            {
                var coef = (float)tint.Val.Value / 100000;
                color = TintColor(color, coef);
            }

            var alpha = cc.GetFirstChild<DocumentFormat.OpenXml.Drawing.Alpha>();
            if (alpha != null && alpha.Val != null && alpha.Val.HasValue)
            {
                var coef = (float)alpha.Val.Value / 100000;
                // Alpha replaces the colour's alpha with the coefficient and keeps the channels,
                // so an alpha of 40000 yields 0.4 whatever the earlier alpha was.
                color = new HslColor(coef, color.GetRed(), color.GetGreen(), color.GetBlue());
            }

            var satMod = cc.GetFirstChild<DocumentFormat.OpenXml.Drawing.SaturationModulation>();
            if (satMod != null && satMod.Val != null && satMod.Val.HasValue)
            {
                var coef = (float)satMod.Val.Value / 100000;
                color = SaturateColor(color, coef);
            }
            var lumMod = cc.GetFirstChild<DocumentFormat.OpenXml.Drawing.LuminanceModulation>();
            var lumOff = cc.GetFirstChild<DocumentFormat.OpenXml.Drawing.LuminanceOffset>();

            // A luminance offset is applied only alongside a luminance modulation; an offset on
            // its own is ignored.
            if (lumMod != null && lumMod.Val != null && lumMod.Val.HasValue)
            {
                var lOff = 0f;
                if (lumOff != null && lumOff.Val != null && lumOff.Val.HasValue) lOff = (float)lumOff.Val.Value / 100000;

                var lMod = (float)lumMod.Val.Value / 100000;

                // For example, lumMod 75000 and lumOff 25000 turn a lightness of 0.5 into 0.5 ×
                // 0.75 + 0.25 = 0.625.
                color = ApplyLuminance(color, lMod, lOff);
            }
            return color.ToColor();
        }

        /// <summary>
        /// Converts to linear, scales the lightness by the coefficient and converts back to sRGB,
        /// so a coefficient below 1 darkens the colour and 1 leaves it unchanged.
        /// </summary>
        internal static HslColor ShadeColor(HslColor color, float lMod)
        {
            color = color.ToLinear();
            float h, s, l; color.ToHsl(out h, out s, out l);
            l = l * lMod;
            color = HslColor.FromHsl(color.GetAlpha(), h, s, l);
            color = color.ToSrgb();
            return color;
        }
        /// <summary>
        /// Moves each channel toward 1 in linear space by the fraction 1 − tint, then converts back
        /// to sRGB. With a tint of 0.4 and a red of 0.2, inverseTint is 0.6 and red becomes 0.8 ×
        /// 0.6 + 0.2 = 0.68; a tint of 1 leaves the channels unchanged.
        /// </summary>
        internal static HslColor TintColor(HslColor color, float tint)
        {
            color = color.ToLinear();

            var inverseTint = 1 - tint;

            color = new HslColor(color.GetAlpha(),
                          (1.0f - color.GetRed()) * inverseTint + color.GetRed(),
                          (1.0f - color.GetGreen()) * inverseTint + color.GetGreen(),
                          (1.0f - color.GetBlue()) * inverseTint + color.GetBlue());

            color = color.ToSrgb();
            return color;
        }
        /// <summary>
        /// Unlike ShadeColor and TintColor, this works without a linear conversion. Saturation is
        /// capped at 1: an s of 0.8 with satMod 150000 (1.5) gives 1.2, which is stored as 1.
        /// </summary>
        private HslColor SaturateColor(HslColor color, float satMod)
        {
            float h, s, l; color.ToHsl(out h, out s, out l);
            s = s * satMod;
            if (s > 1) s = 1;
            color = HslColor.FromHsl(color.GetAlpha(), h, s, l);
            return color;
        }

        /// <summary>
        /// Lightness becomes l × lMod + lOff, computed on the colour as it is, without the linear
        /// conversion ShadeColor uses.
        /// </summary>
        private HslColor ApplyLuminance(HslColor color, float lMod, float lOff)
        {
            float h, s, l; color.ToHsl(out h, out s, out l);
            l = l * lMod + lOff;
            color = HslColor.FromHsl(color.GetAlpha(), h, s, l);
            return color;
        }
        /// <summary>
        /// noFill is assigned on every path and is true only for a NoFill element. Every other null
        /// result means the fill could not be turned into a brush, and pattern and picture fills
        /// end up there because they reach the final return.
        /// </summary>
        public Cyledex.Documents.ObjectModel.Brush ReadBrush(DocumentFormat.OpenXml.OpenXmlElement fill, DocumentFormat.OpenXml.OpenXmlElement docpart, out bool noFill)
        {
            if (fill is DocumentFormat.OpenXml.Drawing.SolidFill)
            {
                noFill = false;
                var sf = (DocumentFormat.OpenXml.Drawing.SolidFill)fill;
                // A solid fill with no child colour, or with a colour ReadColor cannot read, gives
                // null.
                if (sf.FirstChild == null) return null;
                var color = ReadColor(sf.FirstChild, docpart);
                if (color.IsEmpty) return null;
                return new Cyledex.Documents.ObjectModel.SolidColorBrush(color);
            }
            else if (fill is DocumentFormat.OpenXml.Drawing.GradientFill)
            {
                noFill = false;
                var gr = (DocumentFormat.OpenXml.Drawing.GradientFill)fill;
                if (gr.GradientStopList == null) return null;
                var list = new List<Cyledex.Documents.ObjectModel.GradientStop>();
                foreach (DocumentFormat.OpenXml.Drawing.GradientStop gs in gr.GradientStopList)
                {
                    // Stop positions use the same 100000 scale, so 50000 becomes 0.5. A stop
                    // without a position sits at 0, and stops keep their markup order.
                    var pos = gs.Position != null && gs.Position.HasValue ? (double)(gs.Position.Value) / 100000 : 0;
                    var col = ReadColor(gs.FirstChild, docpart);
                    list.Add(new Cyledex.Documents.ObjectModel.GradientStop(pos, col));
                }
                var gradFill = (DocumentFormat.OpenXml.OpenXmlElement)fill.FirstOrDefault(f => { return f is DocumentFormat.OpenXml.Drawing.LinearGradientFill || f is DocumentFormat.OpenXml.Drawing.PathGradientFill; });
                if (gradFill is DocumentFormat.OpenXml.Drawing.LinearGradientFill)
                {
                    var ang = ((DocumentFormat.OpenXml.Drawing.LinearGradientFill)gradFill).Angle;
                    // Angles are in 60000ths of a degree, so 5400000 becomes 90; a missing angle
                    // gives 0.
                    return new Cyledex.Documents.ObjectModel.LinearGradientBrush(ang != null && ang.HasValue ? (double)ang.Value / 60000 : 0, list.ToArray());
                }
                else if (gradFill is DocumentFormat.OpenXml.Drawing.PathGradientFill)
                {
                    // A path gradient is approximated by a linear brush at a fixed 135 degrees
                    // with the same stops.
                    return new Cyledex.Documents.ObjectModel.LinearGradientBrush(135, list.ToArray());
                }
                // A gradient with neither a linear nor a path child yields null even when its
                // stops were read.
                return null;
            }
            else if (fill is DocumentFormat.OpenXml.Drawing.NoFill)
            {
                noFill = true;
                return null;
            }
            noFill = false;
            return null;
        }

        public void ReadEffects(DocumentFormat.OpenXml.Drawing.EffectList effectList, Cyledex.Documents.ObjectModel.Shapes.ShapeEffects effects)
        {
            // Only outer shadows and glows are read and other effect children are skipped; a
            // repeated kind replaces the effect set by the earlier one.
            foreach (var element in effectList.ChildElements)
            {
                if (element is DocumentFormat.OpenXml.Drawing.OuterShadow) this.ReadOuterShadow((DocumentFormat.OpenXml.Drawing.OuterShadow)element, effects);
                else if (element is DocumentFormat.OpenXml.Drawing.Glow) this.ReadGlow((DocumentFormat.OpenXml.Drawing.Glow)element, effects);
            }
        }

        public void ReadOuterShadow(DocumentFormat.OpenXml.Drawing.OuterShadow shadow, Cyledex.Documents.ObjectModel.Shapes.ShapeEffects effects)
        {
            // The effect is attached before its properties are read, so attributes the shadow
            // lacks keep the new object's own defaults.
            var sh = new Cyledex.Documents.ObjectModel.Shapes.OuterShadowEffect();
            effects.OuterShadow = sh;
            // Direction uses 60000ths of a degree like gradient angles; blur radius and distance
            // are EMUs.
            if (shadow.Direction != null && shadow.Direction.HasValue) sh.Angle = (double)shadow.Direction.Value / 60000;
            if (shadow.BlurRadius != null && shadow.BlurRadius.HasValue) sh.BlurRadius = Cyledex.Documents.ObjectModel.Length.FromEmus(shadow.BlurRadius.Value);

            // The colour comes from the first child and is resolved with no document part; an
            // unreadable colour leaves the effect's default colour in place.
            var color = ReadColor(shadow.FirstChild, null);
            if (!color.IsEmpty) sh.Color = color;

            if (shadow.Distance != null && shadow.Distance.HasValue) sh.Distance = Cyledex.Documents.ObjectModel.Length.FromEmus(shadow.Distance.Value);
        }

        public void ReadGlow(DocumentFormat.OpenXml.Drawing.Glow glow, Cyledex.Documents.ObjectModel.Shapes.ShapeEffects effects)
        {
            var gl = new Cyledex.Documents.ObjectModel.Shapes.GlowEffect();
            effects.Glow = gl;
            // Follows the shadow pattern: the colour comes from the first child and is kept only
            // when readable, and the radius in EMUs becomes the glow size.
            var color = ReadColor(glow.FirstChild, null);
            if (!color.IsEmpty) gl.Color = color;
            if (glow.Radius != null && glow.Radius.HasValue) gl.Size = Cyledex.Documents.ObjectModel.Length.FromEmus(glow.Radius.Value);
        }
        
        /// <summary>
        /// The shape-type map is built lazily under a double-checked lock and shared through
        /// GeometryByShapeType. The field is published only after the dictionary is fully filled,
        /// so readers outside the lock never see a partial map. DocumentFormat.OpenXml 3 gives
        /// ShapeTypeValues as a value type instead of an enum, so the map is built from the
        /// DrawingML names each GeometryType preset carries (GeometryNameAttribute) rather than by
        /// casting the numbers.
        /// </summary>
        Cyledex.Documents.ObjectModel.Shapes.GeometryType GetGeometryType(DocumentFormat.OpenXml.Drawing.ShapeTypeValues shapeType)
        {
            if(GeometryByShapeType == null)
            {
                lock(SyncRoot)
                {
                    if (GeometryByShapeType == null)
                    {
                        var dict = new Dictionary<string, Cyledex.Documents.ObjectModel.Shapes.GeometryType>();
                        // Every public static field of GeometryType is scanned, and fields without
                        // a GeometryNameAttribute are left out of the map.
                        foreach (System.Reflection.FieldInfo field in typeof(Cyledex.Documents.ObjectModel.Shapes.GeometryType).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
                        {
                            var name = (Cyledex.Documents.ObjectModel.Shapes.GeometryNameAttribute)Attribute.GetCustomAttribute(field, typeof(Cyledex.Documents.ObjectModel.Shapes.GeometryNameAttribute));
                            if (name != null)
                                dict[name.Name] = (Cyledex.Documents.ObjectModel.Shapes.GeometryType)field.GetValue(null);
                        }
                        GeometryByShapeType = dict;
                    }
                }
            }
            // The preset's string value is the key; a preset with no matching geometry name makes
            // the dictionary indexer throw KeyNotFoundException.
            return GeometryByShapeType[((DocumentFormat.OpenXml.IEnumValue)shapeType).Value];
        }
    }

    private sealed partial class ChartConversionContext
    {
        /// <summary>
        /// These fields hold what one chart conversion needs: the importer, the chart part being
        /// read, the shape converter shared with shape import, and the chart shape passed in as
        /// context.
        /// </summary>
        private DocumentImporter owner;
        private DocumentFormat.OpenXml.Packaging.ChartPart chartPart;
        private DocumentImporter.ShapeConverter shapeReader;
        private ChartShape context;
        private System.Collections.Generic.Stack<object> pendingNodes = new System.Collections.Generic.Stack<object>();

        public ChartConversionContext(DocumentImporter owner, DocumentFormat.OpenXml.Packaging.ChartPart chartPart, DocumentImporter.ShapeConverter shapeReader, ChartShape context)
        {
            this.owner = owner;
            this.chartPart = chartPart;
            this.shapeReader = shapeReader;
            this.context = context;
        }

        /// <summary>
        /// This is the entry point, and it starts conversion at the root chart space of the part
        /// given to the constructor.
        /// </summary>
        public void Convert()
        {
            ConvertChartSpace(chartPart.ChartSpace);
        }
    }
}
