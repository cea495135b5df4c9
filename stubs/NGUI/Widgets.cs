// Stand-in for NGUI 2's widgets (UIWidget, UISprite and its sliced/tiled/filled kinds, UILabel, UITexture)
// and UIFont: nothing is drawn; they hold the state the game sets and reads back, and report their size for UIAnchor.
// Data sets UIWidget enabled; UILabel mText or text; UISprite mSpriteName or spriteName; UIFilledSprite mFillAmount.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mDepth;

    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }

    // Size in local units before the transform's scale (NGUI sizes sprites by scale, so 1 x 1).
    public virtual Vector2 relativeSize { get { return Vector2.one; } }

    // Where the pivot puts the widget's top-left corner, in relativeSize units (x rightwards, y downwards).
    public Vector2 pivotOffset
    {
        get
        {
            Vector2 v = Vector2.zero;
            if (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom) v.x = -0.5f;
            else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) v.x = -1f;
            if (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right) v.y = 0.5f;
            else if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) v.y = 1f;
            return v;
        }
    }

    // Whole-pixel size and position, as NGUI's base widget does.
    public virtual void MakePixelPerfect()
    {
        Transform t = transform;
        Vector3 s = t.localScale;
        t.localScale = new Vector3(Mathf.Round(s.x), Mathf.Round(s.y), 1f);
        Vector3 p = t.localPosition;
        t.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
    }
}

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName;
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UISlicedSprite : UISprite { }

public class UITiledSprite : UISlicedSprite { }

public class UIFilledSprite : UISprite
{
    [SerializeField] float mFillAmount = 1f;
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;
    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UILabel : UIWidget
{
    // Without glyph tables every character is taken as half a line height wide.
    const float GlyphWidth = 0.5f;

    [SerializeField] string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; } }

    // A label's scale is its font size in pixels, so one line is localScale.y high.
    public float lineHeight { get { return transform.localScale.y; } }

    public override Vector2 relativeSize
    {
        get
        {
            string[] lines = mText.Split('\n');
            int longest = 0;
            foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
            return new Vector2(Mathf.Max(1f, longest * GlyphWidth), lines.Length);
        }
    }
}

// NGUI 2 fonts are prefabs carrying this behaviour; a reference font may forward to a replacement (per language).
public class UIFont : MonoBehaviour
{
    [SerializeField] UIFont mReplacement;

    public UIFont replacement
    {
        get { return mReplacement; }
        set
        {
            UIFont rep = value;
            if (rep == this || (rep != null && rep.replacement == this)) rep = null; // no loops
            mReplacement = rep;
        }
    }
}
