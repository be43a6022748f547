namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using System.Windows.Controls;

	using CommunityToolkit.Mvvm.Messaging;

	using Cyledex.Toolkit.Reporting.Model;
	using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
	using Cyledex.Toolkit.Reporting.TemplateManagement;

	/// <summary>
	/// Represents base <see cref="UIArtifactProvider"/>  descendants.
	/// </summary>
	/// <remarks>
	/// A <see cref="UIArtifactProvider"/> descendant instance can be retrieved anytime from the <see cref="This"/> property.
	/// </remarks>
	public abstract class UIArtifactProvider
	{
		/// <summary>
		/// Holds the single provider; set once by the constructor and read through This.
		/// </summary>
		private static UIArtifactProvider _this;

		/// <summary>
		/// Gets the tagging elements tree view story document.
		/// </summary>
		/// <value>The tagging elements tree view story document.</value>
		public abstract Uri TaggingElementTreeStoryView { get; }

		/// <summary>
		/// Gets the shared resource document.
		/// </summary>
		/// <value>The shared resource document.</value>
		public abstract Uri SharedValuesResource { get; }

		/// <summary>
		/// Gets the property grid row resource document.
		/// </summary>
		/// <value>The property grid row resource document.</value>
		public abstract Uri PropertyGridDataTemplatesResource { get; }

		/// <summary>
		/// Returns the service with specified type.
		/// </summary>
		/// <typeparam name="T">The type of the service.</typeparam>
		/// <returns>The singleton service of specified type.</returns>
		public abstract T GetService<T>();

		/// <summary>Gets the story view models.</summary>
		/// <param name="template">The template.</param>
		/// <param name="uiServices">The user interface services.</param>
		/// <returns></returns>
		public abstract IEnumerable<IStoryViewModel> GetStoryViewModels(OfficeTemplate template, UIServices uiServices);

		/// <summary>
		/// Creates a story view model suitable for Excel or Word.
		/// </summary>
		/// <param name="uiServices">The UI services.</param>
		/// <param name="story">The <see cref="Story" /> for which a story view model is created.</param>
		/// <returns></returns>
		public abstract IStoryViewModel CreateStoryViewModel(UIServices uiServices, Story story);

		/// <summary>
		/// Tries the provide element property grid view model.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="templateController">The template controller.</param>
		/// <param name="viewModel">The view model.</param>
		/// <returns>True of property grid view model is found, otherwise - false.</returns>
		public abstract bool TryProvideElementPropertyGridViewModel(Element element, OfficeTemplateController templateController, [NotNullWhen(true)] out ViewModelBase viewModel);

		/// <summary>
		/// Initializes a new instance of the <see cref="UIArtifactProvider"/> class.
		/// </summary>
		/// <exception cref="System.Exception"></exception>
		protected UIArtifactProvider()
		{
			// A second derived instance throws, so only one provider can exist for the process.
			if (_this != null)
			{
				throw new System.Exception($"The singleton {_this.GetType().Name} instance has been already created. Cannot create another one.");
			}
			_this = this;
		}

		/// <summary>
		/// Gets reference to the singleton instance of the <see cref="UIArtifactProvider"/> that provides UI artifacts for the generic user interface controls.
		/// </summary>
		/// <exception cref="System.Exception">The singleton UIArtifactProvider instance has not been created yet.</exception>
		public static UIArtifactProvider This
		{
			get
			{
				if (_this == null)
				{
					throw new System.Exception("The singleton UIArtifactProvider instance has not been created yet.");
				}
				return _this;
			}
		}
	}

	/// <summary>
	/// Represents services used to facilitate the UI controls.
	/// </summary>
	public class UIServices
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UIServices"/> class.
		/// </summary>
		/// <param name="templateController">The <see cref="OfficeTemplateController"/>.</param>
		public UIServices(OfficeTemplateController templateController)
		{
			TemplateController = templateController;
		}

		/// <summary>
		/// Gets the <see cref="OfficeTemplateController"/> instance managing the current <see cref="RichOfficeTemplate"/>.
		/// </summary>
		/// <value>The template controller.</value>
		public OfficeTemplateController TemplateController { get; }

		/// <summary>
		/// Gets the messenger instance exchanging messages between the UI artifacts dependent on the <see cref="OfficeTemplateController"/>.
		/// </summary>
		/// <value>The messenger instance exchanging messages between the UI artifacts dependent on the <see cref="OfficeTemplateController"/>.</value>
		public WeakReferenceMessenger Messenger => TemplateController.Messenger;

		/// <summary>
		/// Gets the application UI services.
		/// </summary>
		/// <value>The application UI services.</value>
		public ApplicationUIServices ApplicationUIServices => OfficeApplicationController.This.ApplicationUIServices;

		/// <summary>
		/// Invokes the specified method on the UI thread.
		/// </summary>
		/// <param name="method">The method to invoke.</param>
		/// <param name="args">The arguments.</param>
		public void InvokeMethodOnUiThread(System.Delegate method, params object[] args)
		{
			// Dispatches through the application services' UI thread dispatcher; Invoke blocks until
			// the method returns.
			ApplicationUIServices.This.InvokeMethodOnUiThread(method, args);
		}
	}
}
