// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
using System.IO;
using System.Xml.Serialization;
using AlmeVo.BaseDataProvider.BaseObjects;

namespace AlmeVo.Document
{
    /// <summary>
    /// The answer of a kiosk service call: its result, a message and the document it returns,
    /// carried as XML.
    /// </summary>
    [XmlInclude(typeof(PmsRoomTypeInfo[]))]
    [XmlInclude(typeof(PmsReservationInfo))]
    public class ExecutionResult
    {
        public enum ResultValue { Ok, Warning, Error }

        public ResultValue Result { get; set; }

        public string Message { get; set; }

        public object Document { get; set; }

        public static ExecutionResult Deserialize(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ExecutionResult));
            using (StringReader reader = new StringReader(xml))
                return (ExecutionResult)serializer.Deserialize(reader);
        }

        public string Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ExecutionResult));
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }
    }
}
