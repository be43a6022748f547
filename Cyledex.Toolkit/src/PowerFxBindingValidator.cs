/*
 * Type-checks a binding's Power Fx script and records which variables it depends on.
 * GenerateResult finds the binding's node in the template's dependency graph, builds a record type
 * from the binding source and the variables visible at the owning element, and checks the script
 * with the template's Power Fx engine. Each variable the script names becomes a provider the node
 * uses, whether or not the check succeeds. A script on a variable element is then compared with
 * that variable's declared type.
 */
using Cyledex;
using Cyledex.Toolkit.PowerFx;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.PowerFx;
using Cyledex.Toolkit.Reporting.Model.PowerFx.PowerFxRecords;
using Microsoft.PowerFx;
using Microsoft.PowerFx.Types;
using System;
using System.Linq;
using Cyledex.Toolkit.Reporting.Model.PowerFx.CodeAnalysis;
using Diagnostic = Cyledex.Toolkit.Reporting.Model.Diagnostic;

internal sealed class PowerFxBindingValidator : BindingResultProvider
{
    public PowerFxBindingValidator(IBinding binding)
        : base(binding)
    { }

    protected override Result GenerateResult()
    {
        Binding bindingObject = Binding() as Binding;

        if (bindingObject != null && !bindingObject.IsAttachedToTemplate)
            return PowerFxResult.Empty; //report definition contains object that is not attached to template, skip the binding

        var templateInfo = Binding().OwnerTemplate.GetResultProviderDependenciesGraphValidator();

        ModelBindingBase bindingNode;

        // A Binding maps to its site's provider and a VirtualBinding gets a newly created
        // provider; any other type throws.
        if (Binding() is Binding nonVirtualBinding)
            bindingNode = templateInfo.GetBindingSiteProvider(Binding().Site);
        else if (Binding() is VirtualBinding virtualBinding)
            bindingNode = templateInfo.CreateVirtualBindingProvider(virtualBinding);
        else
            throw new Exception("Unexpected type of the argument '" + Binding().GetType().Name + "' in the call to the method CyledexReporting.Expressions.PowerFx.PowerFxBindingRecordTypeAnalysisValidationStep.GetExpressionAnalysisResult().");

        // The nearest Element at or above the site's owner decides which variables are visible;
        // without one the binding cannot be checked.
        Element element = Binding().Site.OwnerModelObject.GetAncestorOrSelf<Element>();

        if (element == null)
            throw new Exception("[INTERNAL ERROR] Binding is not attached to Element.");

        VariableInfo[] allVariablesData = Binding().OwnerTemplate.GetVariables().GetVisibleBindingsData(element);

        // A null or blank script is checked as Blank(), so the engine always receives an
        // expression.
        string scriptContent = Binding().Script == null || String.IsNullOrEmpty(Binding().Script.Trim()) ?
            "Blank() " :
            Binding().Script;

        var variablesType = Binding().GetBindingSourceResult().AsPowerFx().Type;

        var recordType = new BindingRecordType(Binding(), variablesType, allVariablesData);

        var engine = Binding().OwnerTemplate.ScriptingEngineArtifacts as PowerFxScriptingEngineArtifacts;
        if (engine == null)
            throw new ValueOfUnexpectedTypeException<PowerFxScriptingEngineArtifacts>(Binding().OwnerTemplate.ScriptingEngineArtifacts);

        // The record type lets the check resolve both binding-source fields and visible variables.
        CheckResult check = engine.PowerFxEngine.CheckExpression(scriptContent, recordType);

        // Dependencies are recorded before success is tested, so failing scripts still register
        // them. A variable element naming itself is skipped so it does not depend on itself, blank
        // names are ignored, and UsesProvider prevents duplicate entries.
        foreach (String usedVariableName in ReferenceExtractor.TypeNamesUsedInScript(check))
        {
            if (element is VarElement && object.Equals(usedVariableName, element.Name))
                continue;

            if (!String.IsNullOrWhiteSpace(usedVariableName))
            {
                ModelBindingBase variableReference = templateInfo.GetVariableProvider(usedVariableName);
                if (!bindingNode.UsesProvider(variableReference))
                    bindingNode.AddProviderUsed(variableReference);
            }
        }

        if (!check.IsSuccess)
        {
            // Each engine error becomes one error diagnostic carrying the engine's message.
            return PowerFxResult.CreateErroneous(check.Errors.Select(e => Diagnostic.Error(e.Message)).ToArray());
        }

        {
            var variableElement = Binding().Site.OwnerModelObject as VarElement;

            // Applies only when the site's owner is itself a variable element. SingleOrDefault
            // yields null when no visible entry has the identifier, skipping the check, and throws
            // when two entries share it.
            if (variableElement != null && !String.IsNullOrWhiteSpace(element.Name))
            {
                //Check type missmatch
                var variableBindingData = allVariablesData.SingleOrDefault(d => d.Identifier.Equals(variableElement.Name));

                if (variableBindingData != null)
                {
                    FormulaType bindingSourceResult = variableBindingData.Value.AsPowerFx().Type;

                    // Compared by value against the declared source type, so an equal FormulaType
                    // instance created separately still matches.
                    if (!object.Equals(bindingSourceResult, check.ReturnType))
                    {
                        string errorMessage =
                            "Type missmatch: the type of the script result '" + check.ReturnType.GetName() + "' is different that the type of the '" + String.Format("{0}' which is '{1}'.", variableBindingData.Identifier, bindingSourceResult);

                        return PowerFxResult.CreateErroneous(Diagnostic.Error(errorMessage));
                    }
                }
            }

            // A correct result carries the return type that the check inferred.
            return PowerFxResult.CreateCorrect(check.ReturnType);
        }
    }
}
