namespace Cyledex.Documents.ObjectModel.Shapes
{
#region Using Directives

using Cyledex.Documents.ObjectModel.Shapes.Expressions;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.Text.RegularExpressions;

#endregion

/// <summary>
/// Represents a DrawingML shape
/// </summary>
public class Shape : ShapeBase
{
    #region Private Data Members

    /// <summary>
    /// Created on first use in BuildGeometry and shared by all shapes. ParsePointElement and
    /// ParseMoveToElement read it too, so they run only after BuildGeometry has set it.
    /// </summary>
    private static XmlNamespaceManager _manager;

    /// <summary>
    /// Matches a DrawingML guide formula: the operation and up to three space-separated
    /// arguments ("*/ w adj 100000"), in the named groups CreateFormula reads.
    /// </summary>
    private static Regex _regex = new Regex("^\\s*(?<operation>\\S+)(\\s+(?<arg1>\\S+))?(\\s+(?<arg2>\\S+))?(\\s+(?<arg3>\\S+))?\\s*$", RegexOptions.Compiled);
    /// <summary>
    /// Built lazily from the GeometryName attributes on GeometryType and shared by all instances.
    /// Enum members without the attribute get no entry.
    /// </summary>
    private static Dictionary<GeometryType, string> _geometryToName = null;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="Shape"/> class.
    /// </summary>
    public Shape()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Shape"/> class.
    /// </summary>
    /// <param name="geometryType">Type of the geometry enclosed by the bounds of the shape.</param>
    public Shape(GeometryType geometryType)
    {
        // Setting the property raises OnPropertyChanged, which builds the preset's paths and
        // formulas during construction.
        GeometryType = geometryType;
    }
    #endregion

    #region Field Definitions

    internal static readonly PropertyKey<TextBoxContent> ContentProperty = CreateProperty((Shape t) => t.Content, t => new TextBoxContent(), PropertyKind.TreeNode);
    internal static readonly PropertyKey<GeometryType> GeometryTypeProperty = CreateProperty((Shape t) => t.GeometryType, GeometryType.None);
    internal static readonly PropertyKey<PathCollection> PathsProperty = CreateProperty((Shape t) => t.Paths);
    internal static readonly PropertyKey<FormulaCollection> FormulasProperty = CreateProperty((Shape t) => t.Formulas);
    internal static readonly PropertyKey<bool> ResizeToFitContentProperty = CreateProperty((Shape t) => t.ResizeToFitContent, false);

    #endregion

    #region Properties

    /// <summary>
    /// Gets the content of the shape.
    /// </summary>
    /// <value>
    /// The content of the shape.
    /// </value>
    public TextBoxContent Content
    {
        get { return GetValue(ContentProperty); }
        private set { SetValue(ContentProperty, value); }
    }

    /// <summary>
    /// Gets or sets the type of the geometry enclosed by the bounds of the shape.
    /// </summary>
    /// <value>
    /// Type of the geometry enclosed by the bounds of the shape.
    /// </value>
    public GeometryType GeometryType
    {
        get { return GetValue(GeometryTypeProperty); }
        set { SetValue(GeometryTypeProperty, value); }
    }

    /// <summary>
    /// Gets or sets whether to resize the shape to fit its text box content.
    /// </summary>
    public bool ResizeToFitContent
    {
        get { return GetValue(ResizeToFitContentProperty); }
        set { SetValue(ResizeToFitContentProperty, value); }
    }

    /// <summary>
    /// Gets or sets the brush used to stroke the shape. If not set the shape will not be stroked.
    /// </summary>
    /// The brush used to stroke the shape.
    public Brush Stroke { get; set; }

    /// <summary>
    /// Gets or sets the collection of paths used to draw the shape's geometry.
    /// </summary>
    /// <value>
    /// The collection of paths used to draw the shape's geometry.
    /// </value>
    public PathCollection Paths
    {
        get { return GetValue(PathsProperty); }
        set { SetValue(PathsProperty, value); }
    }

