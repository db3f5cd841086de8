// Stand-in for UnityEngine.Animations.ParentConstraint (Unity engine): a constraint component (the stand-in
// evaluates no constraints).
namespace UnityEngine.Animations
{
    public class ParentConstraint : Behaviour
    {
    }
}
