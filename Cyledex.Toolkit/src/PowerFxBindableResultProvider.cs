/// <summary>
/// Reuses the data-context result of the element's parent. An element with no parent gets an
/// erroneous Power Fx result holding one error diagnostic whose text includes the element.
/// </summary>
internal sealed class PowerFxBindableResultProvider : BindableResultProvider {
	public PowerFxBindableResultProvider(Cyledex.Toolkit.Reporting.Model.BindableElement element) : base(element) {
	}

	protected override Cyledex.Toolkit.Reporting.Model.Result GenerateResult() {
		if (this.GetBindableElement().ParentElement != null)
		{
			return this.GetBindableElement().ParentElement.DataContextProvider.Result;
		}
		Cyledex.Toolkit.Reporting.Model.Diagnostic[] diagnostics = new Cyledex.Toolkit.Reporting.Model.Diagnostic[1];
		diagnostics[0] = Cyledex.Toolkit.Reporting.Model.Diagnostic.Error(string.Format(ResourceStrings2.GetString(1197267283), this.GetBindableElement()));
		return Cyledex.Toolkit.Reporting.Model.PowerFx.PowerFxResult.CreateErroneous(diagnostics);
	}
}
