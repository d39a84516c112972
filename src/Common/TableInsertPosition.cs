namespace Docu_Generator.Common
{
    /// <summary>
    /// Where the next screenshot row of a template's table goes: the table's number and the row
    /// after which it is added.
    /// </summary>
    public struct TableInsertPosition
    {
        public int Table { get; set; }

        public int Row { get; set; }
    }
}
