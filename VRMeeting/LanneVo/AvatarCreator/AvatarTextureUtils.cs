/*
 * Builds new RGB24 avatar textures on the CPU by sampling source textures pixel by pixel and
 * tinting them with the given colours. Each method reads every input with GetPixels, maps each
 * output pixel to a nearest-neighbour index in every mask by its relative position, blends in
 * row-major order, and then uploads the result with SetPixels and Apply. The red channel of each
 * mask is the blend weight, so mask textures work as greyscale weights. Every texture that is
 * passed in must be readable on the CPU, and each call returns a new texture that the caller owns.
 */
using UnityEngine;

namespace LanneVo
{
    namespace AvatarCreator
    {
        public static class AvatarTextureUtils
        {
			/// <summary>
			/// Beard sampling maps the face's relative row v to v*2.0-0.645. The row lands inside
			/// the beard texture only for v in about [0.32, 0.82), so the beard covers only that
			/// band of the face.
			/// </summary>
			private static readonly float BeardTextureSampleScaleX = 1.0f;
			private static readonly float BeardTextureSampleScaleY = 2.0f;
			private static readonly float BeardTextureSampleOffsetX = 0.0f;
			private static readonly float BeardTextureSampleOffsetY = -0.645f;

			/// <summary>
			/// For the right brow, the eyebrow mapping sends relative column u to u*7.6-2.56, so u
			/// in about [0.337, 0.468) falls inside the texture. The left brow mirrors this as 2.48
			/// minus that value, which gives u in about (0.532, 0.663].
			/// </summary>
			private static readonly float EyebrowTextureSampleScaleX = 7.6f;
			private static readonly float EyebrowTextureSampleScaleY = 7.6f;
			private static readonly float EyebrowTextureSampleOffsetX = -2.56f;
			private static readonly float EyebrowTextureSampleOffsetY = -4.98f;
			private static readonly float EyebrowTextureSampleLeftBrowOffsetX = 2.48f;

			/// <summary>
			/// Makeup uses the same mirrored scheme as the eyebrows, but with its own offsets, so
			/// it covers a slightly different band.
			/// </summary>
			private static readonly float MakeupTextureSampleScaleX = 7.6f;
			private static readonly float MakeupTextureSampleScaleY = 7.6f;
			private static readonly float MakeupTextureSampleOffsetX = -2.44f;
			private static readonly float MakeupTextureSampleOffsetY = -4.735f;
			private static readonly float MakeupTextureSampleLeftBrowOffsetX = 2.72f;

            /// <summary>
            /// Tints the eyeball by the mask's red channel: the output is src * lerp(white,
            /// targetColor, r). For example, r=1 gives src*targetColor and r=0 leaves src
            /// unchanged. The mask can have a different resolution from the source, because its
            /// index is scaled.
            /// </summary>
            public static Texture2D GenerateEyeBallTexture(
                Texture2D srcEyeballTexture,
                Texture2D colorMaskTexture,
				Color targetColor)
            {
                // RGB24 drops alpha, and the true argument requests mipmaps, which Apply later
                // fills in.
                Texture2D ret = new Texture2D(
                    srcEyeballTexture.width,
                    srcEyeballTexture.height,
                    TextureFormat.RGB24, true);

                Color[] srcPixels = srcEyeballTexture.GetPixels();
				Color[] dstPixels = colorMaskTexture.GetPixels();
				Color[] colourPixels = new Color[srcEyeballTexture.width * srcEyeballTexture.height];

				for (int i = 0; i < srcEyeballTexture.height; i++)
                {
                    // The row is scaled to the mask's height and truncated. Because i/height is
                    // always below 1, the index stays in range with no bounds check.
                    int pixelDstI = (int)(((float)i / (float)srcEyeballTexture.height) * colorMaskTexture.height);

                    for (int j = 0; j < srcEyeballTexture.width; j++)
                    {
						int pixelDstJ = (int)(((float)j / (float)srcEyeballTexture.width) * colorMaskTexture.width);

						Color srcPixel = srcPixels[srcEyeballTexture.width * i + j];
						Color dstPixel = dstPixels[colorMaskTexture.width * pixelDstI + pixelDstJ];

						// Alpha is multiplied here, but the RGB24 output discards it.
						colourPixels[srcEyeballTexture.width * i + j] = srcPixel * (dstPixel.r * targetColor + (1.0f - dstPixel.r) * Color.white);
					}
                }

                ret.SetPixels(colourPixels);
                ret.Apply();

                return ret;
            }

