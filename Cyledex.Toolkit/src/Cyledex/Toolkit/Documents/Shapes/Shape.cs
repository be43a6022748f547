/*
 * Builds a shape's outline and guide formulas from DrawingML geometry XML. Setting GeometryType
 * reaches OnPropertyChanged, which looks up the preset's definition name through a
 * reflection-built map and selects its presetDef from the embedded preset document.
 * LoadGeometryXml does the same for a custom a:custGeom string. Both paths end in SetupGeometry,
 * which replaces Paths and Formulas. The name map, preset document and namespace manager are
 * statics shared by every shape and built once under syncRoot. The namespace manager must exist
 * before any "a:" query runs.
 */
using System.Xml;
using System.Text.RegularExpressions;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Cyledex.Toolkit.Documents.Shapes.Expressions;
using System.Collections.Generic;
using System;
using System.Globalization;

namespace Cyledex.Toolkit.Documents.Shapes
{
    /// <summary>
    /// A base class for predefined and custom shapes with included <see cref="TextBoxContent"/>.
    /// </summary>
    [ComVisible(true)]
    public class Shape : ShapeBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Shape"/> class.
        /// </summary>
        public Shape()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Shape"/> class with the given geometry type.
        /// </summary>
        /// <param name="geometryType">The geometry type of the shape.</param>
        public Shape(GeometryType geometryType)
        {
            GeometryType = geometryType;
        }

        /// <summary>
        /// Occurs when the given property changes its value.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <param name="oldValue">The old property value.</param>
        protected override void OnPropertyChanged(string propertyName, object oldValue)
        {
            // The base runs first, so ShapeBase can drop its cached wrap polygon before the
            // geometry is rebuilt.
            base.OnPropertyChanged(propertyName, oldValue);

            // The name is compared with the key's label, and only a GeometryType change rebuilds
            // paths and formulas.
            if (propertyName.Equals(GeometryTypeProperty.GetLabel()))
            {
                SetupDefinition();
            }
        }

        void SetupDefinition()
        {
            // None and Custom have no preset. In those cases Paths and Formulas keep whatever they
            // held before, because nothing here clears them.
            if (GeometryType != GeometryType.None && GeometryType != GeometryType.Custom)
            {
                // A type without a GeometryNameAttribute makes the map indexer throw
                // KeyNotFoundException, so the null check only covers an attribute whose
                // DefinitionFileName is null.
                var fileName = GetPresetDefFileName(GeometryType);
                if (fileName != null)
                {
                    SetupPresetGeometry(fileName);
                }
            }
        }

        /// <summary>
        /// The key is given a factory that creates an empty TextBoxContent.
        /// </summary>
        internal static readonly PropertyKey<TextBoxContent> ContentProperty = new PropertyKey<TextBoxContent>(s => new TextBoxContent());
        /// <summary>
        /// Gets the shape content (a collection of content items rendered inside the shape's bounds).
        /// </summary>
        public TextBoxContent Content
        {
            // The setter is private, so callers fill the returned collection instead of replacing
            // it.
            private set { SetValue(ContentProperty, value); }
            get
            {
                TextBoxContent value;
                return TryGetValue3(ContentProperty, out value) ? value : ContentProperty.GetValue();
            }
        }

        /// <summary>
        /// Guards the lazy creation of the shared static caches below, using double-checked
        /// locking.
        /// </summary>
        static readonly object syncRoot = new object();
        static XmlNamespaceManager nsmgr;
        static XmlDocument xmlPresetDefs;
        static Regex formulaRegEx = new Regex(
            @"^\s*(?<cmd>\S+)\s+(?<gd_arg0>\S+)(\s+(?<gd_arg1>\S+))?(\s+(?<gd_arg2>\S+))?");

        /// <summary>
        /// Maps each GeometryType member to the DefinitionFileName of its GeometryNameAttribute;
        /// built once by GetPresetDefFileName.
        /// </summary>
        static Dictionary<GeometryType, string> presetDefsMap;

        internal static readonly PropertyKey<bool> ResizeToFitContentProperty = new PropertyKey<bool>();
        /// <summary>
        /// Gets or sets whether the shape should be resized after populating it with text.
        /// </summary>
        public bool ResizeToFitContent
        {
            set { SetValue(ResizeToFitContentProperty, value); }
            get
            {
                bool value;
                return TryGetValue3(ResizeToFitContentProperty, out value) ? value : ResizeToFitContentProperty.GetValue();
            }
        }

