namespace zaltania.VeraControllerLib.JsonObjects.BaseObjects
{
    /// <summary>
    /// Adds a name to the id supplied by IdJsonObject.
    /// </summary>
    public class NameJsonObject : IdJsonObject
    {
        public string name { get; set; }
    }
}
