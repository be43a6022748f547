/// <summary>
/// Each getter builds and returns a new instance of one fixed type, such as a ReportCursor from
/// GetImages or a Binder from GetSettings. Nothing is cached, so repeated calls never share an
/// object.
/// </summary>
internal sealed class ComponentFactory : ElementContainer {
    public ComponentFactory() {
    }
    public IBlock GetStyles() {
        return new SimpleBlock();
    }
    public TextPlaceholderBase GetDefaultStyle() {
        return new DefaultStyle();
    }
    public ICursor GetImages() {
        return new ReportCursor();
    }
    public TemplateElementBase GetNumbering() {
        return new Catalog();
    }
    public IBinder GetSettings() {
        return new Binder();
    }
    public IValueFormatter GetTheme() {
        return new ValueFormatter();
    }
    public IEvaluator GetRelationships() {
        return new Evaluator();
    }
    public IContextSnapshot GetFootnotes() {
        return new ContextSnapshot();
    }
    public IScope GetProperties() {
        return new DefaultScope();
    }
}
