/*
 * Runs named validation rules against one element. The rules come from each node that
 * EnumerateElements yields for a container built from the owner template's scripting language, and
 * they can be narrowed to one name. Each rule that returns false yields a BrokenValidationRule,
 * and rules run only when the result is enumerated.
 */
using Cyledex.Toolkit.Reporting.Model;
using System;
using System.Collections.Generic;

/// <summary>
/// An abstract class for a set of named validation rules.
/// </summary>
/// <typeparam name="T0">Root class or interface of the objects validated by this group of rules.</typeparam>
internal abstract class ValidationRuleBase<T0> : IValidator
    where T0 : ICopyableElement
{
    protected abstract IEnumerable<ModelNode<T0>> EnumerateElements(ElementContainer container);

    private IEnumerable<(string Name, RuleCheck<T0> Method)> GetRules(ElementContainer container)
    {
        foreach (var node in EnumerateElements(container))
        {
            foreach (var row in node.GetRules())
                yield return row;
        }
    }

    internal IEnumerable<BrokenValidationRule> ValidateWith(T0 who, string ruleName)
    {
        // This check runs when ValidateWith is called, not on enumeration, because this method has
        // no yield.
        if (!who.IsAttachedToTemplate)
        {
            throw new Exception(string.Format(Strings.NotAnEditObjectShouldNotBeValidated, who, "standalone report"));
        }
        IEnumerable<(string Name, RuleCheck<T0> Method)> rules = GetRules(new RuleSetContainer(who.OwnerTemplate.ScriptingLanguage));
        // A null or empty name keeps every rule; the name match is ordinal and case-sensitive.
        if (!string.IsNullOrEmpty(ruleName))
            rules = System.Linq.Enumerable.Where(rules, c => c.Name.Equals(ruleName));

        return GetBrokenValidationRuleInternal(who, rules);
    }

    /// <inheritdoc />
    IEnumerable<BrokenValidationRule> IValidator.Validate(ICopyableElement who, string name)
    {
        // The cast throws InvalidCastException when the element is not a T0.
        return ValidateWith((T0)(object)who, name);
    }

    private IEnumerable<BrokenValidationRule> GetBrokenValidationRuleInternal(T0 who, IEnumerable<(string Name, RuleCheck<T0> Method)> rules)
    {
        foreach (var rule in rules)
        {
            var ca = new RuleArgs(rule.Name);
            if (!rule.Method(who, ca))
            {
                // Falls back to the default message when the rule set no error message.
                yield return new BrokenValidationRule(rule.Name, ca.ErrorMessage ?? Strings.DefaultSchemaValidationMessage, ca.GetDataContext());
            }
        }
    }
}
