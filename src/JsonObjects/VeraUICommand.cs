using System.Collections.Generic;
using zaltania.VeraControllerLib.JsonObjects.BaseObjects;

namespace zaltania.VeraControllerLib.JsonObjects
{
    /// <summary>
    /// The action a UI control runs, with the parameters to hand to RunAction.
    /// </summary>
    public class VeraUICommand : BaseJsonObject
    {
        public string Service { get; set; }
        public string Action { get; set; }
        public List<VeraUICommandParameter> Parameters { get; set; }
    }
}
