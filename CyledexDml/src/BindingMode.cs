/*
 * Lists the directions in which a binding can carry values.
 */
namespace Cyledex.Dml
{
    public enum BindingMode
    {
        TwoWay,

        OneWay,

        OneWayToSource
    }
}
