// Stand-in for UnityEngine.Coroutine (Unity engine): a running coroutine of a MonoBehaviour. The player loop
// (UnityHost) steps its stack of IEnumerators; yielding a Coroutine waits for it to finish.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();

        /// <summary>What the coroutine waits for now (null: the next frame).</summary>
        internal object waitingFor;

        /// <summary>Scaled time when a WaitForSeconds ends.</summary>
        internal float resumeAt;

        /// <summary>The frame the current wait began (a wait ends in a later frame).</summary>
        internal int waitFrame;

        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            this.owner = owner;
            this.root = root;
            stack.Push(root);
        }
    }
}
