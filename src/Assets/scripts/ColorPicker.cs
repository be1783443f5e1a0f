/*
 * Handles the UI choices. A clicked swatch's color or a typed name is stored on the shared
 * ColorHolder; picking a color also plays a sound and moves the selection marker onto that swatch.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorPicker : MonoBehaviour
{

    [SerializeField] private Image selectedImage;

    public void PickColor(Image image)
    {
        //Setting the color
        ColorHolder.Instance._Color = image.color;
        AudioManager.Instance.PlayAudio(AudioManager.AudioName.ChangeColor);

        selectedImage.rectTransform.position = image.rectTransform.position;
    }

    public void SaveText(InputField nameField)
    {
        ColorHolder.Instance.name = nameField.text;
    }
}
