/*
 * Holds CAN settings; device and channel indexes are ints, and baud rate, codes and modes are
 * strings.
 */
namespace QuaroZo
{
    // CAN相关
    public class PlcCan
    {
        public string DevType { get; set; }
        public int DevIndex { get; set; }
        public int CanIndex { get; set; }

        public string BaudRate { get; set; }
        public string CheckCode { get; set; }
        public string MaskCode { get; set; }
        public string FilteringWay { get; set; }
        public string RunMode { get; set; }
    }
}
