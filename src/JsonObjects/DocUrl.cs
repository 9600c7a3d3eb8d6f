using zaltania.VeraControllerLib.JsonObjects.BaseObjects;

namespace zaltania.VeraControllerLib.JsonObjects
{
    /// <summary>
    /// Links for users to read the device documentation.
    /// </summary>
    public class DocUrl : BaseJsonObject
    {
        /// <summary>
        /// Documentation link fields as sent by the controller, kept as raw strings.
        /// </summary>
        public string doc_language { get; set; }
        public string doc_manual { get; set; }
        public string doc_version { get; set; }
        public string doc_platform { get; set; }
        public string doc_page { get; set; }
    }
}