        internal static readonly PropertyKey<GeometryType> GeometryTypeProperty = new PropertyKey<GeometryType>();
        /// <summary>
        /// Gets or sets the <see cref="GeometryType"/> of the shape.
        /// </summary>
        public GeometryType GeometryType
        {
            set { SetValue(GeometryTypeProperty, value); }
            get
            {
                GeometryType value;
                return TryGetValue3(GeometryTypeProperty, out value) ? value : GeometryTypeProperty.GetValue();
            }
        }

        internal static readonly PropertyKey<PathCollection> PathsProperty = new PropertyKey<PathCollection>();
        /// <summary>
        /// Gets or sets the paths of the shape.
        /// </summary>
        public PathCollection Paths
        {
            set { SetValue(PathsProperty, value); }
            get
            {
                PathCollection value;
                return TryGetValue3(PathsProperty, out value) ? value : PathsProperty.GetValue();
            }
        }

        internal static readonly PropertyKey<FormulaCollection> FormulasProperty = new PropertyKey<FormulaCollection>();
        /// <summary>
        /// Gets or sets the shape's formula collection.
        /// </summary>
        public FormulaCollection Formulas
        {
            set { SetValue(FormulasProperty, value); }
            get
            {
                FormulaCollection value;
                return TryGetValue3(FormulasProperty, out value) ? value : FormulasProperty.GetValue();
            }
        }

        /// <summary>
        /// Returns half the outline width on every side, so a 3 pt outline gives 1.5 pt. It does so
        /// only when an outline is explicitly set and visible; otherwise it returns no margin.
        /// </summary>
        internal Margin GetOutlineMargin()
        {
            if (IsValueSet(OutlineProperty) && Outline != null && Outline.HasVisibleOutline())
            {
                return new Margin(Length.FromPoints(Outline.Width.Points / 2));
            }
            return Margin.None;
        }
        /// <summary>
        /// Same as GetOutlineMargin, but skips the visibility check, so an invisible outline still
        /// contributes its half width.
        /// </summary>
        internal Margin GetStrokeMargin()
        {
            if (IsValueSet(OutlineProperty) && Outline != null)
            {
                return new Margin(Length.FromPoints(Outline.Width.Points / 2));
            }
            return Margin.None;
        }
        string GetPresetDefFileName(GeometryType st)
        {
            if (presetDefsMap == null)
            {
                // The second null check inside the lock keeps two threads from both building the
                // map. The map is published only after it is fully filled.
                lock (syncRoot)
                {
                    if (presetDefsMap == null)
                    {
                        var l = new Dictionary<GeometryType, string>(); 
                        // Reads the enum's public static fields, which are its members.
                        var enums = typeof(GeometryType).GetFields(BindingFlags.Public | BindingFlags.Static);
                        foreach (var e in enums)
                        {
                            var type = (GeometryType)e.GetValue(null);
                            // SingleOrDefault throws if a member carries more than one
                            // GeometryNameAttribute.
                            var attr = e.GetCustomAttributes(false).OfType<GeometryNameAttribute>().SingleOrDefault();
                            if (attr != null)
                            {
                                var fileName = attr.DefinitionFileName;
                                // Add throws if two members that share an enum value both carry
                                // the attribute.
                                l.Add(type, fileName);
                            }
                        }
                        presetDefsMap = l;
                    }
                }
            }
            // The indexer throws KeyNotFoundException for any type missing from the map.
            return presetDefsMap[st];
        }

        /// <summary>
        /// The root element must have an a:custGeom child. If it has none, the null result reaches
        /// SetupGeometry, which then fails on its first query.
        /// </summary>
        internal void LoadGeometryXml(string customGeomDef)
        {
            var doc = new XmlDocument();
            doc.LoadXml(customGeomDef);
            // nsmgr may still be null here, and the "a:" query below needs it.
            InitNameSpaceManager();
            SetupGeometry((XmlElement)doc.DocumentElement.SelectSingleNode("a:custGeom", nsmgr));
        }

        void SetupPresetGeometry(string geometryDefFileName)
        {
            if (xmlPresetDefs == null)
            {
                lock (syncRoot)
                {
                    if (xmlPresetDefs == null)
                    {
                        // The embedded preset document is parsed once and then reused by every
                        // shape.
                        var definitions = Assembly.GetExecutingAssembly().GetManifestResourceStream("Cyledex.Toolkit.Documents.Shapes.PresetGeometry.xml");
                        var doc = new XmlDocument();
                        doc.Load(definitions);
                        xmlPresetDefs = doc;
                    }
                }
            }
            InitNameSpaceManager();
            var geometry = (XmlElement)xmlPresetDefs.SelectSingleNode("/preset_geometry/presetDef[@name='" + geometryDefFileName + "']", nsmgr);
            // An unknown name returns silently, leaving the previous Paths and Formulas in place.
            if (geometry == null)
                return;
            SetupGeometry(geometry);
        }

