namespace zaltania.VeraControllerLib.JsonObjects.BaseObjects
{
    /// <summary>
    /// Base of every object read from the controller's json.
    /// </summary>
    public class BaseJsonObject
    {
    }
}
