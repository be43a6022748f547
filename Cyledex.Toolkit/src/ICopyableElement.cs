/*
 * Exposes an element's owning template, attachment flag, parent model object and broken validation
 * rules, and raises property change notifications.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Cyledex.Toolkit.Reporting.Model;

internal interface ICopyableElement : INotifyPropertyChanged
{
    Template OwnerTemplate { get; }

    bool IsAttachedToTemplate { get; }

    ModelObject ParentModelObject { get; }

    IEnumerable<BrokenValidationRule> GetBrokenValidationRules();
}
