/*
 * Pairs an integer key with a SqlSugarScope database handle.
 */
using SqlSugar;

namespace QuaroZo.model
{
    public class ScopeModel
    {
        public int key { get; set; }
        public SqlSugarScope db { get; set; }

    }
}
