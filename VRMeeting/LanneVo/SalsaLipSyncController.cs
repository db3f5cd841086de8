/*
 * Drives an avatar's mouth and eyelids by attaching SALSA components to it at runtime. Initialize
 * adds a Salsa3D lip-sync component bound to the head skinned mesh and starts it once an audio
 * source exists; if the source is missing at first, UpdateController retries every update. A
 * RandomEyes3D blinker is added unless eye tracking supplies the eyes, and the
 * eye-tracking-changed event later removes or re-adds it. Deinitialize zeroes the driven blend
 * shapes before destroying the components.
 */
using UnityEngine;

using CrazyMinnow.SALSA;

namespace LanneVo
{
	public class SalsaLipSyncController : BaseLipSyncController
	{
		private readonly string SaySmallBlendShapeName = "FacialExpression.Detect_SaySmall";
		private readonly string SayMediumBlendShapeName = "FacialExpression.Detect_Mouth_O_Shape";
		private readonly string SayLargeBlendShapeName = "FacialExpression.Detect_SayLarge";
		private readonly string BlinkBlendShapeName = "FacialExpression.Detect_Blink";

		private Salsa3D salsa3D;
		private RandomEyes3D re3D;

		private bool isAudioInitialized = false;

		/// <summary>
		/// Play lip sync audio.
		/// </summary>
		public void PlayAudio()
		{
			// The flag makes setup run only once, and the null checks defer it until
			// AddSalsa3DComponents has run and a source is assigned.
			if (isAudioInitialized || salsa3D == null || AvatarController.LipSyncAudioSource == null)
			{
				return;
			}

			if (!AvatarController.LipSyncAudioSource.isPlaying)
			{
				AvatarController.LipSyncAudioSource.Play();
			}

			// The source is assigned before salsa3D.Play so that Salsa3D analyses this clip.
			salsa3D.audioSrc = AvatarController.LipSyncAudioSource;
			salsa3D.Play();

			isAudioInitialized = true;
		}

		/// <summary>
		/// Add Salsa3D components.
		/// </summary>
		public void AddSalsa3DComponents()
		{
			var skinnedMesh = AvatarController.HeadSkinnedMesh.sharedMesh;

			salsa3D = gameObject.AddComponent<Salsa3D>();
			salsa3D.skinnedMeshRenderer = AvatarController.HeadSkinnedMesh;
			// Missing names fall back to indices 0, 1 and 2, so a mesh without these shapes still
			// animates its first three blend shapes.
			salsa3D.saySmallIndex = GetBlendShapeIndex(skinnedMesh, SaySmallBlendShapeName, 0);
			salsa3D.sayMediumIndex = GetBlendShapeIndex(skinnedMesh, SayMediumBlendShapeName, 1);
			salsa3D.sayLargeIndex = GetBlendShapeIndex(skinnedMesh, SayLargeBlendShapeName, 2);

			// Local triggers (0.0001/0.0002/0.0004) sit much closer together than remote ones
			// (0.0001/0.001/0.01), so quieter local audio reaches the medium and large shapes;
			// remote avatars also blend faster (50 against 13).
			if (AvatarController.IsLocal)
            {
				salsa3D.saySmallTrigger = 0.0001f;
				salsa3D.sayMediumTrigger = 0.0002f;
				salsa3D.sayLargeTrigger = 0.0004f;
				salsa3D.audioUpdateDelay = 0.01f;
				salsa3D.blendSpeed = 13f;
				salsa3D.rangeOfMotion = 100f;
			}
			else
            {
				salsa3D.saySmallTrigger = 0.0001f;
				salsa3D.sayMediumTrigger = 0.001f;
				salsa3D.sayLargeTrigger = 0.01f;
				salsa3D.audioUpdateDelay = 0.01f;
				salsa3D.blendSpeed = 50f;
				salsa3D.rangeOfMotion = 100f;
			}

			salsa3D.broadcast = false;
		}

		/// <summary>
		/// Unity reports a missing name as -1, which is swapped for the given fallback.
		/// </summary>
		private int GetBlendShapeIndex(Mesh mesh, string blendShapeName, int defaultValue = -1)
		{
			if (mesh.GetBlendShapeIndex(blendShapeName) == -1)
			{
				return defaultValue;
			}
			return mesh.GetBlendShapeIndex(blendShapeName);
		}

