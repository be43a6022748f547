/*
 * Abstract result provider that keeps the template and var-element array given at construction and
 * returns them without copying.
 */
using Cyledex.Toolkit.Reporting.Model;

internal abstract class TemplateResultProvider : ResultProvider
{
	private readonly Template template;
	private readonly VarElement[] varElements;

	public TemplateResultProvider(Template template, VarElement[] varElements)
	{
		this.template = template;
		this.varElements = varElements;
	}

	public Template GetTemplate()
	{
		return template;
	}

	public VarElement[] GetVarElements()
	{
		return varElements;
	}

	public override string ToString()
	{
		// Appends the first var element's name to a resource prefix, so an empty array throws
		// IndexOutOfRangeException here.
		return ResourceStrings2.GetString(1197264610) + GetVarElements()[0].Name;
	}
}
