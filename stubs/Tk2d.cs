// Stand-in for 2D Toolkit, the UI plug-in: text meshes, sprites, toggle buttons and the UI manager
// keep their state; nothing is drawn. The host flips toggle buttons and sends their messages.
// tk2dAlphaControl is the game's own and is in src/.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
}

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dUIToggleButton : MonoBehaviour
{
    public bool IsOn;
}

public class tk2dUIManager : MonoBehaviour { }
