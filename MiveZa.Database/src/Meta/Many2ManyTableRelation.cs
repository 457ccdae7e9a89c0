using System;

namespace MiveZa.Database.Meta
{
    [Serializable]
    public class Many2ManyTableRelation: TableRelation
    {
        /// <summary>
        /// 从表列，用于多对多关系
        /// </summary>
        public string Detail2Column { get; set; }

        /// <summary>
        /// 主表名字，用于多对多关系
        /// </summary>
        public string Master2 { get; set; }

        /// <summary>
        /// 主表列，用于多对多关系
        /// </summary>
        public string Master2Column { get; set; }
    }
}