            /// <summary>
            /// Composites a face texture in a fixed order: skin tint first, then beard, eyebrows,
            /// makeup and lips, each blended over the result so far. Only srcFaceTexture is
            /// required. Each overlay texture may be null, and a null overlay and its colour are
            /// then skipped.
            /// </summary>
            public static Texture2D GenerateFaceTexture(
                Texture2D srcFaceTexture,
                Color skinColor,
                Texture2D beardTexture,
                Color beardColor,
                Texture2D eyebrowTexture,
                Color eyebrowColor,
                Texture2D makeupTexture,
                Color makeupColor,
                Texture2D lipsTexture,
                Color lipsColor,
		        Color hairColor)
            {
				Texture2D ret = new Texture2D(
                    srcFaceTexture.width,
                    srcFaceTexture.height,
                    TextureFormat.RGB24, true);

				// These sample indices are only recomputed while their texture is non-null.
				// Otherwise they stay at 0 and are never read.
				int pixelBeardI = 0;
				int pixelBeardJ = 0;
				int pixelEyebrowI = 0;
				int pixelEyebrowLeftBrowJ = 0;
				int pixelEyebrowRightBrowJ = 0;
				int pixelMakeupI = 0;
				int pixelMakeupLeftBrowJ = 0;
				int pixelMakeupRightBrowJ = 0;
				int pixelLipsI = 0;
				int pixelLipsJ = 0;

				Color[] srcPixels = srcFaceTexture.GetPixels();
				Color[] dstBeardPixels = beardTexture == null ? (Color[])null : beardTexture.GetPixels();
				Color[] dstEyebrowPixels = eyebrowTexture == null ? (Color[])null : eyebrowTexture.GetPixels();
				Color[] dstMakeupPixels = makeupTexture == null ? (Color[])null : makeupTexture.GetPixels();
				Color[] dstLipsPixels = lipsTexture == null ? (Color[])null : lipsTexture.GetPixels();
				Color[] colourPixels = new Color[srcFaceTexture.width * srcFaceTexture.height];

				for (int i = 0; i < srcFaceTexture.height; i++)
                {
					if (beardTexture != null)
					{ 
						// Rows are computed once per output row, and columns once per pixel. A
						// result outside the overlay texture is rejected later by the range
						// checks, not clamped.
						pixelBeardI = (int)(((((float)i) / ((float)srcFaceTexture.height) * BeardTextureSampleScaleY) + BeardTextureSampleOffsetY) * beardTexture.height);
					}

					if (eyebrowTexture != null)
					{ 
						pixelEyebrowI = (int)(((((float)i) / ((float)srcFaceTexture.height) * EyebrowTextureSampleScaleY) + EyebrowTextureSampleOffsetY) * eyebrowTexture.height);
					}

					if (makeupTexture != null)
					{ 
						pixelMakeupI = (int)(((((float)i) / ((float)srcFaceTexture.height) * MakeupTextureSampleScaleY) + MakeupTextureSampleOffsetY) * makeupTexture.height);
					}

					if (lipsTexture != null)
					{
						// Lips are sampled across the whole face with no scale or offset, so that
						// texture is stretched over the full output.
						pixelLipsI = (int)((float)i / ((float)srcFaceTexture.height) * lipsTexture.height);
					}

					for (int j = 0; j < srcFaceTexture.width; j++)
                    {
						if (beardTexture != null)
                        { 
							pixelBeardJ = (int)(((((float)j) / ((float)srcFaceTexture.width) * BeardTextureSampleScaleX) + BeardTextureSampleOffsetX) * beardTexture.width);
            			}

						if (eyebrowTexture != null)
						{ 
							// The left-brow column is the right-brow coordinate reflected about
							// the offset, which lets one brow image serve both sides.
							pixelEyebrowLeftBrowJ = (int)((EyebrowTextureSampleLeftBrowOffsetX - ((((float)j) / ((float)srcFaceTexture.width) * EyebrowTextureSampleScaleX) + EyebrowTextureSampleOffsetX)) * eyebrowTexture.width);
							pixelEyebrowRightBrowJ = (int)(((((float)j) / ((float)srcFaceTexture.width) * EyebrowTextureSampleScaleX) + EyebrowTextureSampleOffsetX) * eyebrowTexture.width);
						}

						if (makeupTexture != null)
						{ 
							pixelMakeupLeftBrowJ = (int)((MakeupTextureSampleLeftBrowOffsetX - ((((float)j) / ((float)srcFaceTexture.width) * MakeupTextureSampleScaleX) + MakeupTextureSampleOffsetX)) * makeupTexture.width);
							pixelMakeupRightBrowJ = (int)(((((float)j) / ((float)srcFaceTexture.width) * MakeupTextureSampleScaleX) + MakeupTextureSampleOffsetX) * makeupTexture.width);
						}

						if (lipsTexture != null)
						{
							pixelLipsJ = (int)((float)j / ((float)srcFaceTexture.width) * lipsTexture.width);
						}


						Color srcPixel = srcPixels[srcFaceTexture.width * i + j];

						// The skin colour multiplies every pixel before any overlay, so overlays
						// replace rather than multiply the skin tone where their weight is 1.
						srcPixel *= skinColor;

						if (beardTexture != null &&
                            pixelBeardJ >= 0 && pixelBeardJ < beardTexture.width &&
                            pixelBeardI >= 0 && pixelBeardI < beardTexture.height)
                        {
                            Color dstPixel = dstBeardPixels[beardTexture.width * pixelBeardI + pixelBeardJ];

							float val = dstPixel.r;

                            Color finalBeardColor = beardColor;
                            // This is a linear blend toward beardColor by the mask's red value: a
                            // weight of 0.5 gives half the tinted skin plus half the beard colour.
                            srcPixel = srcPixel * (1.0f - val) + finalBeardColor * val;
                        }

						if (eyebrowTexture != null)
						{
							// Black defaults give an out-of-range brow zero weight. Since the two
							// brow bands do not overlap, at most one sample contributes, and the
							// summed weight stays within the mask's range.
							Color dstLeftBrowPixel = Color.black;
							Color dstRightBrowPixel = Color.black;

							if (pixelEyebrowLeftBrowJ >= 0 && pixelEyebrowLeftBrowJ < eyebrowTexture.width &&
								pixelEyebrowI >= 0 && pixelEyebrowI < eyebrowTexture.height)
							{
								dstLeftBrowPixel = dstEyebrowPixels[eyebrowTexture.width * pixelEyebrowI + pixelEyebrowLeftBrowJ];
							}

							if (pixelEyebrowRightBrowJ >= 0 && pixelEyebrowRightBrowJ < eyebrowTexture.width &&
								pixelEyebrowI >= 0 && pixelEyebrowI < eyebrowTexture.height)
							{
								dstRightBrowPixel = dstEyebrowPixels[eyebrowTexture.width * pixelEyebrowI + pixelEyebrowRightBrowJ];
							}

							float val = dstLeftBrowPixel.r + dstRightBrowPixel.r;

							srcPixel = srcPixel * (1.0f - val) + eyebrowColor * val;
						}

						if (makeupTexture != null)
						{
							// Makeup reuses the eyebrow blend, with its own texture and its own
							// colour.
							Color dstLeftBrowPixel = Color.black;
							Color dstRightBrowPixel = Color.black;

							if (pixelMakeupLeftBrowJ >= 0 && pixelMakeupLeftBrowJ < makeupTexture.width &&
								pixelMakeupI >= 0 && pixelMakeupI < makeupTexture.height)
							{
								dstLeftBrowPixel = dstMakeupPixels[makeupTexture.width * pixelMakeupI + pixelMakeupLeftBrowJ];
							}

							if (pixelMakeupRightBrowJ >= 0 && pixelMakeupRightBrowJ < makeupTexture.width &&
								pixelMakeupI >= 0 && pixelMakeupI < makeupTexture.height)
							{
								dstRightBrowPixel = dstMakeupPixels[makeupTexture.width * pixelMakeupI + pixelMakeupRightBrowJ];
							}

							float val = dstLeftBrowPixel.r + dstRightBrowPixel.r;

							srcPixel = srcPixel * (1.0f - val) + makeupColor * val;
						}

						if (lipsTexture != null &&
							pixelLipsJ >= 0 && pixelLipsJ < lipsTexture.width &&
							pixelLipsI >= 0 && pixelLipsI < lipsTexture.height)
						{
							Color dstPixel = dstLipsPixels[lipsTexture.width * pixelLipsI + pixelLipsJ];

							// Red drives the lip tint as a multiplier. Green, scaled by
							// hairColor.a, blends toward hairColor. For example, green=1 with
							// hairColor.a=1 yields exactly hairColor, and hairColor.a=0 disables
							// that term.
							float lipsVal = dstPixel.r;
							float teethVal = dstPixel.g;
							srcPixel = (lipsColor * lipsVal + Color.white * (1.0f - lipsVal)) * srcPixel * (1 - teethVal * hairColor.a) + hairColor * teethVal * hairColor.a;
						}
						

						colourPixels[srcFaceTexture.width * i + j] = srcPixel;
					}
                }

                ret.SetPixels(colourPixels);
                ret.Apply();

                return ret;
            }

