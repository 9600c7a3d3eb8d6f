/*
 * An action argument that adds nothing to the inherited name and value pair.
 */
using zaltania.VeraControllerLib.JsonObjects.BaseObjects;
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;

namespace zaltania.VeraControllerLib.JsonObjects
{
    public class HAActionArgument : NameValueJsonObject
    {
    }
}
