/*
 * Sets up SALSA lip sync and an optional blink emote on the avatar's head mesh, fed by the
 * avatar's lip-sync audio source. Initialize builds the visemes, then the emoter, starts the audio
 * and subscribes to eye tracking type changes. UpdateController relies on Initialize having run
 * first. Every blend shape index a viseme or blink writes is recorded, so that Deinitialize can
 * zero those weights before it destroys the components and unsubscribes.
 */
using System.Collections.Generic;

using UnityEngine;

using CrazyMinnow.SALSA;

namespace LanneVo
{
	public class SalsaLipSyncV2Controller : BaseLipSyncController
    {
		private SkinnedMeshRenderer head;
		private SkinnedMeshRenderer jaw;
		private Salsa salsa;
		private Emoter emoter;
		private QueueProcessor queueProcessor;

		/// <summary>
		/// Jaw sync is off by default. In that case jaw stays null and every AddComponent call for
		/// the jaw returns without adding anything.
		/// </summary>
		private bool enableJawSync = false;

		/// <summary>
		/// Holds the indices written by visemes so ClearLipSync can reset them to 0. An index used
		/// by several visemes appears more than once.
		/// </summary>
		private List<int> lipSyncIndexes = new List<int>();
		private List<int> blinkIndexes = new List<int>();

		/// <summary>
		/// Reuses the QueueProcessor already on this GameObject or adds one, and caches it so that
		/// Salsa and Emoter share one instance.
		/// </summary>
		private QueueProcessor SalsaQueueProcessor
		{
			get
			{
				if (queueProcessor == null)
				{
					queueProcessor = gameObject.GetComponent<QueueProcessor>();
				}
				if (queueProcessor == null)
				{
					queueProcessor = gameObject.AddComponent<QueueProcessor>();
				}

				return queueProcessor;
			}
		}

		/// <summary>
		/// Play lip sync audio.
		/// </summary>
		public void PlayAudio()
		{
			// Does nothing until ConfigureLipSync has created salsa and the avatar has an audio
			// source.
			if (salsa == null || AvatarController.LipSyncAudioSource == null)
			{
				return;
			}

			if (!AvatarController.LipSyncAudioSource.isPlaying)
			{
				AvatarController.LipSyncAudioSource.Play();
			}

			// UpdateController watches this field, so once audioSrc is set the per-frame retry
			// stops.
			salsa.audioSrc = AvatarController.LipSyncAudioSource;
		}

		private int GetBlendShapeIndex(Mesh mesh, string blendShapeName, int defaultValue = -1)
		{
			if (mesh.GetBlendShapeIndex(blendShapeName) == -1)
			{
				return defaultValue;
			}
			return mesh.GetBlendShapeIndex(blendShapeName);
		}

		/// <summary>
		/// Initialize.
		/// </summary>
		public override void Initialize()
        {
			head = AvatarController.HeadSkinnedMesh;
			// With jaw sync on, the jaw mesh is looked up under Model/Jaw.
			jaw = enableJawSync ? transform.Find("Model/Jaw").GetComponentInChildren<SkinnedMeshRenderer>() : null;

			ConfigureLipSync();
			ConfigureEmoter();

			PlayAudio();

			// The handler is removed again in Deinitialize, so blinking follows eye tracking type
			// switches only while this controller is active.
			AvatarController.StartListeningEyeTrackingTypeChangedEvent(OnEyeTrackingTypeChanged);
		}

