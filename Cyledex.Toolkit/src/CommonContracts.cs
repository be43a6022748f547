/*
 * Declares small holder and traversal contracts. Holder interfaces expose one list through a
 * getter and setter pair, and ITextSource gives indexed access into text. INodeEnumerator adds a
 * typed GetCurrent and a Release to the untyped MoveNext, GetCurrent and Reset of
 * INodeEnumerator2. IEnumerableSource hands out such an enumerator together with the untyped
 * property enumerator it inherits from IPropertyProvider.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal interface IEntryCollectionHolder
{
    List<TokenSequence> GetEntries();
    void SetEntries(List<TokenSequence> entries);
}

internal interface IRecordListHolder
{
    List<ArgumentDefinition> GetRecords();
    void SetRecords(List<ArgumentDefinition> records);
}

internal interface IEntryListHolder
{
    List<BlockNode> GetEntries();
    void SetEntries(List<BlockNode> entries);
}

internal interface ITextSource
{
    int GetLength();
    char GetCharAt(int index);
    string Substring(int start, int end);
    bool HasCharAt(int index);
    int IndexOfChar(int start);
    bool RegionMatches(int start, int length);
}

internal interface INodeEnumerator2
{
    bool MoveNext();
    object GetCurrent();
    void Reset();
}

internal interface IReleasable
{
    void Release();
}

/// <summary>
/// The new GetCurrent hides the object-returning GetCurrent of INodeEnumerator2. A caller that
/// holds only the base interface still gets object.
/// </summary>
internal interface INodeEnumerator<T> : INodeEnumerator2, IReleasable
{
    new T GetCurrent();
}

internal interface IPropertyProvider
{
    INodeEnumerator2 GetProperties();
}

internal interface IEnumerableSource<T> : IPropertyProvider
{
    INodeEnumerator<T> GetEnumerator();
}

/// <summary>
/// Concat takes and returns ICountableList, so calls can be chained. Clone, inherited from
/// ICloneable, returns object and must be cast back.
/// </summary>
internal interface ICountableList : IEnumerable, ICloneable
{
    int Count { get; }
    ICountableList Concat(ICountableList other);
}
