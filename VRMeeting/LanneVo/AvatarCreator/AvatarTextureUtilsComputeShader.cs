/*
 * Builds avatar textures on the GPU. Each public method takes a source texture plus optional layer
 * textures and colors, and binds them to a compute shader that is loaded from Resources on first
 * use. It then runs that shader's CSMain kernel into a temporary render texture the size of the
 * source and copies the output into a new Texture2D. Any missing layer is replaced by one shared
 * 1x1 placeholder whose reported size is 0 x 0. The face path also sends fixed scale and offset
 * pairs for the beard, eyebrow and makeup layers. The body-part path sends three mask, pattern and
 * color sets plus a skin mask.
 */
using UnityEngine;

namespace LanneVo.AvatarCreator
{
    /// <summary>
    /// Texture utils for avatar generation. 
    /// </summary>
    public static class AvatarTextureUtilsComputeShader
    {
        /*******************     FOR FACIAL TEXTURE    *******************/
        private static readonly float BeardTextureSampleScaleX = 1.0f;
        /// <summary>
        /// The beard scale and offset pairs are sent to the face shader unchanged on every call, as
        /// two-element arrays with X first. The beard is the only layer whose X and Y scales differ
        /// (1.0 versus 2.0).
        /// </summary>
        private static readonly float BeardTextureSampleScaleY = 2.0f;
        private static readonly float BeardTextureSampleOffsetX = 0.0f;
        private static readonly float BeardTextureSampleOffsetY = -0.645f;

        /// <summary>
        /// Eyebrow and makeup use the same 7.6 scale on both axes and differ only in their offsets:
        /// -2.56, -4.98 here versus -2.44, -4.735 for makeup.
        /// </summary>
        private static readonly float EyebrowTextureSampleScaleX = 7.6f;
        private static readonly float EyebrowTextureSampleScaleY = 7.6f;
        private static readonly float EyebrowTextureSampleOffsetX = -2.56f;
        private static readonly float EyebrowTextureSampleOffsetY = -4.98f;

        /// <summary>
        /// For additional scaling of human size, while keeping half eyebrow pattern at the same place. 
        /// </summary>
        private static readonly float EyebrowTextureSampleLeftBrowOffsetX = 2.48f; // sampleScaleU * sampleOffsetU + sampleScaleU * eyebrowTextureSampleLeftBrowOffsetX = 0

        /// <summary>
        /// The makeup constants reach the shader the same way as the eyebrow ones, including their
        /// own left-side X offset. They go through makeupTextureSampleScale,
        /// makeupTextureSampleOffset and makeupTextureSampleLeftBrowOffsetX.
        /// </summary>
        private static readonly float MakeupTextureSampleScaleX = 7.6f;
        private static readonly float MakeupTextureSampleScaleY = 7.6f;
        private static readonly float MakeupTextureSampleOffsetX = -2.44f;
        private static readonly float MakeupTextureSampleOffsetY = -4.735f;

        /// <summary>
        /// For additional scaling of human size, while keeping half makeup pattern at the same place. 
        /// </summary>
        private static readonly float MakeupTextureSampleLeftBrowOffsetX = 2.72f;

        // If there is no facial hair in the component texture, set 'emptyTexture'
        private static Texture2D emptyTexture = new Texture2D(1, 1);

        /// <summary>
        /// Both shader fields stay null until the first call of the method that needs them, then
        /// remain cached here. Each method loads and uses only its own shader.
        /// </summary>
        private static ComputeShader bodyPartComputeShader;
        private static ComputeShader faceComputeShader;
        
