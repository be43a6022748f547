// Stand-in for CSLA .NET 4.x (not served), Csla.Core and Csla.Rules: property storage, edit levels with undo
// (BeginEdit/CancelEdit/ApplyEdit snapshot and restore the field values and the dirty flag), and Save, which refuses
// while an edit level is open and otherwise runs DataPortal_Insert/DataPortal_Update on a copy and returns the copy,
// as CSLA's local data portal does. No code registers business rules, so the rule check has nothing to run and
// every object is valid.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq.Expressions;
using System.Runtime.Serialization.Formatters.Binary;

namespace Csla.Core
{
    public interface ISupportUndo
    {
        void BeginEdit();
        void CancelEdit();
        void ApplyEdit();
    }

    public interface ISavable
    {
        object Save();
    }

    public interface IEditableBusinessObject
    {
        bool IsSavable { get; }
    }

    public interface IEditableCollection
    {
        bool IsSavable { get; }
    }

    [Serializable]
    public abstract class BindableBase : INotifyPropertyChanged
    {
        private Dictionary<string, object> _fields = new Dictionary<string, object>();

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        internal Dictionary<string, object> Fields
        {
            get { return _fields; }
            set { _fields = value; }
        }

        protected static string GetPropertyName(LambdaExpression property)
        {
            var body = property.Body is UnaryExpression ? ((UnaryExpression)property.Body).Operand : property.Body;
            return ((MemberExpression)body).Member.Name;
        }

        protected P GetProperty<P>(PropertyInfo<P> property)
        {
            object value;
            return _fields.TryGetValue(property.Name, out value) ? (P)value : default(P);
        }

        protected void LoadProperty<P>(PropertyInfo<P> property, P value)
        {
            _fields[property.Name] = value;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    [Serializable]
    public abstract class BusinessBase : BindableBase, IBusinessBase, ISupportUndo, IEditableBusinessObject, ISavable
    {
        private readonly Stack<KeyValuePair<Dictionary<string, object>, bool>> _editLevels =
            new Stack<KeyValuePair<Dictionary<string, object>, bool>>();
        private readonly Rules.BusinessRules _businessRules = new Rules.BusinessRules();

        protected BusinessBase()
        {
            IsNew = true;
        }

        public bool IsNew { get; private set; }

        public bool IsDirty { get; private set; }

        public bool IsValid
        {
            get { return true; }
        }

        public bool IsSavable
        {
            get { return IsDirty && IsValid; }
        }

        protected Rules.BusinessRules BusinessRules
        {
            get { return _businessRules; }
        }

        protected void CheckObjectRules()
        {
            _businessRules.CheckRules();
        }

        protected void MarkDirty()
        {
            IsDirty = true;
        }

        protected void SetProperty<P>(PropertyInfo<P> property, P value)
        {
            if (Equals(GetProperty(property), value))
                return;
            LoadProperty(property, value);
            MarkDirty();
            OnPropertyChanged(property.Name);
        }

        public void BeginEdit()
        {
            _editLevels.Push(new KeyValuePair<Dictionary<string, object>, bool>(new Dictionary<string, object>(Fields), IsDirty));
        }

        public void CancelEdit()
        {
            if (_editLevels.Count == 0) return;
            var state = _editLevels.Pop();
            Fields = state.Key;
            IsDirty = state.Value;
        }

        public void ApplyEdit()
        {
            _editLevels.Pop();
        }

        public object Save()
        {
            if (_editLevels.Count > 0)
                throw new InvalidOperationException("Object is still being edited and can not be saved.");
            if (!IsDirty)
                return this;

            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, this);
                stream.Position = 0;
                var copy = (BusinessBase)formatter.Deserialize(stream);
                if (copy.IsNew)
                    copy.DataPortal_Insert();
                else
                    copy.DataPortal_Update();
                copy.IsNew = copy.IsDirty = false;
                return copy;
            }
        }

        protected virtual void DataPortal_Insert()
        {
            throw new NotSupportedException("Insert is not implemented by this object.");
        }

        protected virtual void DataPortal_Update()
        {
            throw new NotSupportedException("Update is not implemented by this object.");
        }

        protected virtual void DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e)
        {
        }

        protected virtual void Child_OnDataPortalInvokeComplete(DataPortalEventArgs e)
        {
        }
    }
}

namespace Csla.Rules
{
    [Serializable]
    public class BusinessRules
    {
        public void CheckRules()
        {
        }
    }
}
