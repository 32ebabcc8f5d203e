// Stand-in for Stan's Assets' UnionAssets.FLE.CEvent: the event a dispatcher passes to its listeners.
namespace UnionAssets.FLE
{
    public class CEvent
    {
        public CEvent(string name, object data, EventDispatcher dispatcher)
        {
            this.name = name;
            this.data = data;
            this.dispatcher = dispatcher;
        }

        public string name { get; private set; }
        public object data { get; private set; }
        public EventDispatcher dispatcher { get; private set; }
    }
}
