/*
 * Validation rules for property overrides: each rule checks one part of a
 * DocumentObjectPropertyOverride, and on failure sets a resource message, publishes it as an error
 * and returns false. GetRules yields the three rules, each under its own method name.
 */
using System.Collections.Generic;
using Cyledex.Toolkit.Reporting.Model;

internal abstract class IBlock : ModelNode<DocumentObjectPropertyOverride>
{
    protected IBlock()
    {
    }

    /// <summary>
    /// The name paired with each rule matches its method, and the rules are listed in the order of
    /// the yields.
    /// </summary>
    public override IEnumerable<(string, RuleCheck<DocumentObjectPropertyOverride>)> GetRules()
    {
        yield return ("TargetResolvedRule", TargetResolvedRule);
        yield return ("TargetPropertyResolvedRule", TargetPropertyResolvedRule);
        yield return ("PowerFxExpressionRule", PowerFxExpressionRule);
    }

    private bool TargetResolvedRule(DocumentObjectPropertyOverride rule, RuleArgs context)
    {
        if (rule.TargetObject != null)
            return true;

        context.Message = ResourceStrings2.GetString(1197263827);
        context.PublishMessage(BrokenRuleSeverity.Error);

        return false;
    }

    private bool TargetPropertyResolvedRule(DocumentObjectPropertyOverride rule, RuleArgs context)
    {
        if (rule.TargetProperty != null)
            return true;

        context.Message = ResourceStrings2.GetString(1197263667);
        context.PublishMessage(BrokenRuleSeverity.Error);

        return false;
    }
    
    /// <summary>
    /// Checks the binding in two stages: a missing binding is reported before its result is read,
    /// so Result is never read on null, and an erroneous result gets a different message.
    /// </summary>
    private bool PowerFxExpressionRule(DocumentObjectPropertyOverride rule, RuleArgs context)
    {
        if (rule.Binding == null)
        {
            context.Message = ResourceStrings2.GetString(1197262290);
            context.PublishMessage(BrokenRuleSeverity.Error);
            return false;
        }

        if (rule.Binding.Result.IsErroneous)
        {
            context.Message = ResourceStrings2.GetString(1197263633);
            context.PublishMessage(BrokenRuleSeverity.Error);
            return false;
        }

        return true;
    }
}