    /// <summary>
    /// Gets or sets the collection of formulas used to calculate values used by the shape.
    /// </summary>
    /// <value>
    /// The collection of formulas used to calculate values used by the shape.
    /// </value>
    public FormulaCollection Formulas
    {
        get { return GetValue(FormulasProperty); }
        set { SetValue(FormulasProperty, value); }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Maps a geometry value to its element name in the shape-definition resource. A value with no
    /// GeometryName attribute is not in the map, so the indexer throws KeyNotFoundException rather
    /// than returning null.
    /// </summary>
    string GetShapeName(GeometryType type)
    {
        if (_geometryToName == null)
        {
            _geometryToName = new Dictionary<GeometryType, string>();
            var fields = typeof(GeometryType).GetFields(BindingFlags.Public | BindingFlags.Static);
            foreach (var field in fields)
            {
                var value = (GeometryType)field.GetValue(null);
                var att = field.GetCustomAttributes(false).OfType<GeometryNameAttribute>().SingleOrDefault();
                if (att != null)
                {
                    var shapeName = att.Name;
                    _geometryToName.Add(value, shapeName);
                }
            }
        }
        // Throws for any value that was never added to the map.
        return _geometryToName[type];
    }
    /// <summary>
    /// Replaces Paths and Formulas with those of the named preset. The resource is reloaded on
    /// every call. If the preset is not in the resource, the method returns early and the existing
    /// collections are kept.
    /// </summary>
    private void BuildGeometry(string shapeName)
    {
        var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourceUtil.GetResourceFullName("ShapeDefinitions.xml"));
        var doc = new XmlDocument();
        // With no resolver, the document does not fetch external entities or DTDs while the
        // embedded resource loads.
        doc.XmlResolver = null;

        doc.Load(stream);

        // The preset element is looked up without a namespace, but its children are looked up
        // below in the DrawingML namespace.
        var root = doc.SelectSingleNode("shapes/" + shapeName) as XmlElement;
        if (root == null)
            return;

        EnsureNamespaceManager();

        // Paths are built before formulas, and both collections are recreated, so nothing from a
        // previous geometry stays behind.
        var pathNodes = root.SelectNodes("head:path", _manager);

        Paths = new PathCollection();
        for(var i=0; i<pathNodes.Count; i++)
        {
            var path = ParsePath(pathNodes[i] as XmlElement);
            Paths.Add(path);
        }


        var formulaNodes = root.SelectNodes("head:gd", _manager);
        Formulas = new FormulaCollection();
        for (var i = 0; i < formulaNodes.Count; i++)
        {
            var formula = ParseFormula(formulaNodes[i] as XmlElement);
            Formulas.Add(formula);
        }
    }

    private static void EnsureNamespaceManager()
    {
        if (_manager == null)
        {
            var manager = new XmlNamespaceManager(new NameTable());
            manager.AddNamespace("head", "http://schemas.openxmlformats.org/drawingml/2006/main");
            _manager = manager;
        }
    }

    /// <summary>
    /// Loads a custom geometry (the outer XML of a DrawingML custGeom element): its paths from
    /// pathLst and its guides from avLst and gdLst, in that order. Paths and Formulas are
    /// replaced.
    /// </summary>
    internal void LoadGeometryXml(string customGeometryXml)
    {
        var doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(customGeometryXml);
        EnsureNamespaceManager();

        var root = doc.DocumentElement;
        if (root.LocalName != "custGeom")
            root = root.SelectSingleNode(".//head:custGeom", _manager) as XmlElement;
        if (root == null)
            return;

        var pathNodes = root.SelectNodes("head:pathLst/head:path", _manager);
        Paths = new PathCollection();
        for (var i = 0; i < pathNodes.Count; i++)
            Paths.Add(ParsePath(pathNodes[i] as XmlElement));

        var formulaNodes = root.SelectNodes("head:avLst/head:gd | head:gdLst/head:gd", _manager);
        Formulas = new FormulaCollection();
        for (var i = 0; i < formulaNodes.Count; i++)
            Formulas.AddOrReplace(ParseFormula(formulaNodes[i] as XmlElement));
    }

    /// <summary>
    /// Half the outline width, because a stroke is centred on the geometry edge. A hidden or
    /// unset outline gives no margin.
    /// </summary>
    internal Margin GetStrokeMargin()
    {
        if (HasValue(OutlineProperty) && Outline != null && Outline.HasVisibleOutline())
            return new Margin(Length.FromPoints(Outline.Width.Points / 2));
        return Margin.None;
    }

