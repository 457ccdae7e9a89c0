using System;

namespace MiveZa.Database.Meta
{
    [Serializable]
    public class TableRelation
    {
        /// <summary>
        /// 从表名字，用于一对一和一对多关系
        /// </summary>
        public string Detail { get; set; }

        /// <summary>
        /// 从表列，用于一对一和一对多关系
        /// </summary>
        public string DetailColumn { get; set; }

        /// <summary>
        /// 主表名字，用于一对一关系
        /// </summary>
        public string Master { get; set; }

        /// <summary>
        /// 主表列，用于一对一关系
        /// </summary>
        public string MasterColumn { get; set; }
    }
}
