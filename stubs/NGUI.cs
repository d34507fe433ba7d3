// A plain stand-in for NGUI, not NGUI: only the widget members that the game's scripts use. Nothing
// is drawn; a host reads the values.
using UnityEngine;

public class UIRect : MonoBehaviour
{
    public float alpha = 1;
}

public class UIPanel : UIRect
{
}

public class UIWidget : UIRect
{
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UI2DSprite : UIWidget
{
}
