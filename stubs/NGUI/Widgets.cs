// Stand-in for NGUI, written for this project: the widgets (UIWidget, UILabel, UISprite,
// UITexture), the atlas and the sprite animation. They keep what they would draw; nothing is
// rendered.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] protected Color mColor = Color.white;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public void MarkAsChanged() { }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

// The atlas lists the names of the sprites it holds.
public class UIAtlas : MonoBehaviour
{
	public List<string> spriteNames = new List<string>();
}

// Steps the sprite on its object through the atlas sprites whose names start with namePrefix
// (in name order), framesPerSecond a second; without loop it stops on the last frame.
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;

	UISprite mSprite;
	List<string> mFrames = new List<string>();
	float mDelta;
	int mIndex;
	bool mActive = true;

	void Start() { RebuildFrames(); }

	void RebuildFrames()
	{
		mSprite = GetComponent<UISprite>();
		mFrames.Clear();
		if (mSprite != null && mSprite.atlas != null)
		{
			foreach (string n in mSprite.atlas.spriteNames)
				if (string.IsNullOrEmpty(namePrefix) || n.StartsWith(namePrefix)) mFrames.Add(n);
			mFrames.Sort(string.CompareOrdinal);
		}
		mIndex = 0;
		if (mSprite != null && mFrames.Count > 0) mSprite.spriteName = mFrames[0];
	}

	void Update()
	{
		if (!mActive || mFrames.Count < 2 || framesPerSecond <= 0) return;
		mDelta += RealTime.deltaTime;
		float rate = 1f / framesPerSecond;
		while (rate <= mDelta && mActive)
		{
			mDelta -= rate;
			if (mIndex + 1 < mFrames.Count) mIndex++;
			else if (loop) mIndex = 0;
			else { mActive = false; break; }
			mSprite.spriteName = mFrames[mIndex];
		}
	}

	// Back to the first frame, playing again.
	public void Reset()
	{
		mActive = true;
		mDelta = 0f;
		RebuildFrames();
	}
}
