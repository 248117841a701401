/*
 * Supplies the message-box title that every analysis controller shows when a query returns no
 * tables.
 */
namespace midaVo.Data
{
    /// <summary>
    /// 消息框标题
    /// </summary>
    public static class D_Message
    {
        public const string mbLDA = "多场数据分析";
    }
}
