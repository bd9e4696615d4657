// Stand-in for NGUI's widgets, panel and tools (UI library, replaced: plain values, nothing is drawn).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;

	public override float alpha
	{
		get { return color.a; }
		set { color = new Color(color.r, color.g, color.b, value); }
	}

	public UIPanel panel
	{
		get
		{
			Transform t = transform;
			while (true)
			{
				UIPanel p = t.GetComponent<UIPanel>();
				if (p != null) return p;
				if (t.parent == null) return t.gameObject.AddComponent<UIPanel>();
				t = t.parent;
			}
		}
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	// Clip region size; zero means not clipped (the panel spans the screen).
	public Vector2 clipSize;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public float width { get { return clipSize.x > 0f ? clipSize.x : Screen.width; } }
}

public static class NGUITools
{
	// As NGUI: activating also activates the children when none of them is active (recursively);
	// deactivating only switches the object itself off.
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; i++)
			Activate(t.GetChild(i));
	}
}
