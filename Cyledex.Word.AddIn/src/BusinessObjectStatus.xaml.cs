/*
 * Shows a status icon and a list of broken validation rules for a bound business object. Setting
 * BusinessObject recomputes the rules at once and moves the PropertyChanged subscription from the
 * old object to the new one, so each later property change triggers another recompute. Loaded
 * re-attaches that same handler and Unloaded detaches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Cyledex.Word.AddIn
{
	/// <summary>
	/// Business Object status bar indicating broken rules.
	/// </summary>
	internal partial class BusinessObjectStatus : UserControl
	{
		public static readonly DependencyProperty BusinessObjectProperty = DependencyProperty.Register("BusinessObject", typeof(Model.IBusinessObject), typeof(BusinessObjectStatus), new PropertyMetadata(OnBusinessObjectChanged));
		public static readonly DependencyProperty BrokenValidationRulesProperty = DependencyProperty.Register("BrokenValidationRules", typeof(ObservableCollection<Model.BrokenValidationRule>), typeof(BusinessObjectStatus));

		public BusinessObjectStatus()
		{
			InitializeComponent();
			this.Loaded += new RoutedEventHandler(BusinessObjectStatus_Loaded);
			this.Unloaded += new RoutedEventHandler(BusinessObjectStatus_Unloaded);

			// The property is registered without a default value, so without this assignment it
			// would read null.
			this.BrokenValidationRules = new ObservableCollection<Model.BrokenValidationRule>();
		}

		public Model.IBusinessObject BusinessObject
		{
			get { return (Model.IBusinessObject) GetValue(BusinessObjectProperty); }
			set { SetValue(BusinessObjectProperty, value); }
		}

		public ObservableCollection<Model.BrokenValidationRule> BrokenValidationRules
		{
			get { return (ObservableCollection<Model.BrokenValidationRule>)GetValue(BrokenValidationRulesProperty); }
			set { SetValue(BrokenValidationRulesProperty, value); }
		}

		/// <summary>
		/// Rebuilds the display from scratch on each call: the icon is visible only when at least
		/// one rule is broken, and the items list receives a fresh copy of the rules.
		/// </summary>
		private void ObtainBrokenRules()
		{
			// With no object the icon is hidden, but the previous ItemsSource is left in place.
			if (BusinessObject == null)
			{
				img.Visibility = Visibility.Collapsed;
				return;
			}

			// The sequence is enumerated twice, once by Count() and once by the copy below, so a
			// lazily computed result is evaluated twice.
			IEnumerable<Model.BrokenValidationRule> brokenRules = BusinessObject.GetBrokenValidationRules();
			if (brokenRules.Count() == 0)// nema problema
			{
				img.Visibility = Visibility.Collapsed;
			}
			else
				img.Visibility = Visibility.Visible;

            ic_BrokenValidationRules.ItemsSource = new ObservableCollection<Model.BrokenValidationRule>(brokenRules);
		}

		/// <summary>
		/// Indicates that the the BusinessObject has changed
		/// </summary>
		private static void OnBusinessObjectChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			BusinessObjectStatus control = (BusinessObjectStatus)sender;
			// Inside the property-changed callback the new value is already stored, so the refresh
			// reads the new object.
			control.ObtainBrokenRules();

			// The as casts yield null when either side is unset, so clearing the property only
			// unsubscribes and setting the first value only subscribes.
			Model.IBusinessObject oldObject = e.OldValue as Model.IBusinessObject;
			if (oldObject != null)
				oldObject.PropertyChanged -= new PropertyChangedEventHandler(control.BusinessObject_PropertyChanged);

			Model.IBusinessObject newObject = e.NewValue as Model.IBusinessObject;
			if (newObject != null)
				newObject.PropertyChanged += new PropertyChangedEventHandler(control.BusinessObject_PropertyChanged);
		}

		/// <summary>
		/// Occures when some property of the BusinessObject has changed
		/// </summary>
		private void BusinessObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ObtainBrokenRules();
		}

		void BusinessObjectStatus_Loaded(object sender, RoutedEventArgs e)
		{
			if (BusinessObject != null)
			{
				// Removing first keeps a single subscription: delegates built from the same method
				// and target compare equal, so a handler already added by OnBusinessObjectChanged
				// is not added twice, and removing an absent handler does nothing.
				BusinessObject.PropertyChanged -= new PropertyChangedEventHandler(BusinessObject_PropertyChanged);
				BusinessObject.PropertyChanged += new PropertyChangedEventHandler(BusinessObject_PropertyChanged);
			}
		}

		void BusinessObjectStatus_Unloaded(object sender, RoutedEventArgs e)
		{
			if (BusinessObject != null)
			{
				// Detaching stops the business object's event from referencing this control after
				// it leaves the tree; a later Loaded attaches it again.
				BusinessObject.PropertyChanged -= new PropertyChangedEventHandler(BusinessObject_PropertyChanged);					
			}
		}
	}
}
