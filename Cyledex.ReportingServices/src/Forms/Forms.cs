/*
 * Defines the object model that form XML deserializes into. Controls and layout types keep their
 * state in registered ManagedProperty values read and written through GetValue and SetValue. Form
 * is the root: it holds parameters, variables, a program of execution nodes and type metadata.
 * Initialization cascades down the tree, since content controls and panels initialize their
 * children before their own base step. Grid adds a default row and column when none are declared,
 * and Form then runs each program node.
 */
using System;
using System.Linq.Expressions;
using System.Xml.Linq;
using Cyledex.Dml.Annotations;
using Cyledex.ReportingServices.Programming;
using Cyledex.ReportingServices.Programming.Commands;
using Cyledex.ReportingServices.Data;
using Cyledex.Dml;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Cyledex.ReportingServices.Forms
{
	public class ColumnDefinition: ManagedObject
	{
		public ColumnDefinition()
		{
			// default(GridLength) is Value 0 with unit Auto, so without this line an unset width
			// would equal GridLength.Auto rather than one Star unit.
			Width = new GridLength(1, GridUnitType.Star);
		}

		public static readonly ManagedProperty<GridLength> WidthProperty = RegisterProperty((ColumnDefinition o) => o.Width);

		public GridLength Width
		{
			get { return GetValue(WidthProperty); }
			set { SetValue(WidthProperty, value); }
		}
	}

	public class Button: ControlBase
	{
		public static readonly ManagedProperty<string> TextProperty = RegisterProperty((Button o) => o.Text);

		public string Text
		{
			get { return GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public static readonly ManagedProperty<Command> CommandProperty = RegisterProperty((Button o) => o.Command);

		public Command Command
		{
			get { return GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		public static readonly ManagedProperty<ButtonAction> ActionProperty = RegisterProperty((Button o) => o.Action );

		public ButtonAction Action
		{
			get { return GetValue(ActionProperty); }
			set { SetValue(ActionProperty, value); }
		}
	}

	/// <summary>
	/// Values start at 1, so 0 names no action.
	/// </summary>
	public enum ButtonAction
	{
		Ok = 1,
		Cancel = 2
	}

	/// <summary>
	/// Names Content as the content property for the DML annotations.
	/// </summary>
	[ContentProperty("Content")]
	public abstract class ContentControl: ControlBase
	{
		public static readonly ManagedProperty<ControlBase> ContentProperty = RegisterProperty((ContentControl o) => o.Content);

		public ControlBase Content
		{
			get { return GetValue(ContentProperty); }
			set { SetValue(ContentProperty, value); }
		}

		protected override void OnInitialize()
		{
			// The child is initialized before the base step; a null Content throws a
			// NullReferenceException here.
			Content.Initialize();
			base.OnInitialize();
		}
	}

	public class DateTimePicker : ControlBase
	{
		public static readonly ManagedProperty<DateTime?> ValueProperty = RegisterProperty((DateTimePicker o) => o.Value);

		public DateTime? Value
		{
			get { return GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}
	}

	public class Panel: ControlBase
	{
		private ManagedCollection<ControlBase> _children;

		public Panel()
		{
			// The collection is created with this panel passed in, so the panel is its owner.
			_children = new ManagedCollection<ControlBase>(this);
		}

		public ManagedCollection<ControlBase> Children { get { return _children; } }

		protected override void OnInitialize()
		{
			// Children initialize in collection order, before the panel's own base step.
			foreach(var child in _children) child.Initialize();
			base.OnInitialize();
		}
	}

	public class FrameworkElement: ManagedObject
	{
		public static readonly ManagedProperty<GridLength> HeightProperty = RegisterProperty((FrameworkElement o) => o.Margin);

		public GridLength Margin
		{
			get { return GetValue(HeightProperty); }
			set { SetValue(HeightProperty, value); }
		}
	}

	[ContentProperty("Children")]
	public class Grid: Panel
	{
		/// <summary>
		/// These values are stored on the child objects, not on the grid, and are reached through
		/// the static Get and Set pairs below.
		/// </summary>
		public static readonly ManagedProperty<int> RowProperty = RegisterAttachedProperty<Grid, int>("Row");
		public static readonly ManagedProperty<int> ColumnProperty = RegisterAttachedProperty<Grid, int>("Column");
		public static readonly ManagedProperty<int> RowSpanProperty = RegisterAttachedProperty<Grid, int>("RowSpan");
		public static readonly ManagedProperty<int> ColumnSpanProperty = RegisterAttachedProperty<Grid, int>("ColumnSpan");
		private ManagedCollection<RowDefinition> _rowDefinitions;
		private ManagedCollection<ColumnDefinition> _columnDefinitions;

		public Grid()
		{
			_rowDefinitions = new ManagedCollection<RowDefinition>(this);
			_columnDefinitions = new ManagedCollection<ColumnDefinition>(this);
		}

		public ManagedCollection<RowDefinition> RowDefinitions { get { return _rowDefinitions; } }

		public ManagedCollection<ColumnDefinition> ColumnDefinitions { get { return _columnDefinitions; } }

		/// <summary>
		/// The accessors take any ManagedObject because the values live on the child being placed.
		/// </summary>
		public static int GetRow(ManagedObject obj) { return obj.GetValue(RowProperty); }
		public static void SetRow(ManagedObject obj, int value) { obj.SetValue(RowProperty, value); } 

		public static int GetColumn(ManagedObject obj) { return obj.GetValue(ColumnProperty); }
		public static void SetColumn(ManagedObject obj, int value) { obj.SetValue(ColumnProperty, value); }

		public static int GetRowSpan(ManagedObject obj) { return obj.GetValue(RowSpanProperty); }
		public static void SetRowSpan(ManagedObject obj, int value) { obj.SetValue(RowSpanProperty, value); }

		public static int GetColumnSpan(ManagedObject obj) { return obj.GetValue(ColumnSpanProperty); }
		public static void SetColumnSpan(ManagedObject obj, int value) { obj.SetValue(ColumnSpanProperty, value); }

		protected override void OnInitialize()
		{
			// Definitions are added before base.OnInitialize, which initializes the children. A
			// grid declaring two columns and no rows ends up with one row and two columns.
			if (RowDefinitions.Count == 0)
			{
				RowDefinitions.Add(new RowDefinition());
			}

			if (ColumnDefinitions.Count == 0)
			{
				ColumnDefinitions.Add(new ColumnDefinition());
			}

			base.OnInitialize();
		}
	}

	/// <summary>
	/// The converter supplies the string form that ToString returns.
	/// </summary>
	[TypeConverter(typeof(GridLengthTypeConverter))]
	public struct GridLength
	{
		/// <summary>
		/// Chaining to this() zero-initializes the struct so the auto-property setters may run in
		/// the constructor. A lone number means an Absolute size.
		/// </summary>
		public GridLength(double pixels): this()
		{
			GridUnitType = GridUnitType.Absolute;
			Value = pixels;
		}

		public GridLength(double value, GridUnitType gridUnitType): this()
		{
			GridUnitType = gridUnitType;
			Value = value;
		}

		/// <summary>
		/// Equal to default(GridLength), since both are Value 0 with unit Auto.
		/// </summary>
		private static readonly GridLength _auto = new GridLength(0, GridUnitType.Auto);
		
		public static GridLength Auto {	get { return _auto; } }

		public GridUnitType GridUnitType { get; private set; }

		public double Value { get; private set; }

		/// <summary>
		/// Both the number and the unit must match, so new GridLength(1) (Absolute) differs from
		/// new GridLength(1, GridUnitType.Star).
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is GridLength))
			{
				return false;
			}
			var o = (GridLength)obj;
			return (o.Value == Value && o.GridUnitType == GridUnitType);
		}

		public override int GetHashCode()
		{
			// Equal lengths produce the same concatenated string, so they hash alike, consistent
			// with Equals.
			return (Value.ToString() + GridUnitType.ToString()).GetHashCode();
		}

		public override string ToString()
		{
			return TypeDescriptor.GetConverter(this).ConvertToString(this);
		}

		/// <summary>
		/// Both operators box their arguments and go through Equals.
		/// </summary>
		public static bool operator ==(GridLength gl1, GridLength gl2)
		{
			return gl1.Equals(gl2);
		}

		public static bool operator !=(GridLength gl1, GridLength gl2)
		{
			return !gl1.Equals(gl2);
		}
	}
	
	public enum GridUnitType
	{
		/// <summary>
		/// Zero, so it is the value of an unset GridUnitType.
		/// </summary>
		Auto = 0,
		Absolute = 1,
		Star = 2,
	}

	public class Label : ControlBase
	{
		public static readonly ManagedProperty<string> TextProperty = RegisterProperty((Label o) => o.Text);

		public string Text { 
			get { return GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}
	}

	public class RowDefinition: ManagedObject
	{
		public RowDefinition()
		{
			// Same Star-1 default as ColumnDefinition, instead of the struct's Auto default.
			Height = new GridLength(1, GridUnitType.Star);
		}

		public static readonly ManagedProperty<GridLength> HeightProperty = RegisterProperty((RowDefinition o) => o.Height);

		public GridLength Height
		{
			get { return GetValue(HeightProperty); }
			set { SetValue(HeightProperty, value); }
		}
	}

	public class TextBox : ControlBase
	{
		public static readonly ManagedProperty<string> TextProperty = RegisterProperty((TextBox o) => o.Text);

		public string Text
		{
			get { return GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}
	}

	[ContentProperty("Content")]
	public class Form: ContentControl, IDtsScope {
		private ManagedCollection<Parameter> _parameters;
		private ManagedCollection<Variable> _variables;
		private ManagedCollection<ExecutionNode> _program;

		public Form()
		{
			_parameters = new ManagedCollection<Parameter>(this);
			_variables = new ManagedCollection<Variable>(this);
			_program = new ManagedCollection<ExecutionNode>(this);
		}

		public ManagedCollection<Parameter> Parameters { get { return _parameters; } }

		public ManagedCollection<Variable> Variables { get { return _variables; } }

		/// <summary>
		/// The collection is returned as its ObservableCollection type.
		/// </summary>
		public ObservableCollection<ExecutionNode> Program { get { return _program; } }

		[DmlSerializationPriority]
		public XElement Metadata
		{
			// Throws if DtsTypeManager is still null, that is, if Metadata was never set.
			get
			{
				return DtsTypeManager.SerializeToXml();
			}
			set
			{
				// A fresh manager on every set, so setting Metadata twice keeps only the types
				// from the second document.
				DtsTypeManager = new CyledexTypeSystem.Metadata.TypeManager();
				DtsTypeManager.DeserializeFromXml(value);
			}
		}

		/// <summary>
		/// Assigned only by the Metadata setter; null until then.
		/// </summary>
		public CyledexTypeSystem.Metadata.TypeManager DtsTypeManager { get; private set; }

		protected override void OnInitialize()
		{
			// Base runs first, so the whole content tree is initialized before any program node
			// executes.
			base.OnInitialize();
			
			//Execute the Form program in order to get list of the Form variables.
			foreach(var node in Program)
			{
				// Each node gets its own new ExecutionContext, so no state passes between nodes
				// through the context.
				node.Execute(new ExecutionContext());
			}
		}
	}
}
