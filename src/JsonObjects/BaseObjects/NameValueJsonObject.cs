/*
 * Extends the named JSON base object with one string value field.
 */
namespace zaltania.VeraControllerLib.JsonObjects.BaseObjects
{
    public class NameValueJsonObject : NameJsonObject
    {
        public string value { get; set; }
    }
}
