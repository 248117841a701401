/*
 * Operation modes of a data page; CheckRepeat branches on None, Insert and Edit.
 */
namespace midaVo
{
    public enum DataOperMode
    {
        None,
        Select,
        Insert,
        Edit,
        InsertOver
    }
}
