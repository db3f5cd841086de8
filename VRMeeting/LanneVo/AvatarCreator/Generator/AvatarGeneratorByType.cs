/*
 * Declares the coroutine contract that each avatar type implements to build its face, taking the
 * body, decorator and data and reporting through two callbacks.
 */
using System;
using System.Collections;
using LanneVo.AvatarCreator.Decorator;
using LanneVo.AvatarData;

namespace LanneVo.AvatarCreator.Generator
{
    /// <summary>Builds the face of one kind of avatar (stylized, realistic, ...) on a generated avatar body.</summary>
    public abstract class AvatarGeneratorByType
    {
        public abstract IEnumerator GenerateAvatar(AvatarBase avatarBase, AvatarDecorator avatarDecorator,
            LanneVoData avatarData, Action<AvatarBase> successCallback, Action<string> failedCallback);
    }
}
