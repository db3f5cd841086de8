/*
 * Builds the Altatro portal device's parts in code: a pod prefab and a portal prefab, each with
 * its animations, colliders and pointer events. It then puts the device component on the device
 * prefab the caller passes in and points it at the two controllers. Everything is assembled before
 * the device is wired, so the device references finished pod and portal objects.
 */
using UnityEngine;
using VRMeeting.Altatro.UI;

namespace VRMeeting.Start
{
    /// <summary>
    /// What the Altatro portal device prefab holds (VRMeetingOnlineRoomState instantiates it for a room): the device with
    /// its pod prefab (the pod's close animation) and its portal prefab (the portal, its preview the teleport
    /// parabola aims at, on the UI layer, and its ring that closes it).
    /// </summary>
    internal static class AltatroPortalPrefabs
    {
        public static void Fill(VRMeetingPrefabManager.DevicePrefabs devicePrefabs)
        {
            GameObject pod = UnityHost.NewPrefab("AltatroPod");
            AltatroPodController podController = pod.AddComponent<AltatroPodController>();
            Animation podAnimation = pod.AddComponent<Animation>();
            // The clip has no curves, only its 0.5-second length, and is stored as PodClose. The
            // name wired just below must stay equal to it.
            podAnimation.AddClip(new AnimationClip { length = 0.5f }, "PodClose");
            VRMeetingStart.Wire(podController, "podCloseAndIdleAnimation", podAnimation);
            VRMeetingStart.Wire(podController, "closeAnimName", "PodClose");
            // Its model's normal, hover and pressed animations (a pointer coming onto the pod plays its hover, the last one leaving its normal one).
            Animation podModelAnimation = WindowsPrefabs.Child(pod, "PodModel").AddComponent<Animation>();
            // Each pair is a controller field and a clip name. A 1-second empty clip is added
            // under that name and the same name is wired to the field, so the two never differ.
            foreach (var (field, clip) in new[] { ("normalAnimName", "PodNormal"), ("hoverAnimName", "PodHover"), ("pressedAnimName", "PodPressed") })
            {
                podModelAnimation.AddClip(new AnimationClip { length = 1f }, clip);
                VRMeetingStart.Wire(podController, field, clip);
            }
            VRMeetingStart.Wire(podController, "podNormalAndHoverAnimation", podModelAnimation);
            // What the laser pointers hit of the pod (on the UI layer): letting go of the trigger pressed on it opens the portal
            // (also with the pointer moved off the pod).
            pod.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            // Pointable returns the pod's hover and press interactables as a pair.
            var (podHover, podPress) = VRMeetingStart.Pointable(pod);
            // Persistent listeners are stored with the object, unlike AddListener ones, so these
            // calls survive in the prefab. UnityEventTools belongs to the UnityEditor API.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(podHover.firstHandHoverEnterEvents, podController.OnFirstHandHoverEnter);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(podHover.lastHandHoverExitEvents, podController.OnLastHandHoverExit);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(podPress.triggerPressDownEvents, podController.OnPodPressDown);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(podPress.triggerPressUpEvents, podController.OnPodPressUp);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(podPress.triggerPressUpNoMatterHoverEvents, podController.OnPodPressUpNoMatterHover);

            GameObject portal = UnityHost.NewPrefab("AltatroPortal");
            AltatroPortalTransitionHelper portalController = portal.AddComponent<AltatroPortalTransitionHelper>();
            GameObject preview = new GameObject("PortalPreview");
            preview.transform.SetParent(portal.transform, false);
            // The preview sits on the UI layer like the other pointer targets, and its BoxCollider
            // keeps Unity's default one-metre cube.
            preview.layer = LayerMask.NameToLayer("UI");
            preview.AddComponent<BoxCollider>();
            VRMeetingStart.Wire(preview.AddComponent<AltatroParabolaPointer>(), "portal", portalController);
            // The portal's ring: pulled in toward the middle it closes the portal (its close animation; the ring's hover
            // helper finds where the pointer meets the portal's plane, centred on the portal).
            GameObject ring = new GameObject("PortalRing");
            // Because it is parented with worldPositionStays false, the ring keeps a zero local
            // pose and sits exactly at the portal's origin. That is the same transform wired below
            // as centerPivot.
            ring.transform.SetParent(portal.transform, false);
            AltatroPortalCloseBehaviorHelper ringCloser = ring.AddComponent<AltatroPortalCloseBehaviorHelper>();
            Animation closeAnimation = ring.AddComponent<Animation>();
            closeAnimation.AddClip(new AnimationClip { length = 0.3f }, "PortalClose");
            VRMeetingStart.Wire(ringCloser, "closeAnimation", closeAnimation);
            VRMeetingStart.Wire(ringCloser, "closeAnimationName", "PortalClose");
            VRMeetingStart.Wire(ringCloser, "portalController", portalController);
            VRMeetingStart.Wire(ringCloser, "centerPivot", portal.transform);
            // The hover helper and the closer hold each other. The closer is wired into the hover
            // helper here and the hover helper into the closer just below, so neither is left
            // without the other.
            AltatroPortalRingHoverBehaviorHelper ringHover = ring.AddComponent<AltatroPortalRingHoverBehaviorHelper>();
            VRMeetingStart.Wire(ringHover, "closeBehaviorHelper", ringCloser);
            VRMeetingStart.Wire(ringCloser, "ringHoverHelper", ringHover);
            // The ring's glow, which a pointer on the ring lights (its material's _AdditionalGlow).
            GameObject ringGlow = new GameObject("RingGlow");
            ringGlow.transform.SetParent(ring.transform, false);
            ringGlow.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            // GetComponent finds the MeshRenderer added on the line above. Its material is a fresh
            // Standard one made for this prefab.
            VRMeetingStart.Wire(ringHover, "ringGlowRenderer", ringGlow.GetComponent<MeshRenderer>());
            // What the laser pointers hit of the ring (on the UI layer, a flat box across the portal behind its preview,
            // the ring a metre out): their hover shows the grab icon on the ring, their trigger press grabs it.
            GameObject ringCollider = new GameObject("PortalRingCollider");
            ringCollider.transform.SetParent(ring.transform, false);
            // The box is 2.2 metres square and 2 centimetres thick. With a ring radius of 1, it
            // reaches 0.1 metres past the ring on each side.
            ringCollider.AddComponent<BoxCollider>().size = new Vector3(2.2f, 2.2f, 0.02f);
            VRMeetingStart.Wire(ringHover, "portalRingCollider", ringCollider.GetComponent<BoxCollider>());
            VRMeetingStart.Wire(ringHover, "ringRadius", 1f);
            (CommonComponent.HoverInteractable ringHoverable, CommonComponent.PressInteractable ringPress) = VRMeetingStart.Pointable(ringCollider);
            // The ring uses the per-hand hover events (each hand's enter, stay and exit), whereas
            // the pod used only the first enter and the last exit.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(ringHoverable.everySingleHandHoverEnterEvents, ringHover.OnPortalRingHoverEnter);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(ringHoverable.everySingleHandHoverStayEvents, ringHover.OnPortalRingHoverStay);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(ringHoverable.everySingleHandHoverExitEvents, ringHover.OnPortalRingHoverExit);
            // Only the trigger press down is wired on the ring; no release event is listened to
            // here.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(ringPress.triggerPressDownEvents, ringCloser.OnPortalRingPress);

            // The device component goes on the existing device prefab from devicePrefabs. Its
            // prefab fields get the controller components rather than their GameObjects.
            AltatroPortalDevice device = devicePrefabs.altatroPortalDevicePrefab.AddComponent<AltatroPortalDevice>();
            VRMeetingStart.Wire(device, "podPrefab", podController);
            VRMeetingStart.Wire(device, "portalPrefab", portalController);
        }
    }
}
