/*
 * Holds a tag, address, value and occurrence time, all as strings.
 */
namespace QuaroZo
{
    public class Msg
    {
        public string PtTag { get; set; }
        public string Address { get; set; }
        public string Val { get; set; }
        public string OccurDate { get; set; }
    }
}
