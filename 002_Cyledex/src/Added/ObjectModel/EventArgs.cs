using System;

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Progress of a save: paragraphs done out of all paragraphs.
    /// </summary>
    public class ProgressChangedEventArgs : EventArgs
    {
        internal ProgressChangedEventArgs(int done, int total)
        {
            Done = done;
            Total = total;
        }

        public int Done { get; private set; }

        public int Total { get; private set; }
    }

    /// <summary>
    /// A text split in two (original, first part, second part).
    /// </summary>
    internal sealed class TextReplacedEventArgs : EventArgs
    {
        public TextReplacedEventArgs(Text original, Text first, Text second)
        {
            Original = original;
            First = first;
            Second = second;
        }

        public Text Original { get; private set; }
        public Text First { get; private set; }
        public Text Second { get; private set; }
    }

    /// <summary>
    /// An element removed from a collection at the given index.
    /// </summary>
    internal sealed class ElementChangedEventArgs : EventArgs
    {
        public ElementChangedEventArgs(ElementCollection elements, Element element, int index)
        {
            Elements = elements;
            Element = element;
            Index = index;
        }

        public ElementCollection Elements { get; private set; }
        public Element Element { get; private set; }
        public int Index { get; private set; }
    }

    /// <summary>
    /// Subscribes a listener without the source keeping it alive: once the listener is collected,
    /// the next event unsubscribes this handler.
    /// </summary>
    internal sealed class WeakEventHandler<T> where T : EventArgs
    {
        private readonly WeakReference target;
        private readonly System.Reflection.MethodInfo method;
        private readonly Action<EventHandler<T>> unregister;

        public WeakEventHandler(EventHandler<T> handler, Action<EventHandler<T>> unregister)
        {
            target = new WeakReference(handler.Target);
            method = handler.Method;
            this.unregister = unregister;
        }

        public void Handler(object sender, T e)
        {
            object listener = target.Target;
            if (listener != null || method.IsStatic)
                method.Invoke(listener, new object[] { sender, e });
            else
                unregister(Handler);
        }
    }
}
