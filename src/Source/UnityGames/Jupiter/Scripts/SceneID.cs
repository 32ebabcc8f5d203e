// The scenes by their build index.
public enum SceneID
{
	SCENE_NONE = -1,
	SCENE_SPLASH = 0,
	SCENE_LOADER = 1,
	SCENE_GAME = 2
}
