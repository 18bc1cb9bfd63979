// Stand-in for the engine's UI components.
namespace UnityEngine.UI;

public class Image : Component
{
    public Sprite sprite;
}

public class Button : Component;
