/*
 * Each frame, copies the tracked head and controller poses into a set of modifiable transforms,
 * then lets OnPostUpdate listeners adjust them. A hidden root GameObject, named after the avatar,
 * holds the modified transforms and the replaced inputs; Deinitialize destroys that root. Update
 * must run before anything reads the modified transforms.
 */
using System;
using UnityEngine;

namespace LanneVo
{
    /// <summary>
    /// Copies the tracked head and controllers into modified transforms each frame (which listeners of OnPostUpdate
    /// may adjust, e.g. to lock head tilt), and holds the replaced transforms poses use instead of the devices.
    /// </summary>
    public class InputModifier
    {
        private readonly LanneVoController avatarController;
        private readonly GameObject root;

        public Transform ModifiedHmd { get; }
        public Transform ModifiedLeftController { get; }
        public Transform ModifiedRightController { get; }
        public ReplaceableInput ReplacedHmd { get; }
        public ReplaceableInput ReplacedLeftController { get; }
        public ReplaceableInput ReplacedRightController { get; }
        public Action OnPostUpdate { get; set; }

        public InputModifier(Transform avatarRoot, LanneVoController avatarController)
        {
            this.avatarController = avatarController;
            // The root must exist before CreateTransform runs, because each new transform is
            // parented to it.
            root = new GameObject(avatarRoot.name + " Input Modifier");
            ModifiedHmd = CreateTransform("Modified HMD");
            ModifiedLeftController = CreateTransform("Modified Left Controller");
            ModifiedRightController = CreateTransform("Modified Right Controller");
            ReplacedHmd = new ReplaceableInput("Replaced HMD", root.transform);
            ReplacedLeftController = new ReplaceableInput("Replaced Left Controller", root.transform);
            ReplacedRightController = new ReplaceableInput("Replaced Right Controller", root.transform);
        }

        private Transform CreateTransform(string name)
        {
            Transform t = new GameObject(name).transform;
            t.parent = root.transform;
            return t;
        }

        public void Update()
        {
            // The copies run before OnPostUpdate so listeners always adjust this frame's device
            // poses rather than last frame's.
            Copy(avatarController.OriginHmd, ModifiedHmd);
            Copy(avatarController.OriginLeftController, ModifiedLeftController);
            Copy(avatarController.OriginRightController, ModifiedRightController);
            OnPostUpdate?.Invoke();
        }

        private static void Copy(Transform from, Transform to)
        {
            // A missing origin transform leaves the modified one at its last copied pose instead
            // of throwing.
            if (from != null)
            {
                to.SetPositionAndRotation(from.position, from.rotation);
            }
        }

        public void Deinitialize()
        {
            if (root != null)
            {
                // Destroying the root also destroys the child transforms created under it.
                UnityEngine.Object.Destroy(root);
            }
        }
    }
}
