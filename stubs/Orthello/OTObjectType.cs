// Stand-in for Orthello's OTObjectType: the kinds of object that OT.CreateObject makes.
public enum OTObjectType
{
    Sprite
}
