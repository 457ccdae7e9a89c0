namespace MiveZa.SqlSharper
{
	/// <summary>
	/// 对象类型分组名称
	/// </summary>
	public enum ObjectGroup
	{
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
		Procedure
	}
}
