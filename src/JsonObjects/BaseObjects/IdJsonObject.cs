namespace zaltania.VeraControllerLib.JsonObjects.BaseObjects
{
    /// <summary>
    /// Adds the controller's numeric id to BaseJsonObject.
    /// </summary>
    public class IdJsonObject : BaseJsonObject
    {
        public int id { get; set; }
    }
}
