using UnityEngine;

/// <summary>
/// The shortest code that lays out scene and prefab objects: a child at a local position, and the
/// sprites, texts, buttons and bars the scripts bind. Sizes are in scene units (320 pixels each).
/// </summary>
public static class SceneBuilder
{
	public static GameObject Child(Transform parent, string name, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if(parent != null){
			go.transform.parent = parent;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static GameObject Inactive(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	public static tk2dSprite Sprite(Transform parent, string name, string spriteName, float x = 0, float y = 0, float z = 0)
	{
		tk2dSprite sprite = Child(parent, name, x, y, z).AddComponent<tk2dSprite>();
		sprite.SetSprite(spriteName);
		return sprite;
	}

	public static tk2dTextMesh Text(Transform parent, string name, string text, float x = 0, float y = 0, float z = 0)
	{
		tk2dTextMesh textMesh = Child(parent, name, x, y, z).AddComponent<tk2dTextMesh>();
		textMesh.text = text;
		return textMesh;
	}

	public static BoxCollider Box(GameObject go, float width, float height)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(width, height, 0.01f);
		return box;
	}

	/// <summary>
	/// A button: a sprite with a box of width x height and a ButtonHandler.
	/// </summary>
	public static ButtonHandler Button(Transform parent, string name, float x, float y, float width, float height, string spriteName = "button")
	{
		tk2dSprite sprite = Sprite(parent, name, spriteName, x, y);
		Box(sprite.gameObject, width, height);
		return sprite.gameObject.AddComponent<ButtonHandler>();
	}

	public static tk2dUIProgressBar Bar(Transform parent, string name, float x = 0, float y = 0)
	{
		return Child(parent, name, x, y).AddComponent<tk2dUIProgressBar>();
	}

	public static tk2dUIScrollableArea ScrollArea(Transform parent, string name, out Transform content, float x = 0, float y = 0)
	{
		tk2dUIScrollableArea area = Child(parent, name, x, y).AddComponent<tk2dUIScrollableArea>();
		content = Child(area.transform, "Content").transform;
		area.contentContainer = content.gameObject;
		return area;
	}

	public static T Component<T>(Transform parent, string name, float x = 0, float y = 0, float z = 0) where T : Component
	{
		return Child(parent, name, x, y, z).AddComponent<T>();
	}
}