            /// <summary>
            /// Tints an albedo map with an optional skin mask and an optional colour mask. When a
            /// pattern map is also given, the colour mask blends in the tiled pattern instead of
            /// partColor. A null albedo map logs an error and returns null, while the other
            /// textures may be null.
            /// </summary>
            public static Texture2D GenerateBodyPartTexture(
                Texture2D srcAlbedoMap,
                Texture2D skinMask,
                Texture2D colorMask,
                Texture2D patternMap,
                Color skinColor,
                Color partColor)
            {
                if (srcAlbedoMap == null)
                {
                    Debug.LogError("[AvatarTextureUtils::GenerateBodyPartTexture] Source albedo map is null. Return null.");
                    return null;
                }

                Texture2D ret = new Texture2D(
                    srcAlbedoMap.width,
                    srcAlbedoMap.height,
                    TextureFormat.RGB24, true);

                int pixelSkinI = 0;
                int pixelSkinJ = 0;
                int pixelColorI = 0;
                int pixelColorJ = 0;
                int pixelPatternI = 0;
                int pixelPatternJ = 0;

                // The pattern repeats 10 times across each axis, because its index is scaled past
                // the texture size and then wrapped.
                float patternScaleX = 10.0f;

                Color[] srcPixels = srcAlbedoMap.GetPixels();
                Color[] dstSkinPixels = skinMask == null ? (Color[])null : skinMask.GetPixels();
                Color[] dstColorPixels = colorMask == null ? (Color[])null : colorMask.GetPixels();
                Color[] dstPatternPixels = patternMap == null ? (Color[])null : patternMap.GetPixels();
                Color[] colourPixels = new Color[srcAlbedoMap.width * srcAlbedoMap.height];

                for (int i = 0; i < srcAlbedoMap.height; i++)
                {
                    if (skinMask != null)
                    {
                        // Skin and colour mask indices are plain proportional scales, so they
                        // always stay within their texture.
                        pixelSkinI = (int)(((float)i / (float)(srcAlbedoMap.height)) * skinMask.height);
                    }

                    if (colorMask != null)
                    {
                        pixelColorI = (int)(((float)i / (float)(srcAlbedoMap.height)) * colorMask.height);
                    }

                    if (patternMap != null)
                    {
                        // The pattern row can reach up to 10 times the height here. It is wrapped
                        // with modulo only inside the colour-and-pattern branch below.
                        pixelPatternI = (int)(((float)i / (float)(srcAlbedoMap.height)) * patternScaleX * patternMap.height);
                    }

                    for (int j = 0; j < srcAlbedoMap.width; j++)
                    {
                        if (skinMask != null)
                        {
                            pixelSkinJ = (int)(((float)j / (float)(srcAlbedoMap.width)) * skinMask.width);
                        }

                        if (colorMask != null)
                        {
                            pixelColorJ = (int)(((float)j / (float)(srcAlbedoMap.width)) * colorMask.width);
                        }

                        if (patternMap != null)
                        {
                            pixelPatternJ = (int)(((float)j / (float)(srcAlbedoMap.width)) * patternScaleX * patternMap.width);
                        }

                        Color srcPixel = srcPixels[srcAlbedoMap.width * i + j];

                        if (skinMask != null)
                        {
                            Color dstPixel = dstSkinPixels[skinMask.width * pixelSkinI + pixelSkinJ];

                            float val = dstPixel.r;
                            // The skin mask's red value lerps from white to skinColor, so unmasked
                            // areas keep the original albedo.
                            Color finalSkinColor = Color.white * (1.0f - val) + skinColor * val;

                            srcPixel *= finalSkinColor;
                        }


                        // partColor applies only when there is no pattern map.
                        if (colorMask != null && patternMap == null)
                        {
                            Color dstPixel = dstColorPixels[colorMask.width * pixelColorI + pixelColorJ];

                            float val = dstPixel.r;

                            Color finalPartColor = Color.white * (1.0f - val) + partColor * val;
                            srcPixel *= finalPartColor;
                        }

                        if (colorMask != null && patternMap != null)
                        { 
                            Color dstColorPixel = dstColorPixels[colorMask.width * pixelColorI + pixelColorJ];

                            float val = dstColorPixel.r;

                            // Modulo wraps the enlarged indices into the texture. For example,
                            // with a pattern width of 64 and a scaled column of 200, the column
                            // used is 8. The indices are non-negative, so the modulo never yields
                            // a negative index.
                            pixelPatternJ = pixelPatternJ % patternMap.width;
                            pixelPatternI = pixelPatternI % patternMap.height;
                            Color dstPatternPixel = dstPatternPixels[patternMap.width * pixelPatternI + pixelPatternJ];


                            // The pattern pixel takes the place of partColor as the tint, weighted
                            // by the colour mask's red value.
                            Color finalPartColor = Color.white * (1.0f - val) + dstPatternPixel * val;
                            srcPixel *= finalPartColor;
                        }

                        colourPixels[srcAlbedoMap.width * i + j] = srcPixel;
                    }
                }

                // Apply uploads the pixels to the GPU and builds the requested mipmaps.
                ret.SetPixels(colourPixels);
                ret.Apply();
                return ret;
            }
        }
    }
}