        void InitNameSpaceManager()
        {
            if (nsmgr == null)
            {
                lock (syncRoot)
                {
                    if (nsmgr == null)
                    {
                        var m_nsmgr = new XmlNamespaceManager(new NameTable());
                        m_nsmgr.AddNamespace("a", @"http://schemas.openxmlformats.org/drawingml/2006/main");
                        nsmgr = m_nsmgr;
                    }
                }
            }
        }

        void SetupGeometry(XmlElement geometry)
        {
            var pathNodeList = geometry.SelectNodes("a:pathLst/a:path", nsmgr);
            // Paths must be replaced before the loop, because SetupPath appends each new path to
            // it.
            Paths = new PathCollection();
            for (int i = 0; i < pathNodeList.Count; i++)
            {
                SetupPath((XmlElement)pathNodeList[i]);
            }

            // The adjust values under avLst and the guides under gdLst become formulas, in
            // document order.
            var formulas = geometry.SelectNodes("a:avLst/a:gd | a:gdLst/a:gd", nsmgr);
            Formulas = new FormulaCollection();
            for (int i = 0; i < formulas.Count; i++)
            {
                // A formula that cannot be parsed throws here. By then Paths has already been
                // rebuilt and Formulas is only partly filled.
                var f = GetFormula((XmlElement)formulas[i]);
                Formulas.Add(f);
            }
        }

        Formula GetFormula(XmlElement formula)
        {
            var name = formula.GetAttribute("name");
            var body = formula.GetAttribute("fmla");
            return ParseFormula(name, body);
        }

        /// <summary>
        /// Splits a guide body into a command and up to three arguments; missing arguments become
        /// Argument.GetNone(). For "+- l 10 0", the command "+-" gets the formula reference "l" and
        /// the literals 10 and 0. Any command not listed below throws.
        /// </summary>
        internal Formula ParseFormula(string name, string body)
        {
            var match = formulaRegEx.Match(body);
            if (!match.Success)
            {
                throw new Exception(string.Format("Unsupported shape formula <{0}>", body));
            }
            string cmd = match.Groups["cmd"].Value;
            string arg0 = match.Groups["gd_arg0"].Success ? match.Groups["gd_arg0"].Value : null;
            string arg1 = match.Groups["gd_arg1"].Success ? match.Groups["gd_arg1"].Value : null;
            string arg2 = match.Groups["gd_arg2"].Success ? match.Groups["gd_arg2"].Value : null;

            Argument a0, a1, a2;

            if (arg0 != null)
            {
                a0 = GetArgument(arg0);
            }
            else
            {
                a0 = Argument.GetNone();
            }

            if (arg1 != null)
            {
                a1 = GetArgument(arg1);
            }
            else
            {
                a1 = Argument.GetNone();
            }

            if (arg2 != null)
            {
                a2 = GetArgument(arg2);
            }
            else
            {
                a2 = Argument.GetNone();
            }

            switch (cmd)
            {
                case "*/": return Formula.MultiplyDivide(name, a0, a1, a2);
                case "+-": return Formula.AddSubtract(name, a0, a1, a2);
                case "+/": return Formula.AddDivide(name, a0, a1, a2);
                case "?:": return Formula.IfElse(name, a0, a1, a2);
                // Single-argument commands receive only a0; any further parsed arguments are
                // dropped.
                case "abs": return Formula.Abs(name, a0);
                case "at2": return Formula.ArcTan(name, a0, a1);
                case "cat2": return Formula.CosATang(name, a0, a1, a2);
                case "cos": return Formula.Cos(name, a0, a1);
                case "max": return Formula.Max(name, a0, a1);
                case "min": return Formula.Min(name, a0, a1);
                case "mod": return Formula.Mod(name, a0, a1, a2);
                case "pin": return Formula.Pin(name, a0, a1, a2);
                case "sat2": return Formula.SinATang(name, a0, a1, a2);
                case "sin": return Formula.Sin(name, a0, a1);
                case "sqrt": return Formula.Sqrt(name, a0);
                case "tan": return Formula.Tan(name, a0, a1);
                case "val": return Formula.Value(name, a0);
            }
            throw new Exception(string.Format("Not supported shape formula <{0}>", cmd));
        }

