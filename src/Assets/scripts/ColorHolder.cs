using UnityEngine;

public class ColorHolder : MonoBehaviour
{
    public static ColorHolder Instance;

    public Color32 _Color;
    public string name;

    private void Start()
    {
        //If there is already instanec and it is not this one destroy it
        if (Instance == null)
        {
            // Set in Start, not Awake, so Instance is still null for callers before this Start.
            Instance = this;
            // Keeps the picked color and name into the next scene.
            DontDestroyOnLoad(this.gameObject);//Make this one dont distroy when new scene loas
        }
        else if (Instance != this)
        {
            Destroy(gameObject); //If there is already instance destroy itself
        }
    }
}
