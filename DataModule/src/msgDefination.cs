/*
 * Defines the integer codes for a message's type, command and progress state. The explicit numbers
 * let values convert to and from int unchanged.
 */
namespace DataModule
{
    /// <summary>
    /// 消息类型枚举
    /// </summary>
    public enum msgType
    { 
        /// <summary>
        /// Zero is the default of any unassigned enum field, so an unset message reads as None.
        /// </summary>
        None=0,
        SendRequest=1,   //请求消息
        SendResult =2    //返回消息
    }
    /// <summary>
    /// 消息命令枚举
    /// </summary>
    public enum msgCommand
    {
        None=0,
        Login=1,         //登录
        Exit=2,          //退出
        GetNotice = 3,    //更新公告
        SelectData=4,    //查询数据
        InsertData=5,    //插入数据
        EditData=6,      //编辑数据
        DeleteData=7,    //删除数据   
        CheckRepeat =8,   //检查重复
        Files = 9,        //传输文件
        ReConnect = 10,   //实验 重连接
        KeepOn = 11,      //心跳包
        ErrRlt = 12,      //错误返回
        UpdateNotice = 13,//更新公告
        UpdateShortCut=14,//更新快捷键配置
        AlertLogin = 15,  //已在别处登录,是否继续
        UserPost = 16     //上报错误及截图
    }
    /// <summary>
    /// 消息状态枚举
    /// </summary>
    public enum msgState
    { 
        /// <summary>
        /// As in the other enums, zero is the unset default, here named none.
        /// </summary>
        none=0,
        begin=1,
        running=2,
        success=3,
        abort=4
    }
}
