// Stand-in for the 2D Toolkit (tk2d) plug-in: sprites, text meshes, progress bars, scroll areas,
// sprite animators and the text input. Nothing is drawn: each keeps its state (sprite name, text,
// colour, value, content length, clip playing). Missing art is a blank placeholder: a sprite
// accepts any name and keeps it.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	// One name table for every collection: with no art, a sprite's id only stands for its name.
	static readonly List<string> names = new List<string>();

	public static int IdOf(string spriteName)
	{
		int id = names.IndexOf(spriteName);
		if (id < 0) { names.Add(spriteName); id = names.Count - 1; }
		return id;
	}
	public static string NameOf(int id) { return id >= 0 && id < names.Count ? names[id] : ""; }
	public int GetSpriteIdByName(string spriteName) { return IdOf(spriteName); }
}

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] string spriteName = "";
	[SerializeField] Color spriteColor = Color.white;
	[SerializeField] Vector3 spriteScale = Vector3.one;
	public tk2dSpriteCollectionData Collection;
	public int SortingOrder;

	public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = spriteName }; } }
	public int spriteId { get { return tk2dSpriteCollectionData.IdOf(spriteName); } set { spriteName = tk2dSpriteCollectionData.NameOf(value); } }
	public Color color { get { return spriteColor; } set { spriteColor = value; } }
	public Vector3 scale { get { return spriteScale; } set { spriteScale = value; } }
	public bool FlipX
	{
		get { return spriteScale.x < 0; }
		set { if (value != FlipX) spriteScale.x = -spriteScale.x; }
	}
	public bool FlipY
	{
		get { return spriteScale.y < 0; }
		set { if (value != FlipY) spriteScale.y = -spriteScale.y; }
	}
	public void SetSprite(string name) { spriteName = name; }
	public void SetSprite(int id) { spriteId = id; }
	public void SetSprite(tk2dSpriteCollectionData collection, string name) { Collection = collection; spriteName = name; }
	public int GetSpriteIdByName(string name) { return tk2dSpriteCollectionData.IdOf(name); }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] string textValue = "";
	[SerializeField] Color textColor = Color.white;
	public int maxChars = 255;
	public Vector3 scale = Vector3.one;
	public string text { get { return textValue; } set { textValue = value ?? ""; } }
	public Color color { get { return textColor; } set { textColor = value; } }
	public void Commit() { }
}

public class tk2dUIProgressBar : MonoBehaviour
{
	[SerializeField] float percent;
	public float Value { get { return percent; } set { percent = Mathf.Clamp01(value); } }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public enum Axes { XAxis, YAxis }
	public Axes scrollAxes = Axes.YAxis;
	public GameObject contentContainer;
	public float VisibleAreaLength = 1;
	[SerializeField] float contentLength;
	[SerializeField] float percent;
	public float ContentLength { get { return contentLength; } set { contentLength = value; } }
	public float Value { get { return percent; } set { percent = Mathf.Clamp01(value); } }

	// The extent of the active content along the scroll axis.
	public float MeasureContentLength()
	{
		// Only child positions count and 0 is always inside the range, so children at y 0 and -3
		// measure 3 whatever their size, whereas tk2d measures the content's rendered bounds.
		if (contentContainer == null) return 0;
		float min = 0, max = 0;
		int axis = scrollAxes == Axes.XAxis ? 0 : 1;
		foreach (Transform child in contentContainer.transform)
		{
			if (!child.gameObject.activeSelf) continue;
			float p = child.localPosition[axis];
			min = Mathf.Min(min, p);
			max = Mathf.Max(max, p);
		}
		return max - min;
	}
}

public class tk2dSpriteAnimationClip
{
	public string name;
	public float fps = 30;
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library;
	public bool playAutomatically;
	[SerializeField] string playingClip;

	public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }
	public bool Playing { get { return playingClip != null; } }
	public string PlayingClipName { get { return playingClip; } }
	/// <summary>
	/// Plays a clip named "default" when none is playing, whereas tk2d's Play() starts the
	/// animator's default clip from its library.
	/// </summary>
	public void Play() { if (playingClip == null) playingClip = "default"; }
	public void Play(string name) { playingClip = name; }
	public void Stop() { playingClip = null; }
	public bool IsPlaying(string name) { return playingClip == name; }
}

public class tk2dUITextInput : MonoBehaviour
{
	public tk2dTextMesh inputLabel;
	public int maxCharacterLength = 30;
	public string emptyDisplayText = "";
	[SerializeField] string textValue = "";
	public string Text { get { return textValue; } set { textValue = value ?? ""; if (inputLabel != null) inputLabel.text = textValue; } }
	public string text { get { return Text; } set { Text = value; } }
}
