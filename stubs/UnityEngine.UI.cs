// Stands in for Unity UI: each component holds what it would show.
namespace UnityEngine.UI;

public class Image : Component
{
    public Color color;
    /// <summary>
    /// Unity gives a RectTransform here; this stub gives the plain Transform.
    /// </summary>
    public Transform rectTransform => transform;
}

public struct ColorBlock
{
    public Color highlightedColor;
}

public class Button : Component
{
    public ColorBlock colors;
}

public class InputField : Component
{
    public string text;
}
