using MiveZa.Database.Objects;
using SqlSharp.Util;

namespace SqlSharp.Util.Cache
{
    /// <summary>
    /// States run from None to Processing to Completed.
    /// </summary>
    public enum CacheState
    {
        None,
        Processing,
        Completed
    }

    /// <summary>
    /// 数据库对象缓存接口
    /// </summary>
    public interface IObjectCache
    {
        /// <summary>
        /// 获取是否正在缓存对象
        /// </summary>
        bool Processing { get; }

        /// <summary>
        /// 获取database对象
        /// </summary>
        /// <param name="server"></param>
        /// <param name="databaseName"></param>
        /// <returns></returns>
        Database Get(string server, string databaseName);

        /// <summary>
        /// 获取数据表对象
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        Table GetTable(DbObjectContext context);

        /// <summary>
        /// 获取视图对象
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        View GetView(DbObjectContext context);

        /// <summary>
        /// 获取存储过程对象
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        ProgramScript GetStoredProcedure(DbObjectContext context);

        /// <summary>
        /// Builds the cache for one server and database from its connection string; Processing
        /// tells whether that is still under way.
        /// </summary>
        void Cache(string server, string dbName, string connectionString);
        /// <summary>
        /// Replaces the cached copy of one table after it changes, so later GetTable calls return
        /// the new definition.
        /// </summary>
        void Update(string server, string dbName, Table table);
    }
}
