using zaltania.VeraControllerLib.JsonObjects.BaseObjects;

namespace zaltania.VeraControllerLib.JsonObjects
{
    /// <summary>
    /// Text of a UI control with the language tag it is looked up by.
    /// </summary>
    public class VeraUILabel : BaseJsonObject
    {
        public string lang_tag { get; set; }
        public string text { get; set; }
    }
}
