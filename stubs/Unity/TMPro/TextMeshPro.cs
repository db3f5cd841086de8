// Stand-in for TMPro.TextMeshPro (TextMesh Pro): a text in the 3D scene (see TMP_Text).
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
