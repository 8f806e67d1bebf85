// Stand-in for SimpleJSON (community JSON node library): the code only imports the namespace, so only its node type is here.
namespace SimpleJSON
{
    public class JSONNode { }
}
