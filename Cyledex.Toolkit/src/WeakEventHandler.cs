/*
 * Holds an event subscriber weakly: the target is kept through a WeakReference and the method as
 * its MethodInfo, and each event rebuilds a delegate on the live target. Once the target is
 * collected, the next event passes OnEvent to the unsubscribe action.
 */
using System;
using System.Diagnostics;
using System.Reflection;

[DebuggerNonUserCode]
internal sealed class WeakEventHandler<T> where T : EventArgs
{
    private readonly WeakReference _weakRef;
    private readonly MethodInfo _methodInfo;
    private readonly Action<EventHandler<T>> _unsubscribe;

    public WeakEventHandler(EventHandler<T> deleg, Action<EventHandler<T>> unsubscribeNotifier)
    {
        _methodInfo = deleg.Method;
        _weakRef = new WeakReference(deleg.Target, true);
        _unsubscribe = unsubscribeNotifier;
    }

    [DebuggerNonUserCode]
    public void OnEvent(object sender, T args)
    {
        var target = _weakRef.Target;
        if (target != null)
        {
            // With throwOnBindFailure true, a method that does not fit the signature throws here
            // instead of returning null.
            var callback = (Action<object, T>)Delegate.CreateDelegate(typeof(Action<object, T>), target, _methodInfo, true);
            if (callback != null)
            {
                callback(sender, args);
            }
        }
        else
        {
            _unsubscribe(OnEvent);
        }
    }
}
