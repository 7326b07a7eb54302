// Stand-in for TextMesh Pro: the game's scripts only name its namespace.
namespace TMPro
{
    internal class TextMeshProNamespace { }
}
