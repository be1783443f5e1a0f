// Stands in for TextMesh Pro: the text component keeps the text it would show.
namespace TMPro;

/// <summary>
/// Unlike TextMesh Pro, where TMP_Text is abstract, this can be added.
/// </summary>
public class TMP_Text : UnityEngine.Component
{
    public string text;
    public void SetText(string sourceText) => text = sourceText;
}