		/// <summary>
		/// Add RandomEyes3D components.
		/// </summary>
		public void AddRandomEyes3DComponents()
		{
			// Reusing the existing component keeps repeated calls from the eye-tracking event from
			// stacking blinkers.
			if (re3D == null)
			{
				re3D = gameObject.AddComponent<SalsaRandomEyes3DWrapper>();
			}

			re3D.skinnedMeshRenderer = AvatarController.HeadSkinnedMesh;
			re3D.blinkIndex = GetBlendShapeIndex(AvatarController.HeadSkinnedMesh.sharedMesh, BlinkBlendShapeName, 8);
			re3D.rangeOfMotion = 100f;
			re3D.blendSpeed = 10f;
			re3D.blinkDuration = 0.05f;
			re3D.blinkSpeed = 20f;
			re3D.SetOpenMax(0f);
			re3D.SetCloseMax(100f);
			re3D.SetBlink(true);
			re3D.SetRandomEyes(false);

			// Every look direction points at one shape the mouth and blink don't use, so eye-look
			// weights can't disturb them. salsa3D must already exist here.
			var unusedIndex = FindUnusedBlendShapeIndex(re3D.skinnedMeshRenderer.sharedMesh, salsa3D.saySmallIndex, salsa3D.sayMediumIndex, salsa3D.sayLargeIndex, re3D.blinkIndex);

			re3D.lookUpIndex = unusedIndex;
			re3D.lookDownIndex = unusedIndex;
			re3D.lookLeftIndex = unusedIndex;
			re3D.lookRightIndex = unusedIndex;
		}

		/// <summary>
		/// Returns the lowest index not claimed; e.g. with 10 shapes and claimed indices 0, 1, 2
		/// and 8 it returns 3. If every shape is claimed, it logs and returns the blink index.
		/// </summary>
		private int FindUnusedBlendShapeIndex(Mesh mesh, int saySmallIndex, int sayMediumIndex, int sayLargeIndex, int blinkIndex)
		{
			for (var i = 0; i < mesh.blendShapeCount; i++)
			{
				if (i == saySmallIndex)
				{
					continue;
				}
				if (i == sayMediumIndex)
				{
					continue;
				}
				if (i == sayLargeIndex)
				{
					continue;
				}
				if (i == blinkIndex)
				{
					continue;
				}
				return i;
			}

			Debug.LogError("[SalsaLipSyncController] Can't find unused blend shape index.");

			return blinkIndex;
		}

		/// <summary>
		/// Clear blinking.
		/// </summary>
		public void ClearBlinking()
		{
			if (re3D != null)
			{
				// The weight is zeroed first so the eyes are not left half closed once the
				// component is gone.
				AvatarController.HeadSkinnedMesh.SetBlendShapeWeight(re3D.blinkIndex, 0f);
				Destroy(re3D);
			}
		}

		/// <summary>
		/// Clear lip sync.
		/// </summary>
		public void ClearLipSync()
		{
			if (salsa3D != null)
			{
				AvatarController.HeadSkinnedMesh.SetBlendShapeWeight(salsa3D.saySmallIndex, 0f);
				AvatarController.HeadSkinnedMesh.SetBlendShapeWeight(salsa3D.sayMediumIndex, 0f);
				AvatarController.HeadSkinnedMesh.SetBlendShapeWeight(salsa3D.sayLargeIndex, 0f);
				Destroy(salsa3D);
			}
		}

		/// <summary>
		/// Initialize.
		/// </summary>
		public override void Initialize()
		{
			AddSalsa3DComponents();

			if (AvatarController.LipSyncAudioSource != null)
			{
				PlayAudio();
			}

			if (AvatarController.EyeTrackingType != EyeTrackingType.SRanipal)
			{
				AddRandomEyes3DComponents();
			}

			AvatarController.StartListeningEyeTrackingTypeChangedEvent(OnEyeTrackingTypeChanged);
		}

		/// <summary>
		/// Deinitialize.
		/// </summary>
		public override void Deinitialize()
		{
			ClearLipSync();
			ClearBlinking();

			AvatarController.StopListeningEyeTrackingTypeChangedEvent(OnEyeTrackingTypeChanged);
		}

		/// <summary>
		/// Update.
		/// </summary>
		public override void UpdateController()
		{
			if (!isAudioInitialized && AvatarController.LipSyncAudioSource != null)
			{
				PlayAudio();
			}
		}

		private void OnEyeTrackingTypeChanged(EyeTrackingType eyeTrackingType)
		{
			// Both SRanipal variants provide their own eye data, so the blinker is removed instead
			// of added.
			if (eyeTrackingType == EyeTrackingType.SRanipal || eyeTrackingType == EyeTrackingType.SRanipalForVRM)
            {
				ClearBlinking();
				return;
			}

			AddRandomEyes3DComponents();
		}
	}
}
