/*
 * TTT holds an ID and a nested TTT1 under the property you, and TTT1 holds an ID.
 */
using System.Xml.Serialization;

namespace JalriZo
{
    public class TTT
    {
        public string ID { get; set; }

        public TTT1 you { get; set; }
    }

    public class TTT1
    {
        public string ID { get; set; }
    }
}