        /// <summary>
        /// Generate the face texture in render thread <Graphics>. Caller should make a next call in graphic thread!!
        /// </summary>
        /// <param name="srcFaceTexture">Source face texture</param>
        /// <param name="skinColor">Skin color</param>
        /// <param name="beardTexture">Beard Texture</param>
        /// <param name="beardColor">Beard color</param>
        /// <param name="eyebrowTexture">Eyebrow texture</param>
        /// <param name="eyebrowColor">Eyebrow color</param>
        /// <param name="makeupTexture">Makeup texture</param>
        /// <param name="makeupColor">Makeup color</param>
        /// <param name="lipsTexture">Lips texture</param>
        /// <param name="lipsColor">Lips color</param>
        /// <param name="hairColor">Hair color</param>
        /// <returns></returns>
        public static Texture2D GenerateFaceTexture(Texture2D srcFaceTexture,
                                                    Color skinColor,
                                                    Texture2D beardTexture, Color beardColor,
                                                    Texture2D eyebrowTexture, Color eyebrowColor,
                                                    Texture2D makeupTexture, Color makeupColor,
                                                    Texture2D lipsTexture, Color lipsColor,
                                                    Color hairColor)
        {
            // A null source ends the call before any GPU work, because the source alone sets the
            // output size and the dispatch grid. Callers must handle the null return.
            if (srcFaceTexture == null)
            {
                Debug.LogError("[AvatarTextureUtils::GenerateFaceTexture] Source face texture is null. Return null.");
                return null;
            }
            
            if(faceComputeShader == null)
            {
                // The path is relative to a Resources folder. The load runs at most once while the
                // field stays non-null.
                faceComputeShader = Resources.Load<ComputeShader>("ComputeShader/FaceTextureCreation");
            }
            
            //create a render texture to store results
            var temporaryRT = RenderTexture.GetTemporary(srcFaceTexture.width, srcFaceTexture.height, 0, RenderTextureFormat.ARGB32);
            // Random write must be enabled before Create so the kernel can write into this texture
            // as an unordered-access target. The flag only takes effect when the texture is
            // created.
            temporaryRT.enableRandomWrite = true;
            temporaryRT.Create();
            // The kernel index is looked up by name on each call and used for every SetTexture
            // below, because texture bindings are tied to a kernel index.
            int kernel = faceComputeShader.FindKernel("CSMain");

            //send data to shader
            faceComputeShader.SetTexture(kernel, "result", temporaryRT);
            // Only the source width is sent as resultSize, while the render texture itself takes
            // both width and height from the source.
            faceComputeShader.SetInt("resultSize", srcFaceTexture.width);
            
            faceComputeShader.SetTexture(kernel, "srcFaceTexture", srcFaceTexture);
            faceComputeShader.SetInt("srcFaceTextureW", srcFaceTexture.width);
            faceComputeShader.SetInt("srcFaceTextureH", srcFaceTexture.height);
            
            // Every optional layer follows the same rule: a missing texture is swapped for the
            // shared emptyTexture so the slot is always bound, and its width and height are sent
            // as 0. For example, a null beardTexture gives beardTextureW = 0 and beardTextureH =
            // 0.
            faceComputeShader.SetTexture(kernel, "beardTexture", beardTexture != null ? beardTexture : emptyTexture);
            faceComputeShader.SetInt("beardTextureW", beardTexture != null ? beardTexture.width : 0);
            faceComputeShader.SetInt("beardTextureH", beardTexture != null ? beardTexture.height : 0);
            
            faceComputeShader.SetTexture(kernel, "eyebrowTexture", eyebrowTexture != null ? eyebrowTexture : emptyTexture);
            faceComputeShader.SetInt("eyebrowTextureW", eyebrowTexture != null ? eyebrowTexture.width : 0);
            faceComputeShader.SetInt("eyebrowTextureH", eyebrowTexture != null ? eyebrowTexture.height : 0);
            
            faceComputeShader.SetTexture(kernel, "makeupTexture", makeupTexture != null ? makeupTexture : emptyTexture);
            faceComputeShader.SetInt("makeupTextureW", makeupTexture != null ? makeupTexture.width : 0);
            faceComputeShader.SetInt("makeupTextureH", makeupTexture != null ? makeupTexture.height : 0);
            
            faceComputeShader.SetTexture(kernel, "lipsTexture", lipsTexture != null ? lipsTexture : emptyTexture);
            faceComputeShader.SetInt("lipsTextureW", lipsTexture != null ? lipsTexture.width : 0);
            faceComputeShader.SetInt("lipsTextureH", lipsTexture != null ? lipsTexture.height : 0);

            // Colors are sent as four floats in r, g, b, a order, so Color(1, 0.5, 0, 1) arrives
            // as {1, 0.5, 0, 1}. hairColor is sent even though no hair texture is bound.
            faceComputeShader.SetFloats("skinColor", new float[] { skinColor.r, skinColor.g, skinColor.b, skinColor.a });
            faceComputeShader.SetFloats("beardColor", new float[] { beardColor.r, beardColor.g, beardColor.b, beardColor.a });
            faceComputeShader.SetFloats("eyebrowColor", new float[] { eyebrowColor.r, eyebrowColor.g, eyebrowColor.b, eyebrowColor.a });
            faceComputeShader.SetFloats("makeupColor", new float[] { makeupColor.r, makeupColor.g, makeupColor.b, makeupColor.a });
            faceComputeShader.SetFloats("lipsColor", new float[] { lipsColor.r, lipsColor.g, lipsColor.b, lipsColor.a });
            faceComputeShader.SetFloats("hairColor", new float[] { hairColor.r, hairColor.g, hairColor.b, hairColor.a });

            // The scale and offset arrays are built from the fixed fields above. The left-side X
            // offsets are sent as single floats rather than pairs.
            faceComputeShader.SetFloats("beardTextureSampleScale", new float[] { BeardTextureSampleScaleX, BeardTextureSampleScaleY });
            faceComputeShader.SetFloats("beardTextureSampleOffset", new float[] { BeardTextureSampleOffsetX, BeardTextureSampleOffsetY });
            faceComputeShader.SetFloats("eyebrowTextureSampleScale", new float[] { EyebrowTextureSampleScaleX, EyebrowTextureSampleScaleY });
            faceComputeShader.SetFloats("eyebrowTextureSampleOffset", new float[] { EyebrowTextureSampleOffsetX, EyebrowTextureSampleOffsetY });
            faceComputeShader.SetFloat("eyebrowTextureSampleLeftBrowOffsetX", EyebrowTextureSampleLeftBrowOffsetX);
            
            faceComputeShader.SetFloats("makeupTextureSampleScale", new float[] { MakeupTextureSampleScaleX, MakeupTextureSampleScaleY });
            faceComputeShader.SetFloats("makeupTextureSampleOffset", new float[] { MakeupTextureSampleOffsetX, MakeupTextureSampleOffsetY });
            faceComputeShader.SetFloat("makeupTextureSampleLeftBrowOffsetX", MakeupTextureSampleLeftBrowOffsetX);
            
            //dispatch shader
            faceComputeShader.Dispatch(kernel, srcFaceTexture.width / 8, srcFaceTexture.height / 8, 1);

            // The dispatch above divides each axis by 8 using integer division, so a 1024 x 512
            // source gives 128 x 64 thread groups. The active render texture is saved here so
            // ReadPixels can read from temporaryRT and the earlier target can be restored
            // afterwards.
            var previousActive = RenderTexture.active;
            RenderTexture.active = temporaryRT;

            // A new Texture2D is created on every call and handed to the caller, who owns it. Its
            // size matches the render texture, not any of the layer textures.
            Texture2D result = new Texture2D(temporaryRT.width, temporaryRT.height);
            // ReadPixels copies from whichever render texture is active into this CPU-side
            // texture, which is why active was switched first. Apply then uploads those pixels to
            // the GPU so the texture can be used for rendering.
            result.ReadPixels(new Rect(0, 0, temporaryRT.width, temporaryRT.height), 0, 0);
            result.Apply();

            // Restoring the previous active target before the release leaves global render state
            // as the caller had it. ReleaseTemporary then returns temporaryRT to Unity's pool, so
            // it must not be used after this point.
            RenderTexture.active = previousActive;
            RenderTexture.ReleaseTemporary(temporaryRT);
            return result;
        }

