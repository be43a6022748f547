/*
 * Base for laying out one element on a canvas, with Create picking a subclass by element type.
 * Layout pushes the engine on the context's layout stack and reports its canvas range to the calc
 * layout manager. It then runs the starting hook, the subclass's LayoutContent and the completed
 * hook. After that it either reports the first-to-last page range of a Full result or ends the
 * element's layout, and finally pops the stack. UpdateCanvasRange drops repeat notifications for
 * an unchanged range.
 */
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Documents.Tables;

internal abstract class LayoutEngineBase
{
	private LayoutEngineBase _parent;
	private Canvas _canvas;
	private Element _element;
	private CanvasContext _context;
	private PageState _pageState;
	private Canvas _notifyStartFrom;
	private Canvas _notifyStartTo;

	protected abstract LayoutResult LayoutContent();

	public abstract Canvas ResolveCanvas();

	public LayoutEngineBase(LayoutEngineBase parent, Canvas canvas, Element element, CanvasContext context)
	{
		_parent = parent;

		_canvas = canvas;
		_element = element;
		_context = context;
		// The page state is taken once from the context at construction.
		_pageState = context.GetPageState();
	}

	public LayoutEngineBase GetParent()
	{
		return _parent;
	}

	public Canvas GetCanvas()
	{
		return _canvas;
	}

	public void SetCanvas(Canvas canvas)
	{
		// OnCanvasChanged fires only when a different instance is assigned, not for the same
		// canvas set again.
		if (!object.ReferenceEquals(_canvas, canvas))
		{
			_canvas = canvas;
			OnCanvasChanged();
		}
	}

	public ProviderHost GetOwnerProvider()
	{
		return _canvas.OwnerCanvasProvider;
	}

	protected Element GetElement()
	{
		return _element;
	}

	protected CanvasContext GetContext()
	{
		return _context;
	}

	public PageState GetPageState()
	{
		return _pageState;
	}

	public LayoutResult Layout()
	{
		_context.GetLayoutStack().Push(this);

		UpdateCanvasRange(_canvas, _canvas);
		OnLayoutStarting();

		var result = LayoutContent();

		OnLayoutCompleted();

		// A Full result with pages reports the range from the first page's canvas to the last.
		// With no pages it falls back to _canvas, which sends nothing unless SetCanvas changed it
		// during LayoutContent.
		if (result.GetStatus() == LayoutResultStatus.Full)
		{
			if (result.GetPages().Count > 0)
			{
				UpdateCanvasRange(result.GetPages()[0].GetCanvas(), result.GetPages()[result.GetPages().Count - 1].GetCanvas());
			}
			else
			{
				UpdateCanvasRange(_canvas, _canvas);
			}
		}
		else
		{
			// Any other status ends the element's layout instead of reporting a range.
			_context.GetCalcLayoutManager().EndLayout(_element);
		}

		_context.GetLayoutStack().Pop();

		return result;
	}

	protected virtual void OnLayoutStarting() { }

	protected virtual void OnLayoutCompleted() { }

	/// <summary>
	/// Engines made here have no parent.
	/// </summary>
	public static LayoutEngineBase Create(Element element, Canvas canvas, CanvasContext context)
	{
		if (element is Paragraph)
		{
			return new ParagraphLayout(null, canvas, element, context);
		}
		else if (element is Table)
		{
			return new TableLayout2(null, canvas, (Table)element, context);
		}
		else
		{
			return new GenericElementLayout(null, canvas, element, context);
		}
	}

	protected virtual void OnCanvasChanged() { }

	protected void UpdateCanvasRange(Canvas from, Canvas to)
	{
		// Compares by reference with the last range sent, so StartLayout is called only when
		// either end changes.
		bool send = (!object.ReferenceEquals(from, _notifyStartFrom) || !object.ReferenceEquals(to, _notifyStartTo));

		_notifyStartFrom = from;
		_notifyStartTo = to;

		if (send)
			_context.GetCalcLayoutManager().StartLayout(_element, _notifyStartFrom, _notifyStartTo);
	}
}
