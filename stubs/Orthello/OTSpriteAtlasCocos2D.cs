// Stand-in for Orthello's OTSpriteAtlasCocos2D: a sprite atlas read from a Cocos2D plist; here a blank OTContainer.
public class OTSpriteAtlasCocos2D : OTContainer
{
}
