using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Csla.Core;
using Cyledex.ReportingServices.Wpf;

namespace Cyledex.Wpf.Shared
{
	/// <summary>
	/// Designed to be used with edit form that handles a Root editable object.
	/// It can be used with both Add, and Edit form instantiated with <see cref="FormMode"/>.
	/// </summary>
	public class RootEditForm : EditForm
	{
		/// <summary>
		/// Defaults to FormMode.Edit
		/// </summary>
		public RootEditForm()
			: this(FormMode.Edit)
		{ }

		public RootEditForm(FormMode mode)
			: base(mode)
		{
			IsSaveButtonVisible = true;
			IsCancelButtonVisible = true;
		}

		protected override void OnStarted()
		{
			base.OnStarted();
			DataSource = GetDataSource();
			if (DataSource != null)
			{
				// Starts an undo level so that ApplyEdit in Save can commit it. If both getters
				// return null, no edit is begun.
				DataSource.BeginEdit();
			}
		}

		/// <returns>
		/// A root tree <see cref="BusinessBase"/> for the corresponding add
		/// or edit EditForm.
		///
		/// It is recommended that the form keeps the tree structure, so when the edit form
		/// is used as part of a master-detail forms(EditForm as an EditMaster), it should not
		/// access the master parts, and its Model value
		/// should be a root business object. Moreover, the IsChild property of root
		/// editable tree objects will always return false.
		/// </returns>
		public virtual BusinessBase GetDataSource()
		{
			if (Mode == FormMode.Add)
			{
				return GetNewBusinessObject();
			}
			if (Mode == FormMode.Edit)
			{
				return GetExistingBusinessObject();
			}
            throw new Exception("RootEditBaseForm.GetDataSource: Unsupported form mode '" + Mode.ToString() + "'.");
		}


		public virtual BusinessBase GetNewBusinessObject()
		{
			return null;
		}

		/// <returns>
		/// An existing root business object to be edited in the current form.
		/// </returns>
		public virtual BusinessBase GetExistingBusinessObject()
		{
			return null;
		}


		protected override void OnClosing(CancelEventArgs e)
		{
            // Reads IsDirty before the base class runs its closing logic. DataSource
            // may be null here.
            _ = DataSource?.IsDirty;
            base.OnClosing(e);
		}

		protected override void CanExecuteSave(CanExecuteRoutedEventArgs e)
		{
			bool savable = false;
			// A data source that is neither an editable object nor an editable collection keeps
			// Save disabled.
			IEditableBusinessObject ebo = DataSource as IEditableBusinessObject;
			IEditableCollection ec = DataSource as IEditableCollection;
			if (ebo != null)
			{
				savable = ebo.IsSavable;
			}
			else if (ec != null)
			{
				savable = ec.IsSavable;
			}

			e.CanExecute = savable;
		}

		protected override void Save()
		{
			Result = FormResult.Ok;

			var bo = DataSource as ISavable;
			var undoable = DataSource as ISupportUndo;
            if (bo == null)
            {
                return;
            }

			// Commits the BeginEdit level from OnStarted before saving. Objects that do not
			// support undo are saved directly.
			if (undoable != null)
			{
				undoable.ApplyEdit();
			}
            // Save returns a new instance rather than updating this one, so the form switches
            // DataSource to the returned object.
            ISavable result = (ISavable)bo.Save();
            if (result == null)
            {
                return;
            }
            DataSource = (BusinessBase)result;
            // An invalid result leaves the window open with Result already set to Ok.
            if (!DataSource.IsValid)
            {
                return;
            }

            Close();
		}

        protected override void Ok()
        {
            // This form only closes through Save, so the Ok command is rejected.
            throw new Exception("Unsupported command.");
        }
    }
}
