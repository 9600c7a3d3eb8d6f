using System.Collections.Generic;
using zaltania.VeraControllerLib.JsonObjects.BaseObjects;

namespace zaltania.VeraControllerLib.JsonObjects
{
    /// <summary>
    /// Reply of the locator service: the controllers of the user.
    /// </summary>
    public class Locator : BaseJsonObject
    {
        public List<Unit> units { get; set; }
    }
}
