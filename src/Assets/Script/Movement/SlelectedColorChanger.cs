/*
 * Copies ColorHolder.Instance's color every fixed step onto an image, a button's highlight color
 * or a sprite, chosen by type, in edit mode as well.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class SlelectedColorChanger : MonoBehaviour
{
    public _Type type;
    public Image image;
    public SpriteRenderer sprite;
    public Button Btn;
    
    public enum _Type
    {
        image,Sprite,Button
    }
    void Start()
    {
        
    }
    void FixedUpdate()
    {
        
        if (type ==_Type.image )
        {
            image.color = ColorHolder.Instance._Color;
        }
        else if(type ==_Type.Button)
        {
            var colors = Btn.colors;
            colors.highlightedColor =ColorHolder.Instance._Color;
            Btn.colors = colors;
        }
        else
        {
            // Any type other than image or Button falls through to the sprite renderer.
            sprite.color = ColorHolder.Instance._Color;
        }
    }
}
