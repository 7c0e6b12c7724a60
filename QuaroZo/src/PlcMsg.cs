/*
 * Pairs an Id with a string start index and a ushort length.
 */
namespace QuaroZo
{
    public class PlcMsg
    {
        public int Id { get; set; }
        public string startIndex { get; set; }
        public ushort LenMsg { get; set; }
    }
}
