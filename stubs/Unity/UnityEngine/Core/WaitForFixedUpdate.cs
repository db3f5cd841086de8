// Stand-in for UnityEngine.WaitForFixedUpdate (Unity engine): a coroutine resumes at the next fixed update.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