        /// <summary>
        /// Builds one path from a DrawingML path element. The path is added to Paths before it is
        /// parsed, so it stays in the collection even if a child element throws.
        /// </summary>
        Path SetupPath(XmlElement pathDef)
        {
            Path p = new Path();
            Paths.Add(p);

            var widthAttr = pathDef.GetAttribute("w");
            double w;
            // A missing or non-numeric "w" leaves the width as NaN rather than zero.
            if (!string.IsNullOrEmpty(widthAttr) && double.TryParse(widthAttr, NumberStyles.Any, CultureInfo.InvariantCulture, out w))
            {
                p.Width = w;
            }
            else
            {
                p.Width = double.NaN;
            }

            var heightAttr = pathDef.GetAttribute("h");
            double h;
            if (!string.IsNullOrEmpty(heightAttr) && double.TryParse(heightAttr, NumberStyles.Any, CultureInfo.InvariantCulture, out h))
            {
                p.Height = h;
            }
            else
            {
                p.Height = double.NaN;
            }

            var strokeAttr = pathDef.GetAttribute("stroke");
            // GetAttribute returns an empty string for a missing attribute, so ToLower cannot
            // fail. Only "false", in any case, turns the stroke off.
            if (strokeAttr.ToLower() == "false")
            {
                p.HasStroke = false;
            }
            else
            {
                p.HasStroke = true;
            }

            // A missing or unrecognised fill value falls through to Normal.
            var fillModeAttr = pathDef.GetAttribute("fill").ToLower();
            switch (fillModeAttr)
            {
                case "none":
                    p.FillMode = PathFillMode.None;
                    break;
                case "lighten":
                    p.FillMode = PathFillMode.Lighten;
                    break;
                case "lightenless":
                    p.FillMode = PathFillMode.LightenLess;
                    break;
                case "darken":
                    p.FillMode = PathFillMode.Darken;
                    break;
                case "darkenless":
                    p.FillMode = PathFillMode.DarkenLess;
                    break;
                default:
                    p.FillMode = PathFillMode.Normal;
                    break;
            }
            for (int i = 0; i < pathDef.ChildNodes.Count; i++)
            {
                // Text and comment nodes are skipped, and unknown element names are ignored.
                var c = pathDef.ChildNodes[i] as XmlElement;
                if (c == null)
                    continue;

                var localName = c.LocalName;
                switch (localName)
                {
                    case "close":
                        BuildCloseElement(c, p);
                        break;
                    case "moveTo":
                        BuildMoveToElement(c, p);
                        break;
                    case "lnTo":
                        BuildLineToElement(c, p);
                        break;
                    case "arcTo":
                        BuildArcToElement(c, p);
                        break;
                    case "quadBezTo":
                        BuildQuadraticBezierToElement(c, p);
                        break;
                    case "cubicBezTo":
                        BuildCubicBezierToElement(c, p);
                        break;
                }
            }
            return p;
        }


        void BuildCloseElement(XmlElement pathElement, Path p)
        {
            p.Segments.Add(new CloseSegment());
        }

        void BuildMoveToElement(XmlElement pathElement, Path p)
        {
            var pt = (XmlElement)pathElement.SelectSingleNode(@"a:pt", nsmgr);
            Argument x, y;
            BuildPoint(pt, out x, out y);
            // A moveTo that comes before any segment sets the path's starting point. Any later
            // moveTo, including one after an lnTo, becomes a MoveToSegment.
            if (p.Segments.Count == 0)
            {
                p.StartingPointX = x;
                p.StartingPointY = y;
            }
            else
            {
                p.Segments.Add(new MoveToSegment(x, y));
            }
        }

        void BuildLineToElement(XmlElement pathElement, Path p)
        {
            var pt = (XmlElement)pathElement.SelectSingleNode(@"a:pt", nsmgr);
            Argument x, y;
            BuildPoint(pt, out x, out y);
            p.Segments.Add(new LineToSegment(x, y));
        }

