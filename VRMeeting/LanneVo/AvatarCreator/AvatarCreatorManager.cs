/*
 * Holds a scene's decorator and generator. The static Quality is shared by every manager, and the
 * decorator reads it each time it picks a shader for a material.
 */
using UnityEngine;
using LanneVo.AvatarCreator.Decorator;

namespace LanneVo.AvatarCreator
{
    /// <summary>The avatar creator of a scene: the rendering quality avatars are made at and the decorator that dresses them.</summary>
    public class AvatarCreatorManager : MonoBehaviour
    {
        [SerializeField] private AvatarDecorator decorator;

        public static RenderingQuality Quality { get; set; }

        public AvatarDecorator Decorator => decorator;

        [SerializeField] private AvatarGenerator generator;

        public AvatarGenerator Generator => generator;
    }
}
