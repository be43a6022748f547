namespace Cyledex.Word.Model.Data
{
    /// <summary>
    /// A source which a binding is resolved against.
    /// </summary>
    public interface IBindingSource
    {
        /// <summary>
        /// Gets the kind of data of this source.
        /// </summary>
        DataKind DataKind { get; }

        /// <summary>
        /// Gets the data source this source originates from.
        /// </summary>
        DataSourceBase OriginDataSource { get; }

        /// <summary>
        /// Gets the value of this source.
        /// </summary>
        object Value { get; }

        /// <summary>
        /// Gets the value object of this source.
        /// </summary>
        ValueObjectBase ValueObject { get; }
    }
}