        void BuildArcToElement(XmlElement pathElement, Path p)
        {
            // A missing arc attribute defaults to a literal zero.
            var wrAttr = pathElement.GetAttribute("wR");
            Argument wR;
            if (!string.IsNullOrEmpty(wrAttr))
            {
                wR = GetArgument(wrAttr);
            }
            else
            {
                wR = Argument.LiteralZero;
            }
            var hrAttr = pathElement.GetAttribute("hR");
            Argument hR;
            if (!string.IsNullOrEmpty(hrAttr))
            {
                hR = GetArgument(hrAttr);
            }
            else
            {
                hR = Argument.LiteralZero;
            }
            var stAngAttr = pathElement.GetAttribute("stAng");
            Argument stAng;
            if (!string.IsNullOrEmpty(stAngAttr))
            {
                stAng = GetArgument(stAngAttr);
            }
            else
            {
                stAng = Argument.LiteralZero;
            }
            var swAngAttr = pathElement.GetAttribute("swAng");
            Argument swAng;
            if (!string.IsNullOrEmpty(swAngAttr))
            {
                swAng = GetArgument(swAngAttr);
            }
            else
            {
                swAng = Argument.LiteralZero;
            }

            p.Segments.Add(new ArcToSegment(wR, hR, stAng, swAng));
        }

        /// <summary>
        /// Collects up to two points: the control point and the end point. A third point throws,
        /// and absent points stay as Argument.GetNone().
        /// </summary>
        void BuildQuadraticBezierToElement(XmlElement pathElement, Path p)
        {
            var pts = pathElement.SelectNodes(@"a:pt", nsmgr);
            int i = 0;
            Argument x1 = Argument.GetNone();
            Argument y1 = Argument.GetNone();
            Argument x2 = Argument.GetNone();
            Argument y2 = Argument.GetNone();
            for (int j = 0; j < pts.Count; j++)
            {
                var pt = pts[j] as XmlElement;
                if (pt == null)
                    continue;
                Argument x, y;
                BuildPoint(pt, out x, out y);
                if (i == 0)
                {
                    x1 = x;
                    y1 = y;
                }
                else if (i == 1)
                {
                    x2 = x;
                    y2 = y;
                }
                else
                {
                    throw new Exception("Invalid quadBezTo path definition");
                }
                i++;
            }

            p.Segments.Add(new QuadraticBezierToSegment(x1, y1, x2, y2));
        }

        /// <summary>
        /// Collects up to three points: two control points and the end point. A fourth point
        /// throws, and absent points stay as Argument.GetNone().
        /// </summary>
        void BuildCubicBezierToElement(XmlElement pathElement, Path p)
        {
            var pts = pathElement.SelectNodes(@"a:pt", nsmgr);
            int i = 0;
            Argument x1 = Argument.GetNone();
            Argument y1 = Argument.GetNone();
            Argument x2 = Argument.GetNone();
            Argument y2 = Argument.GetNone();
            Argument x3 = Argument.GetNone();
            Argument y3 = Argument.GetNone();
            for (int j = 0; j < pts.Count; j++)
            {
                var pt = pts[j] as XmlElement;
                if (pt == null)
                    continue;
                Argument x, y;
                BuildPoint(pt, out x, out y);
                if (i == 0)
                {
                    x1 = x;
                    y1 = y;
                }
                else if (i == 1)
                {
                    x2 = x;
                    y2 = y;
                }
                else if (i == 2)
                {
                    x3 = x;
                    y3 = y;
                }
                else
                {
                    throw new Exception("Invalid cubicBezTo path definition");
                }
                i++;
            }

            p.Segments.Add(new CubicBezierToSegment(x1, y1, x2, y2, x3, y3));
        }

        /// <summary>
        /// A missing or empty coordinate becomes a literal zero.
        /// </summary>
        void BuildPoint(XmlElement pt, out Argument x, out Argument y)
        {
            var xAttr = pt.GetAttribute("x");
            if (!string.IsNullOrEmpty(xAttr))
            {
                x = GetArgument(xAttr);
            }
            else
            {
                x = Argument.LiteralZero;
            }

            var yAttr = pt.GetAttribute("y");
            if (!string.IsNullOrEmpty(yAttr))
            {
                y = GetArgument(yAttr);
            }
            else
            {
                y = Argument.LiteralZero;
            }
        }

        /// <summary>
        /// Only a sign and a decimal point are accepted, read in the invariant culture. So "-12.5"
        /// becomes a literal, while "1e3", "1,000" and names such as "adj" become formula
        /// references.
        /// </summary>
        Argument GetArgument(string arg)
        {
            double d;
            if (double.TryParse(arg, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out d))
            {
                return Argument.Literal(d);
            }
            return Argument.Formula(arg);
        }
    }
}
