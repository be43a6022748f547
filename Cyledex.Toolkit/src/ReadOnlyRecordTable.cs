/*
 * Base for Power Fx tables that can be read but not changed. Counting and enumeration pass through
 * to TableValue's Count() and Rows, while each mutating operation returns a completed task holding
 * a NotSupported error value instead of throwing.
 */
using Microsoft.PowerFx;
using Microsoft.PowerFx.Types;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Base class for read-only record collections.
/// </summary>
internal abstract class ReadOnlyRecordTable : TableValue, IReadOnlyCollection<DValue<RecordValue>>
{
    public ReadOnlyRecordTable(RecordType recordType) : base(recordType) { }

    /// <summary>
    /// Implements the collection count through TableValue's Count() method.
    /// </summary>
    int IReadOnlyCollection<DValue<RecordValue>>.Count => Count();

    /// <summary>
    /// Yields the Rows entries in order as DValue wrappers.
    /// </summary>
    public IEnumerator<DValue<RecordValue>> GetEnumerator()
    {
        foreach (DValue<RecordValue> rowValue in Rows)
        {
            yield return rowValue;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public override Task<DValue<RecordValue>> AppendAsync(RecordValue record, CancellationToken cancel)
    {
        return Task.FromResult(DValue<RecordValue>.Of(NewInvalidOperationError("Appending records is not supported.")));
    }

    public override Task<DValue<BooleanValue>> ClearAsync(CancellationToken cancel)
    {
        return Task.FromResult(DValue<BooleanValue>.Of(NewInvalidOperationError("Clearing records is not supported.")));
    }

    public override Task<DValue<BooleanValue>> RemoveAsync(IEnumerable<FormulaValue> recordsToRemove, bool all, CancellationToken cancel)
    {
        return Task.FromResult(DValue<BooleanValue>.Of(NewInvalidOperationError("Removing records is not supported.")));
    }

    protected override Task<DValue<RecordValue>> PatchCoreAsync(RecordValue baseRecord, RecordValue changeRecord, CancellationToken cancel)
    {
        return Task.FromResult(DValue<RecordValue>.Of(NewInvalidOperationError("Patching records is not supported.")));
    }

    /// <summary>
    /// Appends a common suffix, e.g. "Appending records is not supported. The collection is
    /// read-only."
    /// </summary>
    private static ErrorValue NewInvalidOperationError(string message)
    {
        return FormulaValue.NewError(new ExpressionError() { Message = message + " The collection is read-only.", Kind = ErrorKind.NotSupported });
    }
}
