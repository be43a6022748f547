/// <summary>
/// Declares state tracking: a modified flag, a value read and a reset, with generic accessors and
/// holders using new to narrow ReadValue and GetState.
/// </summary>
internal interface IObjectState
{
    bool IsModified();
    object ReadValue();
    void ClearModified();
}

internal interface IInitializable
{
    void Initialize();
}

internal interface IValueAccessor<T> : IObjectState, IInitializable
{
    new T ReadValue();
}

internal interface IStateProvider
{
    IObjectState GetState();
}

internal interface IValueHolder<T> : IStateProvider
{
    new IValueAccessor<T> GetState();
}