		/// <summary>
		/// Update.
		/// </summary>
		public override void UpdateController()
		{
			// Retries the audio hookup every frame until an audio source appears, which covers a
			// source created after Initialize.
			if (salsa.audioSrc == null && AvatarController.LipSyncAudioSource != null)
			{
				PlayAudio();
			}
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
		/// Configure Emoter.
		/// </summary>
		public void ConfigureEmoter()
		{
			// Every call adds a new Emoter component wired to the shared queue processor.
			emoter = gameObject.AddComponent<Emoter>();
			emoter.queueProcessor = SalsaQueueProcessor;

			salsa.emoter = emoter;

			salsa.emoter.emotes = new List<EmoteExpression>();
			salsa.emoter.emotes.Clear();

			var blink_idx = head.sharedMesh.GetBlendShapeIndex("FacialExpression.Detect_Blink");
			// Blinking is added only when the head has the blink shape and eye tracking is neither
			// SRanipal type.
			if (AvatarController.EyeTrackingType != EyeTrackingType.SRanipal && AvatarController.EyeTrackingType != EyeTrackingType.SRanipalForVRM && blink_idx != -1)
            {
				salsa.emoter.emotes.Add(new EmoteExpression("Blink", new InspectorControllerHelperData(), false, false, true, 5f, EmoteRepeater.StartDelay.Immediately, true, 1f));
				// The emote just added sits at index 0 because the list was recreated empty above.
				var blinkShape = salsa.emoter.emotes[0].expData;
				blinkShape.components[0].name = "Blink";
				blinkShape.components[0].durationOn = 0.08f;
				blinkShape.components[0].durationOff = 0.06f;
				blinkShape.components[0].easing = LerpEasings.EasingType.EaseInOutBack;
				blinkShape.controllerVars[0].smr = head;
				blinkShape.controllerVars[0].blendIndex = blink_idx;
				// The blink moves the shape between 0.15 and 1, with 0.08 s on and 0.06 s off.
				blinkShape.controllerVars[0].minShape = 0.15f;
				blinkShape.controllerVars[0].maxShape = 1f;
				blinkIndexes.Add(blink_idx);
            }

			// Both refreshes must follow the emote edits for the new settings to be picked up.
			salsa.emoter.UpdateExpressionControllers();
			salsa.emoter.UpdateEmoteLists();
		}

		/// <summary>
		/// Configure LipSync.
		/// </summary>
		public void ConfigureLipSync()
		{
			SalsaQueueProcessor.inspShowLipsync = true;
			SalsaQueueProcessor.inspShowEmote = false;
			SalsaQueueProcessor.inspShowEyes = false;

			// salsa is created here, so this method must run before PlayAudio, ConfigureEmoter and
			// UpdateController.
			salsa = gameObject.AddComponent<Salsa>();
			salsa.queueProcessor = SalsaQueueProcessor;

			salsa.audioUpdateDelay = 0.08f;
			salsa.autoAdjustAnalysis = true;
			salsa.autoAdjustMicrophone = AvatarController.IsLocal;
			salsa.silencePulseThreshold = 3;
			// The low cutoff is 0.08 × 0.25 = 0.02. The high cutoff is 0.35 for the local avatar
			// and 0.45 for remote ones.
			salsa.loCutoff = 0.08f * 0.25f;
			salsa.hiCutoff = AvatarController.IsLocal ? 1f * 0.35f : 1f * 0.45f;
			salsa.useAdvDyn = true;
			// Locally: bias 0.32, jitter amount 0.1, jitter probability 0.35 and no secondary mix.
			// Remotely: 0.251, 0.146, 0.27 and secondary mix on at 0.048.
			salsa.advDynPrimaryBias = AvatarController.IsLocal ? 0.8f * 0.4f : 0.251f;
			salsa.useAdvDynJitter = true;
			salsa.advDynJitterAmount = AvatarController.IsLocal ? 0.5f * 0.2f : 0.146f;
			salsa.advDynJitterProb = AvatarController.IsLocal ? 0.5f * 0.7f : 0.45f*0.6f;
			salsa.useAdvDynSecondaryMix = AvatarController.IsLocal ? false : true;
			salsa.advDynSecondaryMix = 0.8f * 0.06f;
			salsa.visemes = new List<LipsyncExpression>();
			salsa.visemes.Clear();

			// Triggers rise with list order, from 0 here (0.0 × 0.203) up to 0.796 for SayLarge-a.
			// Each viseme is added only when its main head shape exists.
			var SaySmall = AddVisemes("FacialExpression.Detect_SaySmall", "SaySmall-i", 0.0f * 0.203f, "SaySmall", 1.0f);
			// A null viseme skips its whole block, so no extra head or jaw shapes get attached to
			// it.
			if (SaySmall != null)
            {
				AddComponent(jaw, SaySmall, "JawFacialExpression.Detect_SaySmall", "Jaw", 1.0f);
			}

			var SayO = AddVisemes("FacialExpression.Detect_Mouth_O_Shape", "SayO-o", 0.082f, "SayO", 1.0f);
			if (SayO != null)
            {
				AddComponent(head, SayO, "FacialExpression.Detect_SayMedium", "SayMedium", 1.0f*0.2f);
				AddComponent(jaw, SayO, "JawFacialExpression.Detect_SayMedium", "Jaw", 1.0f*0.252f);
			}

			var Inside = AddVisemes("FacialExpression.Detect_Mouth_Lower_Inside", "Inside-m", 0.184f, "LowerInside", 1.0f);
			if (Inside != null)
            {
				AddComponent(head, Inside, "FacialExpression.Detect_Mouth_Upper_Inside", "UpperInside", 1.0f);
			}

			var SayMedium = AddVisemes("FacialExpression.Detect_SayMedium", "SayMedium-e", 0.306f, "SayMedium", 1.0f);
			if (SayMedium != null)
            {
				AddComponent(jaw, SayMedium, "JawFacialExpression.Detect_SayMedium", "Jaw", 1.0f);
			}

			var MouthUp = AddVisemes("FacialExpression.Detect_Mouth_UpperLeft_Up", "Mouthup-pf", 0.449f, "UpperLeftUp", 0.5f);
			if (MouthUp != null)
			{
				AddComponent(head, MouthUp, "FacialExpression.Detect_Mouth_UpperRight_Up", "UpperRightUp", 0.5f);
				AddComponent(head, MouthUp, "FacialExpression.Detect_Mouth_Upper_Inside", "UpperInside", 0.4f);
				AddComponent(head, MouthUp, "FacialExpression.Detect_Mouth_Lower_Inside", "LowerInside", 1.0f);
				AddComponent(head, MouthUp, "FacialExpression.Detect_Jaw_Open", "JawOpen", 0.15f);
			}

			var MouthPout = AddVisemes("FacialExpression.Detect_Mouth_Pout", "Pout-u", 0.612f, "Pout", 1.0f);
			if (MouthPout != null)
			{
				AddComponent(head, MouthPout, "FacialExpression.Detect_Nose_Bridge_Left", "NoseLeft", 0.311f);
				AddComponent(head, MouthPout, "FacialExpression.Detect_Nose_Bridge_Right", "NoseRight", 0.311f);
				AddComponent(head, MouthPout, "FacialExpression.Detect_Jaw_Open", "JawOpen", 0.05f);
				AddComponent(head, MouthPout, "FacialExpression.Detect_Cheek_Raiser_Right", "CheekRight", 0.42f);
				AddComponent(head, MouthPout, "FacialExpression.Detect_Cheek_Raiser_Left", "CheekLeft", 0.35f);
			}

			// Here the primary shape peaks at only 0.086, while JawOpen reaches 0.72 and the jaw
			// 0.91.
			var UpperOverturn = AddVisemes("FacialExpression.Detect_Mouth_Upper_Overturn", "SayLarge-a", 0.796f, "upperOverturn", 0.086f);
			if (UpperOverturn != null)
			{
				AddComponent(head, UpperOverturn, "FacialExpression.Detect_Mouth_Lower_Overturn", "LowerOvertrun", 0.38f);
				AddComponent(head, UpperOverturn, "FacialExpression.Detect_Jaw_Open", "JawOpen", 0.72f);
				AddComponent(jaw, UpperOverturn, "JawFacialExpression.Detect_SayLarge", "Jaw", 1.0f*0.91f);
			}

			salsa.UpdateExpressionControllers();
		}

		/// <summary>
		/// Returns the new viseme's Expression so callers can append more shapes to it, or null
		/// when the head lacks the shape. The fresh LipsyncExpression is expected to hold one
		/// component/controller pair, which AddExpression fills.
		/// </summary>
		private Expression AddVisemes(string blendShapeName, string expressionName, float triggerValue, string comName, float maxShapeValue)
        {
			var bindex = head.sharedMesh.GetBlendShapeIndex(blendShapeName);
			if (bindex != -1)
            {
				salsa.visemes.Add(new LipsyncExpression(expressionName, new InspectorControllerHelperData(), 0f, true));
				int num = salsa.visemes.Count - 1;
				salsa.visemes[num].trigger = triggerValue;

				var expData = salsa.visemes[num].expData;
				AddExpression(expData, comName, head, bindex, maxShapeValue);

				return expData;
            }

			return null;
		}

		/// <summary>
		/// Appends a shape from another mesh to a viseme. It is skipped when that mesh is null (the
		/// jaw by default) or has no such shape.
		/// </summary>
		private void AddComponent(SkinnedMeshRenderer meshRenderer, Expression viseme, string blendShapeName, string comName, float maxShapeValue)
        {
			if (meshRenderer == null)
			{
				return;
			}

			var bindex = meshRenderer.sharedMesh.GetBlendShapeIndex(blendShapeName);
			if (bindex != -1)
            {
				// Both lists grow together so that AddExpression's last index points at the
				// matching pair.
				viseme.controllerVars.Add(new InspectorControllerHelperData());
				viseme.components.Add(new ExpressionComponent());
				AddExpression(viseme, comName, meshRenderer, bindex, maxShapeValue);
            }
		}

		/// <summary>
		/// Fills the last component and the controller at the same index, so components and
		/// controllerVars must be the same length. For example, after one AddComponent both hold
		/// two entries and index 1 is set.
		/// </summary>
		private void AddExpression(Expression visemes, string name, SkinnedMeshRenderer meshRenderer, int blendShapeIndex, float maxShapeValue)
        {
			int num = visemes.components.Count - 1;
			visemes.components[num].name = name;
			visemes.components[num].durationOn = 0.08f;
			visemes.components[num].durationOff = 0.06f;
			visemes.components[num].easing = LerpEasings.EasingType.EaseInOutBack;
			visemes.controllerVars[num].smr = meshRenderer;
			visemes.controllerVars[num].blendIndex = blendShapeIndex;
			visemes.controllerVars[num].minShape = 0f;
			visemes.controllerVars[num].maxShape = maxShapeValue;

			lipSyncIndexes.Add(blendShapeIndex);
		}

		/// <summary>
		/// Clear blinking.
		/// </summary>
		public void ClearBlinking()
		{
			// Weights are zeroed before the emoter is destroyed so the eyes don't stay mid-blink.
			if (salsa.emoter != null)
            {
				for (var i = 0; i < blinkIndexes.Count; i++)
				{
					AvatarController.HeadSkinnedMesh.SetBlendShapeWeight(blinkIndexes[i], 0f);
				}
				Destroy(salsa.emoter);
			}
		}

		/// <summary>
		/// Clear lip sync.
		/// </summary>
		public void ClearLipSync()
		{
			// Zeroes every recorded lip shape so the mouth doesn't stay frozen open once Salsa is
			// removed.
			if (salsa != null)
			{
				for (int i = 0; i < lipSyncIndexes.Count; i++)
				{
					AvatarController.HeadSkinnedMesh.SetBlendShapeWeight(lipSyncIndexes[i], 0f);
				}
				Destroy(salsa);
			}
		}

		private void OnEyeTrackingTypeChanged(EyeTrackingType eyeTrackingType)
        {
			// SRanipal types drop the blink emote. Any other type builds a fresh emoter, which
			// adds blinking back when the blink shape exists.
			if (eyeTrackingType == EyeTrackingType.SRanipal || eyeTrackingType == EyeTrackingType.SRanipalForVRM)
            {
				ClearBlinking();
				return;
			}

			ConfigureEmoter();
		}
	}
}
