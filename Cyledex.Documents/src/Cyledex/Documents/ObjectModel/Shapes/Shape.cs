/*
 * Builds a shape's geometry from XML into Paths and Formulas. Assigning GeometryType reaches
 * OnPropertyChanged, which maps the enum value to a name through its GeometryNameAttribute, finds
 * that name's element in a predefined geometry document loaded from an embedded resource, and
 * parses it. LoadGeometryXml runs the same parsing on a caller-supplied XML string. Each path is
 * built from its child elements in document order, and every coordinate or formula argument
 * becomes a literal Argument when it parses as a plain number and a formula Argument otherwise.
 * The namespace manager, predefined document, name map and regex are static, shared by all
 * instances, and the first three are filled lazily under one lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;
using Cyledex.Documents.ObjectModel.Shapes.Expressions;
#region Imported types

using Cyledex.Documents.ObjectModel;

#endregion

namespace Cyledex.Documents.ObjectModel.Shapes
{
    /// <summary>
    /// Represents a simple shape.
    /// </summary>
    [ComVisible(true)]
    public class Shape : ShapeBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of a <see cref="Shape" /> type.
        /// </summary>
        public Shape()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Shape" /> class.
        /// </summary>
        /// <param name="geometryType">
        /// Specifies predefined geometry for this shape or specifies that this shape has a custom geometry.
        /// </param>
        public Shape(GeometryType geometryType)
        {
            GeometryType = geometryType;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets textbox content.
        /// </summary>
        public TextBoxContent Content
        {
            private set { SetValue(ContentProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether to resize shape to fit the textbox content.
        /// </summary>
        public bool ResizeToFitContent
        {
            set { SetValue(ResizeToFitContentProperty, value); }
        }

        /// <summary>
        /// Gets or sets geometry of the shape.
        /// </summary>
        public GeometryType GeometryType
        {
            set { SetValue(GeometryTypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets a paths, describing the shape geometry.
        /// </summary>
        public PathCollection Paths
        {
            set { SetValue(PathsProperty, value); }
        }

        /// <summary>
        /// Gets or sets formulas defining the shape.
        /// </summary>
        public FormulaCollection Formulas
        {
            set { SetValue(FormulasProperty, value); }
        }

        #endregion
        #region Internal methods

        /// <summary>
        /// Returns a uniform margin of half the outline width, so a 3 pt outline gives 1.5 pt on
        /// every side. It gives Margin.None when the outline is not set, is null or is not visible.
        /// </summary>
        internal Margin GetStrokeMargin()
        {
            if (IsSet(ShapeBase.OutlineKey) && Outline != null && Outline.IsVisible())
            {
                return new Margin(Length.FromPoints(Outline.Width.Points / 2));
            }
            return Margin.None;
        }

        /// <summary>
        /// Same calculation as GetStrokeMargin but without the visibility test, so an outline that
        /// is set but hidden still reserves half its width.
        /// </summary>
        internal Margin GetOutlineMargin()
        {
            if (IsSet(ShapeBase.OutlineKey) && Outline != null)
            {
                return new Margin(Length.FromPoints(Outline.Width.Points / 2));
            }
            return Margin.None;
        }

        /// <summary>
        /// Builds the enum-to-name map once, on first use, by reflecting over the public static
        /// fields of GeometryType, which are its members. Members without a GeometryNameAttribute
        /// are left out of the map, and the indexer throws KeyNotFoundException for them.
        /// </summary>
        private string GetShapeGeometryName(GeometryType geometryType)
        {
            if (geometryTypeToNameMappings == null)
            {
                lock (lockObject)
                {
                    if (geometryTypeToNameMappings == null)
                    {
                        // The map is filled in a local variable and assigned to the static field
                        // only when complete, so a thread that sees a non-null field outside the
                        // lock never reads a half-built map.
                        Dictionary<GeometryType, string> geometryTypeToNameMappings =
                            new Dictionary<GeometryType, string>();

                        foreach (FieldInfo fieldInfo in typeof(GeometryType).GetFields(BindingFlags.Public | BindingFlags.Static))
                        {
                            // Enum members are static fields, so GetValue takes null as the
                            // instance.
                            GeometryType geometryTypeElement = (GeometryType)fieldInfo.GetValue(null);
                            // SingleOrDefault throws if a member carries more than one
                            // GeometryNameAttribute.
                            GeometryNameAttribute nameAttribute =
                                fieldInfo.GetCustomAttributes(false)
                                    .OfType<GeometryNameAttribute>().SingleOrDefault();

                            if (nameAttribute != null)
                                geometryTypeToNameMappings.Add(geometryTypeElement, nameAttribute.GetName());
                        }

                        Shape.geometryTypeToNameMappings = geometryTypeToNameMappings;
                    }
                }
            }

            return geometryTypeToNameMappings[geometryType];
        }
        /// <summary>
        /// Parses caller-supplied geometry XML and loads the custGeom child of its root element. A
        /// null XmlResolver stops the document from resolving external resources while loading. If
        /// that child is missing, SelectSingleNode returns null and the null reaches
        /// LoadCustomGeometryFromElement.
        /// </summary>
        internal void LoadGeometryXml(string formulas)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(formulas);
            // The XPath query below uses namespaceManager, which stays null until this call
            // creates it.
            GetNamespaceManager();

            LoadCustomGeometryFromElement((XmlElement)xmlDocument.DocumentElement.SelectSingleNode(
                "default:custGeom", namespaceManager));

        }

        /// <summary>
        /// Looks up a predefined shape by name in the embedded geometry document and loads it. The
        /// XPath is the shape name placed between two fixed lookup strings. If no element matches,
        /// the method returns and Paths and Formulas keep whatever they held before.
        /// </summary>
        private void LoadShapeGeometry(string shapeGeometryName)
        {
            if (predefinedShapeGeometry == null)
            {
                lock (lockObject)
                {
                    if (predefinedShapeGeometry == null)
                    {
                        // The resource is read and parsed once, and the parsed document is then
                        // shared by every Shape.
                        Stream resourceReader =
                            Assembly.GetExecutingAssembly().GetManifestResourceStream(StringLookup.GetString(1626260006));

                        // As with the name map, the document is fully loaded before it is
                        // published to the static field.
                        XmlDocument predefinedShapeGeometry = new XmlDocument();
                        predefinedShapeGeometry.Load(resourceReader);

                        Shape.predefinedShapeGeometry = predefinedShapeGeometry;
                    }
                }
            }

            GetNamespaceManager();
            XmlElement shapeElement =
                (XmlElement)predefinedShapeGeometry.SelectSingleNode(StringLookup.GetString(1626260197) + shapeGeometryName + StringLookup.GetString(1626260168),
                    namespaceManager);

            if (shapeElement == null)
            {
                return;
            }

            LoadCustomGeometryFromElement(shapeElement);
        }

        /// <summary>
        /// Creates the shared namespace manager once, holding a single prefix-to-namespace mapping.
        /// Every XPath query in this class depends on it, so it must run before any of them.
        /// </summary>
        private void GetNamespaceManager()
        {
            if (namespaceManager == null)
            {
                lock (lockObject)
                {
                    if (namespaceManager == null)
                    {
                        XmlNamespaceManager namespaceManager = new XmlNamespaceManager(new NameTable());
                        namespaceManager.AddNamespace(StringLookup.GetString(1626224973), StringLookup.GetString(1626260183));

                        Shape.namespaceManager = namespaceManager;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces Paths and Formulas with new collections on each call, so a reload drops the
        /// earlier geometry rather than adding to it. Paths must be assigned before the loop
        /// because LoadPathFromElement appends to it.
        /// </summary>
        private void LoadCustomGeometryFromElement(XmlElement customGeometryElement)
        {
            XmlNodeList pathNodes = customGeometryElement.SelectNodes("default:pathLst/default:path", namespaceManager);

            Paths = new PathCollection();

            int pathIndex;
            for (pathIndex = 0; pathIndex < pathNodes.Count; pathIndex++)
            {
                LoadPathFromElement((XmlElement)pathNodes[pathIndex]);
            }

            // Each gd element under avLst becomes one Formula, added in document order.
            XmlNodeList formulas = customGeometryElement.SelectNodes("default:avLst/default:gd", namespaceManager);
            Formulas = new FormulaCollection();

            for (int formulaIndex = 0; formulaIndex < formulas.Count; formulaIndex++)
            {
                Formula formula = LoadFormulaFromElement((XmlElement)formulas[formulaIndex]);
                Formulas.Add(formula);
            }
        }

        /// <summary>
        /// Reads the name and formula-text attributes. GetAttribute returns an empty string, not
        /// null, when an attribute is absent.
        /// </summary>
        private Formula LoadFormulaFromElement(XmlElement formulaElement)
        {
            string nameAttr = formulaElement.GetAttribute(StringLookup.GetString(1626212744));
            string argumentFormulaAttr = formulaElement.GetAttribute(StringLookup.GetString(1626260294));

            return ParseFormula(nameAttr, argumentFormulaAttr);
        }


        /// <summary>
        /// Splits the formula text with commandNameRegex into a command name and up to three
        /// argument groups. Any group that did not match becomes a zero Argument. The command is
        /// then chosen by comparing the name with a fixed set of lookup strings. For example, text
        /// with a command and two arguments yields a zero third argument, which is used only by the
        /// three-argument formulas. Text the regex rejects, or an unknown command name, throws.
        /// </summary>
        internal Formula ParseFormula(string name, string argumentFormula)
        {
            Match match = commandNameRegex.Match(argumentFormula);
            if (!match.Success)
                throw new Exception(string.Format(Res.ExExceptionInvalidShapeFormulaArgumentFormat, argumentFormula));

            string commandNameGroup = match.Groups[StringLookup.GetString(1626260279)].Value;
            string firstArgumentGroup = match.Groups[StringLookup.GetString(1626260228)].Success ? match.Groups[StringLookup.GetString(1626260228)].Value : null;
            string secondArgumentGroup = match.Groups[StringLookup.GetString(1626260248)].Success ? match.Groups[StringLookup.GetString(1626260248)].Value : null;
            string thirdArgumentGroup = match.Groups[StringLookup.GetString(1626260460)].Success ? match.Groups[StringLookup.GetString(1626260460)].Value : null;

            // Each matched group goes through ParseArgument, so it becomes either a numeric
            // literal or a formula Argument.
            Argument firstArgument;
            if (firstArgumentGroup != null)
            {
                firstArgument = ParseArgument(firstArgumentGroup);
            }
            else
            {
                firstArgument = Argument.CreateZero();
            }

            Argument secondArgument;
            if (secondArgumentGroup != null)
            {
                secondArgument = ParseArgument(secondArgumentGroup);
            }
            else
            {
                secondArgument = Argument.CreateZero();
            }

            Argument thirdArgument;
            if (thirdArgumentGroup != null)
            {
                thirdArgument = ParseArgument(thirdArgumentGroup);
            }
            else
            {
                thirdArgument = Argument.CreateZero();
            }

            // Single-argument formulas such as Abs use only firstArgument, and two-argument ones
            // ignore thirdArgument, even when the text supplied those groups.
            if (commandNameGroup == StringLookup.GetString(1626260448)) return Formula.Abs(name, firstArgument);
            if (commandNameGroup == StringLookup.GetString(1626260380)) return Formula.AddDivide(name, firstArgument, secondArgument, thirdArgument);
            if (commandNameGroup == StringLookup.GetString(1626260371)) return Formula.AddSubtract(name, firstArgument, secondArgument, thirdArgument);
            if (commandNameGroup == StringLookup.GetString(1626260470)) return Formula.ArcTan(name, firstArgument, secondArgument);
            if (commandNameGroup == StringLookup.GetString(1626260428)) return Formula.Cos(name, firstArgument, secondArgument);
            if (commandNameGroup == StringLookup.GetString(1626291320)) return Formula.CosATang(name, firstArgument, secondArgument, thirdArgument);
            if (commandNameGroup == StringLookup.GetString(1626291306)) return Formula.IfElse(name, firstArgument, secondArgument, thirdArgument);
            if (commandNameGroup == StringLookup.GetString(1626260418)) return Formula.Max(name, firstArgument, secondArgument);
            if (commandNameGroup == StringLookup.GetString(1626260440)) return Formula.Min(name, firstArgument, secondArgument);
            if (commandNameGroup == StringLookup.GetString(1626260398)) return Formula.Mod(name, firstArgument, secondArgument, thirdArgument);
            if (commandNameGroup == StringLookup.GetString(1626291297)) return Formula.MultiplyDivide(name, firstArgument, secondArgument, thirdArgument);
            if (commandNameGroup == StringLookup.GetString(1626260388)) return Formula.Pin(name, firstArgument, secondArgument, thirdArgument);
            if (commandNameGroup == StringLookup.GetString(1626260410)) return Formula.Sin(name, firstArgument, secondArgument);
            if (commandNameGroup == StringLookup.GetString(1626291277)) return Formula.SinATang(name, firstArgument, secondArgument, thirdArgument);
            if (commandNameGroup == StringLookup.GetString(1626291266)) return Formula.Sqrt(name, firstArgument);
            if (commandNameGroup == StringLookup.GetString(1626260400)) return Formula.Tan(name, firstArgument, secondArgument);
            if (commandNameGroup == StringLookup.GetString(1626260358)) return Formula.Value(name, firstArgument);

            throw new Exception(string.Format(Res.ExExceptionInvalidShapeFormulaName, commandNameGroup));
        }

        /// <summary>
        /// Creates a Path and adds it to Paths before filling it in. It then reads size, stroke and
        /// fill attributes and turns each recognised child element into a segment.
        /// </summary>
        private Path LoadPathFromElement(XmlElement element)
        {            
            Path path = new Path();
            Paths.Add(path);

            string width = element.GetAttribute(StringLookup.GetString(1626225085));
            double actualWidth;
            // Width accepts any numeric style in the invariant culture. An absent or unparsable
            // value is stored as NaN, not 0.
            if (!string.IsNullOrEmpty(width) && Double.TryParse(width, NumberStyles.Any, CultureInfo.InvariantCulture, out actualWidth))
            {
                path.Width = actualWidth;
            }
            else
            {
                path.Width = Double.NaN;
            }

            string height = element.GetAttribute(StringLookup.GetString(1626224949));
            double actualHeight;
            if (!string.IsNullOrEmpty(height) && Double.TryParse(height, NumberStyles.Any, CultureInfo.InvariantCulture, out actualHeight))
            {
                path.Height = actualHeight;
            }
            else
            {
                path.Height = Double.NaN;
            }

            // The attribute value is lowercased before the comparison, and only a match with that
            // one value turns the stroke off. An absent attribute gives an empty string, so the
            // path keeps a stroke.
            if (element.GetAttribute(StringLookup.GetString(1626291228)).ToLower()
                == StringLookup.GetString(1626269906))
            {
                path.HasStroke = false;
            }
            else
            {
                path.HasStroke = true;
            }

            // Five lowercased values map to specific fill modes. Anything else, including an
            // absent attribute, falls back to Normal.
            string fillMode = element.GetAttribute(StringLookup.GetString(1626291439)).ToLower();
            if (fillMode == StringLookup.GetString(1626244204)) path.FillMode = PathFillMode.None;
            else if (fillMode == StringLookup.GetString(1626291428)) path.FillMode = PathFillMode.Lighten;
            else if (fillMode == StringLookup.GetString(1626291446)) path.FillMode = PathFillMode.LightenLess;
            else if (fillMode == StringLookup.GetString(1626291396)) path.FillMode = PathFillMode.Darken;
            else if (fillMode == StringLookup.GetString(1626291415)) path.FillMode = PathFillMode.DarkenLess;
            else path.FillMode = PathFillMode.Normal;
           
            // Children are dispatched by local name, ignoring their namespace. Non-element nodes,
            // such as whitespace or comments, and unrecognised element names are skipped without
            // error. Segment order follows document order.
            for (int i = 0; i < element.ChildNodes.Count; i++)
            {
                XmlElement child = element.ChildNodes[i] as XmlElement;

                if (child != null)
                {
                    string localName = child.LocalName;
                    if (localName == StringLookup.GetString(1626291366)) LoadClosePathFromElement(child, path);
                    else if (localName == StringLookup.GetString(1626291386)) LoadMoveToFromElement(child, path);
                    else if (localName == StringLookup.GetString(1626291341)) LoadLineToFromElement(child, path);
                    else if (localName == StringLookup.GetString(1626291330)) LoadArcToFromElement(child, path);
                    else if (localName == StringLookup.GetString(1626291350)) LoadQuadraticBezierToFromElement(child, path);
                    else if (localName == StringLookup.GetString(1626291558)) LoadCubicBezierToFromElement(child, path);
                }

            }

            return path;
        }

        /// <summary>
        /// A close segment carries no coordinates, so nothing is read from the element.
        /// </summary>
        private void LoadClosePathFromElement(XmlElement pathElement, Path path)
        {
            path.Segments.Add(new CloseSegment());
        }

        /// <summary>
        /// A move-to that arrives while the segment list is empty becomes the path's starting point
        /// instead of a segment. Path.Merge relies on this by emitting a MoveToSegment from each
        /// path's starting point. For example, moveTo(0,0), lnTo(10,0), moveTo(5,5) gives start
        /// (0,0) and the segments LineTo(10,0) and MoveTo(5,5). If a line comes first, every later
        /// move-to becomes a segment and the starting point is never set.
        /// </summary>
        private void LoadMoveToFromElement(XmlElement element, Path path)
        {
            // Only the first matching point child is used.
            XmlElement point = (XmlElement)element.SelectSingleNode(StringLookup.GetString(1626291573), namespaceManager);
            Argument x, y;
            LoadPointFromElement(point, out x, out y);

            if (path.Segments.Count == 0)
            {
                path.StartingPointX = x;
                path.StartingPointY = y;
            }
            else
            {
                path.Segments.Add(new MoveToSegment(x, y));
            }
        }

        private void LoadLineToFromElement(XmlElement element, Path path)
        {
            XmlElement point = (XmlElement)element.SelectSingleNode(StringLookup.GetString(1626291573), namespaceManager);
            Argument x, y;
            LoadPointFromElement(point, out x, out y);

            path.Segments.Add(new LineToSegment(x, y));
        }

        /// <summary>
        /// Reads four arc attributes. Each absent or empty one becomes LiteralZero, and the rest go
        /// through ParseArgument.
        /// </summary>
        private void LoadArcToFromElement(XmlElement element, Path path)
        {
            string wRAttr = element.GetAttribute(StringLookup.GetString(1626291530));
            Argument wR = !string.IsNullOrEmpty(wRAttr) ? ParseArgument(wRAttr) : Argument.LiteralZero;
            string hRAttr = element.GetAttribute(StringLookup.GetString(1626291521));
            Argument hR = !string.IsNullOrEmpty(hRAttr) ? ParseArgument(hRAttr) : Argument.LiteralZero;
            string stAngAttr = element.GetAttribute(StringLookup.GetString(1626291544));
            Argument stAng = !string.IsNullOrEmpty(stAngAttr) ? ParseArgument(stAngAttr) : Argument.LiteralZero;
            string swAngAttr = element.GetAttribute(StringLookup.GetString(1626291500));
            Argument swAng = !string.IsNullOrEmpty(swAngAttr) ? ParseArgument(swAngAttr) : Argument.LiteralZero;

            path.Segments.Add(new ArcToSegment(wR, hR, stAng, swAng));

        }

        /// <summary>
        /// Takes the control point first and the end point second, so a single point leaves the end
        /// point at zero. A third point throws.
        /// </summary>
        private void LoadQuadraticBezierToFromElement(XmlElement element, Path path)
        {
            int loadedPoints = 0;
            XmlNodeList points = element.SelectNodes(StringLookup.GetString(1626291573), namespaceManager);
            Argument x1 = Argument.CreateZero();
            Argument y1 = Argument.CreateZero();
            Argument x2 = Argument.CreateZero();
            Argument y2 = Argument.CreateZero();
            
            for (int i = 0; i < points.Count; i++)
            {
                XmlElement point = points[i] as XmlElement;
                if (point != null)
                {
                    Argument x, y;
                    LoadPointFromElement(point, out x, out y);

                    if (loadedPoints == 0)
                    {
                        x1 = x;
                        y1 = y;
                    }
                    else if (loadedPoints == 1)
                    {
                        x2 = x;
                        y2 = y;
                    }
                    else
                    {
                        throw new Exception(StringLookup.GetString(1626291488));
                    }

                    loadedPoints++;
                }
            }

            path.Segments.Add(new QuadraticBezierToSegment(x1, y1, x2, y2));
        }

        /// <summary>
        /// Takes up to three points in document order as the two control points and the end point.
        /// Missing trailing points stay zero, and a fourth point throws.
        /// </summary>
        private void LoadCubicBezierToFromElement(XmlElement element, Path path)
        {
            int loadedPoints = 0;
            XmlNodeList points = element.SelectNodes(StringLookup.GetString(1626291573), namespaceManager);
            Argument x1 = Argument.CreateZero();
            Argument y1 = Argument.CreateZero();
            Argument x2 = Argument.CreateZero();
            Argument y2 = Argument.CreateZero();
            Argument x3 = Argument.CreateZero();
            Argument y3 = Argument.CreateZero();

            for (int i = 0; i < points.Count; i++)
            {
                XmlElement point = points[i] as XmlElement;
                if (point != null)
                {
                    Argument x, y;
                    LoadPointFromElement(point, out x, out y);

                    if (loadedPoints == 0)
                    {
                        x1 = x;
                        y1 = y;
                    }
                    else if (loadedPoints == 1)
                    {
                        x2 = x;
                        y2 = y;
                    }
                    else if (loadedPoints == 2)
                    {
                        x3 = x;
                        y3 = y;
                    }
                    else
                    {
                        throw new Exception(StringLookup.GetString(1626291683));
                    }

                    loadedPoints++;
                }
            }

            path.Segments.Add(new CubicBezierToSegment(x1, y1, x2, y2, x3, y3));
        }

        /// <summary>
        /// Each coordinate that is absent or empty becomes LiteralZero. Otherwise it goes through
        /// ParseArgument, so it can be either a number or formula text.
        /// </summary>
        private void LoadPointFromElement(XmlElement pointElement, out Argument x, out Argument y)
        {
            string xAttr = pointElement.GetAttribute(StringLookup.GetString(1626225077));
            if (!string.IsNullOrEmpty(xAttr))
            {
                x = ParseArgument(xAttr);
            }
            else
            {
                x = Argument.LiteralZero;
            }

            string yAttr = pointElement.GetAttribute(StringLookup.GetString(1626225037));
            if (!string.IsNullOrEmpty(yAttr))
            {
                y = ParseArgument(yAttr);
            }
            else
            {
                y = Argument.LiteralZero;
            }
        }

        /// <summary>
        /// Accepts only a decimal point and a leading sign. So "12.5" and "-3" become literals,
        /// while "1e3", "1,000" or " 5" become formula Arguments holding the raw text. Path width
        /// and height, by contrast, are parsed with NumberStyles.Any.
        /// </summary>
        private Argument ParseArgument(string argument)
        {
            double number;
            if (Double.TryParse(argument, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out number))
            {
                return Argument.Literal(number);
            }

            return Argument.Formula(argument);
        }
        /// <summary>
        /// The base handler runs first. A change is matched to GeometryType by comparing property
        /// names, and it rebuilds Paths and Formulas from the predefined geometry.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName, Object oldValue)
        {
            base.OnPropertyChanged(propertyName, oldValue);

            if (propertyName.Equals(GeometryTypeProperty.GetName()))
            {
                LoadShapeGeometry();
            }
        }

        /// <summary>
        /// GeometryType None and Custom have no predefined entry, so for them the current Paths and
        /// Formulas are left as they are.
        /// </summary>
        private void LoadShapeGeometry()
        {
            if (GeometryType != GeometryType.None && GeometryType != GeometryType.Custom)
            {
                string shapeGeometryName = GetShapeGeometryName(GeometryType);
                if (shapeGeometryName != null)
                {
                    LoadShapeGeometry(shapeGeometryName);
                }
            }
        }
        #endregion

        #region Nested type: PropertyDescriptors

        /// <summary>
        /// The factory lambda supplies a new TextBoxContent for each shape instead of sharing one
        /// default value.
        /// </summary>
        internal static readonly PropertyKey<TextBoxContent> ContentProperty =
            RegisterProperty<Shape, TextBoxContent>(a => a.Content, (a) => new TextBoxContent());

        internal static readonly PropertyKey<bool> ResizeToFitContentProperty =
            RegisterProperty<Shape, bool>(a => a.ResizeToFitContent);

        internal static readonly PropertyKey<GeometryType> GeometryTypeProperty =
            RegisterProperty<Shape, GeometryType>(a => a.GeometryType);

        internal static readonly PropertyKey<PathCollection> PathsProperty =
            RegisterProperty<Shape, PathCollection>(a => a.Paths);

        internal static readonly PropertyKey<FormulaCollection> FormulasProperty =
            RegisterProperty<Shape, FormulaCollection>(a => a.Formulas);

        #endregion

        /// <summary>
        /// This single lock guards the lazy creation of the namespace manager, the predefined
        /// geometry document and the name map, each set by double-checked locking.
        /// </summary>
        private static readonly object lockObject = new object();
        private static XmlNamespaceManager namespaceManager;
        private static XmlDocument predefinedShapeGeometry;
        /// <summary>
        /// Built once from a lookup pattern and shared by all instances; a Regex instance can
        /// safely be used for matching from several threads at once.
        /// </summary>
        private static Regex commandNameRegex = new Regex(StringLookup.GetString(1626260151));
        private static Dictionary<GeometryType, string> geometryTypeToNameMappings;
    }
}
