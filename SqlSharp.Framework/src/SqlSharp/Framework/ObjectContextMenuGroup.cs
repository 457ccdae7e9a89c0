namespace SqlSharp.Framework
{
    /// <summary>
    /// 数据库对象右键菜单组
    /// </summary>
    public enum ObjectContextMenuGroup
    {
        /// <summary>
        /// 其它
        /// </summary>
        Other,

        /// <summary>
        /// 数据库
        /// </summary>
        Database,

        /// <summary>
        /// 表
        /// </summary>
        Table,

        /// <summary>
        /// 视图
        /// </summary>
        View,

        /// <summary>
        /// 存储过程
        /// </summary>
        Procedure,

        /// <summary>
        /// 数据表文件夹
        /// </summary>
        TableFolder,

        /// <summary>
        /// 视图文件夹
        /// </summary>
        ViewFolder,

        /// <summary>
        /// 存储过程文件夹
        /// </summary>
        ProcedureFolder
    }
}