        /// <summary>
        /// Generate the body-part texture in render thread <Graphics>. Caller should make a next call in graphic thread!!
        /// </summary>
        /// <param name="srcAlbedoMap">Source body-part albedo texture</param>
        /// <param name="skinMask">Skin mask texture</param>
        /// <param name="colorMask1">Color mask #1 texture</param>
        /// <param name="patternMap1">Pattern map #1 texture</param>
        /// <param name="partColor1">Body part color #1</param>
        /// <param name="colorMask2">Color mask #2 texture</param>
        /// <param name="patternMap2">Pattern map #2 texture</param>
        /// <param name="partColor2">Body part color #2</param>
        /// <param name="colorMask3">Color mask #3 texture</param>
        /// <param name="patternMap3">Pattern map #3 texture</param>
        /// <param name="partColor3">Body part color #3</param>
        /// <param name="skinColor">Skin color</param>
        /// <returns></returns>
        public static Texture2D GenerateBodyPartTexture(Texture2D srcAlbedoMap, 
                                                        Texture2D skinMask, 
                                                        Texture2D colorMask1, Texture2D patternMap1, Color partColor1,
                                                        Texture2D colorMask2, Texture2D patternMap2, Color partColor2,
                                                        Texture2D colorMask3, Texture2D patternMap3, Color partColor3,
                                                        Color skinColor)
        {
            // Check input texture
            if (srcAlbedoMap == null)
            {
                // This is the same early exit as the face path: without the albedo map there is no
                // output size or dispatch grid, so the method returns null.
                Debug.LogError("[AvatarTextureUtils::GenerateBodyPartTexture] Source albedo map is null. Return null.");
                return null;
            }
            
            if(bodyPartComputeShader == null)
            {
                // The body-part shader is loaded once and cached separately from the face shader,
                // so one method never triggers loading the other's shader.
                bodyPartComputeShader = Resources.Load<ComputeShader>("ComputeShader/BodyPartTextureCreation");
            }
            
            //create a render texture to store results
            var temporaryRT = RenderTexture.GetTemporary(srcAlbedoMap.width, srcAlbedoMap.height, 0, RenderTextureFormat.ARGB32);
            temporaryRT.enableRandomWrite = true;
            temporaryRT.Create();
            int kernel = bodyPartComputeShader.FindKernel("CSMain");

            //send data to shader
            bodyPartComputeShader.SetTexture(kernel, "result", temporaryRT);
            // As on the face path, only the width is sent as resultSize. The albedo map's width
            // and height also size the render texture and the dispatch.
            bodyPartComputeShader.SetInt("resultSize", srcAlbedoMap.width);
            
            bodyPartComputeShader.SetTexture(kernel, "srcAlbedoMap", srcAlbedoMap);
            bodyPartComputeShader.SetInt("srcAlbedoMapW", srcAlbedoMap.width);
            bodyPartComputeShader.SetInt("srcAlbedoMapH", srcAlbedoMap.height);

            // The skin mask, the three color masks and the three pattern maps follow the same
            // placeholder rule as the face layers. A missing map becomes emptyTexture with a 0 x 0
            // size, so each slot is always bound.
            bodyPartComputeShader.SetTexture(kernel, "skinMask", skinMask != null ? skinMask : emptyTexture);
            bodyPartComputeShader.SetInt("skinMaskW", skinMask != null ? skinMask.width : 0);
            bodyPartComputeShader.SetInt("skinMaskH", skinMask != null ? skinMask.height : 0);
            
            bodyPartComputeShader.SetTexture(kernel, "colorMask1", colorMask1 != null ? colorMask1 : emptyTexture);
            bodyPartComputeShader.SetInt("colorMask1W", colorMask1 != null ? colorMask1.width : 0);
            bodyPartComputeShader.SetInt("colorMask1H", colorMask1 != null ? colorMask1.height : 0);

            bodyPartComputeShader.SetTexture(kernel, "colorMask2", colorMask2 != null ? colorMask2 : emptyTexture);
            bodyPartComputeShader.SetInt("colorMask2W", colorMask2 != null ? colorMask2.width : 0);
            bodyPartComputeShader.SetInt("colorMask2H", colorMask2 != null ? colorMask2.height : 0);

            bodyPartComputeShader.SetTexture(kernel, "colorMask3", colorMask3 != null ? colorMask3 : emptyTexture);
            bodyPartComputeShader.SetInt("colorMask3W", colorMask3 != null ? colorMask3.width : 0);
            bodyPartComputeShader.SetInt("colorMask3H", colorMask3 != null ? colorMask3.height : 0);

            bodyPartComputeShader.SetTexture(kernel, "patternMap1", patternMap1 != null ? patternMap1 : emptyTexture);
            bodyPartComputeShader.SetInt("patternMap1W", patternMap1 != null ? patternMap1.width : 0);
            bodyPartComputeShader.SetInt("patternMap1H", patternMap1 != null ? patternMap1.height : 0);

            bodyPartComputeShader.SetTexture(kernel, "patternMap2", patternMap2 != null ? patternMap2 : emptyTexture);
            bodyPartComputeShader.SetInt("patternMap2W", patternMap2 != null ? patternMap2.width : 0);
            bodyPartComputeShader.SetInt("patternMap2H", patternMap2 != null ? patternMap2.height : 0);

            bodyPartComputeShader.SetTexture(kernel, "patternMap3", patternMap3 != null ? patternMap3 : emptyTexture);
            bodyPartComputeShader.SetInt("patternMap3W", patternMap3 != null ? patternMap3.width : 0);
            bodyPartComputeShader.SetInt("patternMap3H", patternMap3 != null ? patternMap3.height : 0);

            // Each part color is sent in r, g, b, a order under the name with the same index as
            // its color mask and pattern map, for example partColor2 alongside colorMask2 and
            // patternMap2.
            bodyPartComputeShader.SetFloats("partColor1", new float[] { partColor1.r, partColor1.g, partColor1.b, partColor1.a });
            bodyPartComputeShader.SetFloats("partColor2", new float[] { partColor2.r, partColor2.g, partColor2.b, partColor2.a });
            bodyPartComputeShader.SetFloats("partColor3", new float[] { partColor3.r, partColor3.g, partColor3.b, partColor3.a });
            bodyPartComputeShader.SetFloats("skinColor", new float[] { skinColor.r, skinColor.g, skinColor.b, skinColor.a });

            //dispatch shader
            bodyPartComputeShader.Dispatch(kernel, srcAlbedoMap.width / 8, srcAlbedoMap.height / 8, 1);

            // As on the face path, the dispatch above used the albedo size divided by 8 on each
            // axis, for example 512 x 512 gives 64 x 64 groups. The active target is switched here
            // so the result can be read back, then restored afterwards.
            var previousActive = RenderTexture.active;
            RenderTexture.active = temporaryRT;

            // The caller owns the returned texture. It matches the albedo map in size, and Apply
            // pushes the read-back pixels to the GPU.
            Texture2D result = new Texture2D(temporaryRT.width, temporaryRT.height);
            result.ReadPixels(new Rect(0, 0, temporaryRT.width, temporaryRT.height), 0, 0);
            result.Apply();

            RenderTexture.active = previousActive;
            RenderTexture.ReleaseTemporary(temporaryRT);
            return result;
        }
        
        /// <summary>
        /// Logs the size of the given render texture, then copies that many pixels from the
        /// currently active render target into a new ARGB32 texture without mipmaps. It writes the
        /// PNG-encoded bytes to a file named __Output.jpg in the working directory.
        /// </summary>
        private static void DebugSaveImageFile(RenderTexture resultTexture)
        {
            Debug.Log("DebugSaveImageFile: " + resultTexture.width + " x " + resultTexture.height);

            //copy the result RenderTexture to a 2D one (this step may be skipped)
            Texture2D result2d = new Texture2D(resultTexture.width, resultTexture.height, TextureFormat.ARGB32, false);
            result2d.ReadPixels(new Rect(0, 0, resultTexture.width, resultTexture.height), 0, 0);

            //debug save to PNG
            System.IO.File.WriteAllBytes("__Output.jpg", result2d.EncodeToPNG());
        }
    }
}