    /// <summary>
    /// Like GetStrokeMargin but ignoring visibility: a hidden but set outline still reserves half
    /// its width.
    /// </summary>
    internal Margin GetOutlineMargin()
    {
        if (HasValue(OutlineProperty) && Outline != null)
            return new Margin(Length.FromPoints(Outline.Width.Points / 2));
        return Margin.None;
    }

    private Formula ParseFormula(XmlElement element)
    {
        var name = element.GetAttribute("name");
        var operation = element.GetAttribute("fmla");

        return CreateFormula(name, operation);
    }

    internal Formula CreateFormula(string name, string operation)
    {
        Argument d1, d2, d3;

        var match = _regex.Match(operation);
        if (!match.Success)
            throw new Exception(string.Format("Regex does not match: {0}", operation));

        var function = match.Groups["operation"].Value;
        var arg1 = (match.Groups["arg1"].Success) ? match.Groups["arg1"].Value : null;
        var arg2 = (match.Groups["arg2"].Success) ? match.Groups["arg2"].Value : null;
        var arg3 = (match.Groups["arg3"].Success) ? match.Groups["arg3"].Value : null;

        if (arg1 != null)
        {
            d1 = ParseArg(arg1);
        }
        else
        {
            d1 = Argument.Unspecified();
        }

        if (arg2 != null)
        {
            d2 = ParseArg(arg2);
        }
        else
        {
            d2 = Argument.Unspecified();
        }

        if (arg3 != null)
        {
            d3 = ParseArg(arg3);
        }
        else
        {
            d3 = Argument.Unspecified();
        }

        switch (function)
        {
            // Each case passes only as many arguments as its operator takes. Any extra arguments
            // that were parsed are ignored.
            case "*/":
                return Formula.MultiplyDivide(name, d1, d2, d3);
            case "+/":
                return Formula.AddDivide(name, d1, d2, d3);
            case "+-":
                return Formula.AddSubtract(name, d1, d2, d3);
            case "?:":
                return Formula.IfElse(name, d1, d2, d3);
            case "abs":
                return Formula.Abs(name, d1);
            case "at2":
                return Formula.ArcTan(name, d1, d2);
            case "cos":
                return Formula.Cos(name, d1, d2);
            case "cat2":
                return Formula.CosATang(name, d1, d2, d3);
            case "max":
                return Formula.Max(name, d1, d2);
            case "min":
                return Formula.Min(name, d1, d2);
            case "mod":
                return Formula.Mod(name, d1, d2, d3);
            case "pin":
                return Formula.Pin(name, d1, d2, d3);
            case "sin":
                return Formula.Sin(name, d1, d2);
            case "sat2":
                return Formula.SinATang(name, d1, d2, d3);
            case "sqrt":
                return Formula.Sqrt(name, d1);
            case "tan":
                return Formula.Tan(name, d1, d2);
            case "val":
                return Formula.Value(name, d1);
        }

        throw new Exception(string.Format("Operation {0} is not supported.", function));
    }
    /// <summary>
    /// Reads one path element. A missing or unparsable w or h is stored as NaN, so the path is
    /// then drawn in the shape's own coordinates. The first moveTo of an empty path becomes the
    /// starting point; later ones are MoveTo segments. Children that are not elements, or whose
    /// names are not listed below, are skipped.
    /// </summary>
    private Path ParsePath(XmlElement element)
    {
        var path = new Path();

        var width = element.GetAttribute("w");
        double v;
        if (!string.IsNullOrEmpty(width) && double.TryParse(width, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
            path.SetWidth(v);
        else
            path.SetWidth(double.NaN);

        var height = element.GetAttribute("h");
        double w;
        if (!string.IsNullOrEmpty(height) && double.TryParse(height, NumberStyles.Float, CultureInfo.InvariantCulture, out w))
            path.SetHeight(w);
        else
            path.SetHeight(double.NaN);

        for (var i = 0; i < element.ChildNodes.Count; i++)
        {
            var child = element.ChildNodes[i] as XmlElement;
            if (child == null) continue;

            switch (child.LocalName)
            {
                case "close":
                    path.Segments.Add(new CloseSegment());
                    break;
                case "lnTo":
                    ParsePointElement(child, path);
                    break;
                case "moveTo":
                    ParseMoveToElement(child, path);
                    break;
                case "arcTo":
                    ParseArcElement(child, path);
                    break;
            }
        }

        return path;
    }

    /// <summary>
    /// Reads the pt child of an lnTo, moveTo or point list element; a missing coordinate is zero.
    /// </summary>
    private void ReadPoint(XmlElement pointElement, out Argument x, out Argument y)
    {
        var xStr = pointElement == null ? null : pointElement.GetAttribute("x");
        x = !string.IsNullOrEmpty(xStr) ? ParseArg(xStr) : Argument.LiteralZero;

        var yStr = pointElement == null ? null : pointElement.GetAttribute("y");
        y = !string.IsNullOrEmpty(yStr) ? ParseArg(yStr) : Argument.LiteralZero;
    }

    /// <summary>
    /// Handles lnTo: a line from the current point to the pt child.
    /// </summary>
    private void ParsePointElement(XmlElement childElement, Path path)
    {
        Argument x, y;
        ReadPoint(childElement.SelectSingleNode("head:pt", _manager) as XmlElement, out x, out y);
        path.Segments.Add(new LineToSegment(x, y));
    }

    /// <summary>
    /// Handles moveTo: the first one of an empty path becomes its starting point, later ones
    /// start a new figure.
    /// </summary>
    private void ParseMoveToElement(XmlElement moveToElement, Path path)
    {
        Argument x, y;
        ReadPoint(moveToElement.SelectSingleNode("head:pt", _manager) as XmlElement, out x, out y);

        if (path.Segments.Count == 0)
        {
            path.SetStartingPointX(x);
            path.SetStartingPointY(y);
        }
        else
        {
            path.Segments.Add(new MoveToSegment(x, y));
        }
    }

    /// <summary>
    /// Each of wR, hR, stAng and swAng defaults to the literal 0 when it is absent or empty.
    /// </summary>
    private void ParseArcElement(XmlElement arcToElement, Path path)
    {
        Argument wr;
        var wrStr = arcToElement.GetAttribute("wR");
        if (!string.IsNullOrEmpty(wrStr))
        {
            wr = ParseArg(wrStr);
        }
        else
        {
            wr = Argument.LiteralZero;
        }

        Argument hr;
        var hrStr = arcToElement.GetAttribute("hR");
        if (!string.IsNullOrEmpty(hrStr))
        {
            hr = ParseArg(hrStr);
        }
        else
        {
            hr = Argument.LiteralZero;
        }

        Argument sa;
        var saStr = arcToElement.GetAttribute("stAng");
        if (!string.IsNullOrEmpty(saStr))
        {
            sa = ParseArg(saStr);
        }
        else
        {
            sa = Argument.LiteralZero;
        }

        Argument ea;
        var eaStr = arcToElement.GetAttribute("swAng");
        if (!string.IsNullOrEmpty(eaStr))
        {
            ea = ParseArg(eaStr);
        }
        else
        {
            ea = Argument.LiteralZero;
        }

        path.Segments.Add(new ArcToSegment(wr, hr, sa, ea));
    }

    /// <summary>
    /// A plain signed decimal, such as "-21600000" or "0.5", becomes a literal. Anything else, such
    /// as a guide name like "wd2", is kept as a reference to a formula. Exponents and thousands
    /// separators are not allowed, so text like "1e3" is treated as a formula name.
    /// </summary>
    Argument ParseArg(string definition)
    {
        double number;
        if(double.TryParse(definition, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
        {
            return Argument.Literal(number);
        }
        else
        {
            return Argument.Formula(definition);
        }
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// Called when a property of the <see cref="DocumentObject" /> changes.
    /// </summary>
    /// <param name="propertyName">The name of the property that changed.</param>
    protected override void OnPropertyChanged(string propertyName)
    {
        base.OnPropertyChanged(propertyName);

        // Only a change to GeometryType rebuilds the geometry. Setting Paths or Formulas directly
        // does not.
        if (propertyName.Equals(GeometryTypeProperty.GetPropertyName()))
        {
            OnGeometryChanged();
        }
    }

    private void OnGeometryChanged()
    {
        // None and Custom have no preset, so any paths and formulas already set are left as they
        // are.
        if (GeometryType == GeometryType.None || GeometryType == GeometryType.Custom) return;

        var shapeName = GetShapeName(GeometryType);
        // GetShapeName throws rather than returning null for a type it does not know, so this
        // check does not stop that case.
        if (shapeName != null)
            BuildGeometry(shapeName);
    }

    #endregion
}
}
