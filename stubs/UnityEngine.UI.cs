// Stand-in for Unity's UnityEngine.UI: the Image and Text that the scripts use.
namespace UnityEngine.UI;

public class Image : Component
{
    public Sprite sprite;
    public Material material;
}

public class Text : Component
{
    public string text;
}
