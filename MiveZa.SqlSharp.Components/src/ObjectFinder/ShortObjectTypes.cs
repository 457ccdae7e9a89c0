namespace MiveZa.SqlSharp.Components.ObjectFinder
{
	/// <summary>
	/// 短数据库对象类型
	/// </summary>
	public enum ShortObjectTypes
	{
		/// <summary>
		/// 表
		/// </summary>
		U = 0,
		/// <summary>
		/// 视图
		/// </summary>
		V = 1,
		/// <summary>
		/// 存储过程
		/// </summary>
		P = 2,
		/// <summary>
		/// 标量函数
		/// </summary>
		FN = 3,
		/// <summary>
		/// 表值函数
		/// </summary>
		TF = 4
	}
}
