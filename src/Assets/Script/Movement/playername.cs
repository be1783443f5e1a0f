/*
 * Holds references to a name tag's colour image and name text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class playername : MonoBehaviour
{
    public Image colorimage;
    public TMP_Text textname;
}
