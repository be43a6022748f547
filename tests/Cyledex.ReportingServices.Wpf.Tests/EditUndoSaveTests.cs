using System;
using System.Collections.Generic;
using Csla;
using Csla.Core;
using Cyledex.ReportingServices.Wpf.EntityModel;
using Xunit;

namespace Cyledex.ReportingServices.Wpf.Tests
{
    [Serializable]
    public class Customer : Entity<Customer>
    {
        public static readonly List<string> Inserted = new List<string>();

        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(c => c.Name);

        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        protected override void DataPortal_Insert()
        {
            Inserted.Add(Name);
        }
    }

    /// <summary>
    /// The steps EditForm and RootEditForm take on their data source (the forms are WPF and do not run under Mono).
    /// </summary>
    public class EditUndoSaveTests
    {
        [Fact]
        public void CancelUndoesTheEditAndSaveStoresACopy()
        {
            var customer = new Customer();
            customer.BeginEdit();
            customer.Name = "Ann";
            customer.BeginEdit();
            customer.Name = "Bob";
            ((ISupportUndo)customer).CancelEdit();
            Assert.Equal("Ann", customer.Name);

            // Save refuses while an edit level is open, which is why RootEditForm applies the edit first.
            Assert.Throws<InvalidOperationException>(() => ((ISavable)customer).Save());
            ((ISupportUndo)customer).ApplyEdit();
            Assert.True(customer.IsSavable);
            var saved = (Customer)((ISavable)customer).Save();

            Assert.NotSame(customer, saved);
            Assert.Equal("Ann", saved.Name);
            Assert.Contains("Ann", Customer.Inserted);
            Assert.False(saved.IsDirty || saved.IsNew);
            Assert.True(saved.CheckRules());

            saved.BeginEdit();
            saved.Name = "Cid";
            saved.CancelEdit();
            Assert.False(saved.IsDirty);
            Assert.Same(saved, ((ISavable)saved).Save());
        }
    }
}
