// Stand-in for DG.Tweening.DOTween (DOTween tweening engine): the project's files import the DG.Tweening namespace
// but call none of its members, so the namespace only needs to exist.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
