/*
 * Voice activity detector that takes blocks of samples and returns one speech or non-speech
 * decision per block. Each call windows the newest samples and takes an FFT magnitude spectrum of
 * a 500–4000 Hz band. The spectrum is stored in a circular buffer of R frames, and a second FFT
 * along time gives the power of slow 1–4 Hz modulations as the feature. After a warm-up, this
 * feature is compared with an adaptive threshold built from running Gaussian statistics of speech,
 * noise and transition frames. A four-state machine then rewrites short runs, and a delay line and
 * a short hangover smooth the output.
 */
using System;
using System.Collections.Generic;

using NAudio.Dsp;

namespace libvad
{
    public class VAD
    {
        private int sampleRate;
        private int hopSize;

        private int windowSize;
        private int nfft;
        private int nfft2;
        /// <summary>
        /// R is the number of hop frames in the long window: frames per second times
        /// longWindowLength.
        /// </summary>
        private int R;

        /// <summary>
        /// Length in frames of the output delay line, and the number of agreeing frames needed
        /// before a state change is confirmed.
        /// </summary>
        private int minimumInterval;

        private int lowFreqIndex;
        private int highFreqIndex;

        private int lowModulationIndex;
        private int highModulationIndex;

        /// <summary>
        /// Frames seen so far; it stops counting shortly after the warm-up ends.
        /// </summary>
        private int counter;

        private int numberOfSN;
        private int numberOfN;
        private int numberOfHangover;

        private int initialSteps;

        /// <summary>
        /// Running means and running sums of squared deviations, not yet divided, for speech, noise
        /// and pending-transition (hangover) frames. The numberOf* fields are their counts.
        /// </summary>
        private float meanOfSN;
        private float varOfSN;
        private float meanOfN;
        private float varOfN;
        private float meanOfHangover;
        private float varOfHangover;

        private enum VADStates { Absent, Absent2Present, Present2Absent, Present };
        private VADStates vadState;
        private float[,] spectrumBuffer;
        private int spectrumBufferPos;

        private float[] spectrumWindow;
        private float[] modulationWindow;

        /// <summary>
        /// Delay line of minimumInterval decisions. Transitions rewrite its newest entries before
        /// the oldest is emitted.
        /// </summary>
        private List<bool> outputCache;

        private RingBuf samplesBuffer;

        private Complex[] spectrum;
        private Complex[] modulationSpectrum;

        private float avgThresh;
        private float voiceChunkMax;
        /// <summary>
        /// Ratio of emitted voiced to unvoiced frames. It starts at 1 and is recomputed only once
        /// both classes have more than one sample.
        /// </summary>
        private float speechRatio = 1.0f;

        private float initNoisePower;

        private int hangoverCounter;
        private bool prevEstimation;
        private int totalVoices;
        private int totalUnvoices;

        /// <summary>
        /// Fixed-size sliding window over the most recent samples, with the newest at the end.
        /// </summary>
        private class RingBuf
        {
            private float[] _buf;
            private int size;

            public RingBuf(int size)
            {
                this.size = size;
                _buf = new float[size];
            }

            public void push(float[] x)
            {
                // Offsets are in bytes, hence the sizeof(float) factors. A block at least as long
                // as the window replaces it with the block's last size samples. Otherwise the old
                // contents shift left and the block fills the tail. Example: size 320 and a
                // 160-sample block keep old samples 160–319 and then append the new 160.
                if (x.Length >= size)
                    Buffer.BlockCopy(x, (x.Length - size) * sizeof(float), _buf, 0, size * sizeof(float));
                else
                {
                    Buffer.BlockCopy(_buf, x.Length * sizeof(float), _buf, 0, (size - x.Length) * sizeof(float));
                    Buffer.BlockCopy(x, 0, _buf, (size - x.Length) * sizeof(float), x.Length * sizeof(float));
                }
            }

            public float[] buf
            {
                get { return _buf; }
            }
        }

        public VAD(int sampleRate, int hopSize, float shortWindwLength = 0.02f, float longWindowLength = 1.0f, float minimumInterval = 0.5f)
        {
            this.sampleRate = sampleRate;
            this.hopSize = hopSize;

            // Example: 16000 Hz and 0.02 s give windowSize 320 and nfft 512, the next power of
            // two.
            windowSize = (int)(sampleRate * shortWindwLength);
            nfft = 1;
            while (nfft < windowSize)
                nfft <<= 1;

            // Integer frames per second. Example: 16000 Hz and hopSize 160 give 100, so R = 100
            // for a 1 s window and nfft2 = 128.
            int outputRatePerSecond = (int)sampleRate / hopSize;
            R = (int)Math.Round(outputRatePerSecond * longWindowLength);
            nfft2 = 1;
            while (nfft2 < R)
                nfft2 <<= 1;

            this.minimumInterval = (int)Math.Round(outputRatePerSecond * minimumInterval);

            // Warm-up covers a full long window, the frames needed to fill the short window, and
            // half a second more; with the figures above, 100 + 2 + 50 = 152 frames.
            initialSteps = R + windowSize / hopSize + (int)(0.5 * outputRatePerSecond);

            spectrumWindow = new float[windowSize];
            Hamming(spectrumWindow);
            modulationWindow = new float[R];
            Hamming(modulationWindow);

            // The bin for frequency f is f / sampleRate * nfft. At 16000 Hz and nfft 512 the band
            // is bins 16 to 128, since the upper index is exclusive.
            lowFreqIndex = (int)Math.Round(500.0f / sampleRate * nfft);
            highFreqIndex = (int)Math.Round(4000.0f / sampleRate * nfft) + 1;

            // The same mapping on the frame rate. At 100 frames/s and nfft2 128, 1 Hz rounds to
            // bin 1 and is raised to 2, and 4 Hz is bin 5, so bins 2 to 5 are summed.
            lowModulationIndex = Math.Max(2, (int)Math.Round(1.0f / outputRatePerSecond * nfft2));
            highModulationIndex = (int)Math.Round(4.0f / outputRatePerSecond * nfft2) + 1;

            // One row per band bin and one column per frame. Column spectrumBufferPos is the next
            // to be overwritten, so it holds the oldest frame.
            spectrumBuffer = new float[highFreqIndex - lowFreqIndex, R];

            // Pre-filled with false, so the first minimumInterval outputs are non-speech.
            outputCache = new List<bool>(this.minimumInterval);
            for (int i = 0; i < this.minimumInterval; ++i)
                outputCache.Add(false);

            samplesBuffer = new RingBuf(windowSize);

            spectrum = new Complex[nfft];
            modulationSpectrum = new Complex[nfft2];
        }

        /// <summary>
        /// Warm-up length in seconds; with the example figures, 152 * 160 / 16000 = 1.52 s.
        /// </summary>
        public float initializationTime => (float)initialSteps * hopSize / sampleRate;
        public int initializationSteps => initialSteps;
        /// <summary>
        /// Latency is half the long window plus the delay line. Example: (50 + 50) * 160 / 16000 =
        /// 1 s with minimumInterval 50.
        /// </summary>
        public float latencyTime => (R * 0.5f + minimumInterval) * hopSize / sampleRate;
        public float latencySteps => R / 2 + minimumInterval;

        private float GetRawPower()
        {
            float raw_power = 0;
            // Reads the frame R/2 behind the write position, the centre of the long window,
            // wrapping below zero.
            int pos = spectrumBufferPos - R / 2;
            if (pos < 0)
                pos += R;
            for (int i = lowFreqIndex; i < highFreqIndex; ++i)
                raw_power += (float)Math.Pow(spectrumBuffer[i - lowFreqIndex, pos], 2);
            // Band power in decibels: 10·log10 of the summed squared magnitudes.
            return (float)Math.Log10(raw_power) * 10.0f;
        }

        private float GetFeature()
        {
            float modulationPower = 0;

            for (int i = 0; i < spectrumBuffer.GetLength(0); ++i)
            {
                for (int j = 0; j < nfft2; ++j)
                {
                    if (j < R)
                    {
                        // Starting at spectrumBufferPos makes j = 0 the oldest frame, so the
                        // window runs from oldest to newest. Entries from R up to nfft2 are zero
                        // padding.
                        int index = (j + spectrumBufferPos) % R;
                        modulationSpectrum[j].X = spectrumBuffer[i, index] * modulationWindow[j];
                        modulationSpectrum[j].Y = 0f;
                    }
                    else
                    {
                        modulationSpectrum[j].X = modulationSpectrum[j].Y = 0f;
                    }
                }
                // The FFT takes the length as a power-of-two exponent; nfft2 was built as a power
                // of two.
                FastFourierTransform.FFT(true, (int)Math.Log(nfft2, 2), modulationSpectrum);

                for (int k = lowModulationIndex; k < highModulationIndex; ++k)
                {
                    float r = modulationSpectrum[k].X;
                    float im = modulationSpectrum[k].Y;
                    modulationPower += r * r + im * im;
                }
            }

            // Modulation power is summed over every band bin and scaled by nfft2. The 1e-10 offset
            // makes a silent input come out at -100 dB rather than negative infinity.
            return (float)Math.Log10(modulationPower * nfft2 + 1e-10) * 10.0f;
        }

        private void UpdateSamples(float[] x)
        {
            samplesBuffer.push(x);
            var corr = samplesBuffer.buf;


            for (int i = 0; i < nfft; ++i)
            {
                if (i < windowSize)
                {
                    // Hamming-windowed copy of the newest windowSize samples, zero-padded up to
                    // nfft.
                    spectrum[i].X = corr[i] * spectrumWindow[i];
                    spectrum[i].Y = 0;
                }
                else
                {
                    spectrum[i].X = spectrum[i].Y = 0;
                }
            }
            FastFourierTransform.FFT(true, (int)Math.Log(nfft, 2), spectrum);

            for (int i = lowFreqIndex; i < highFreqIndex; ++i)
            {
                float r = spectrum[i].X;
                float im = spectrum[i].Y;
                spectrumBuffer[i - lowFreqIndex, spectrumBufferPos] = (float)Math.Sqrt(r * r + im * im) * (float)Math.Sqrt(nfft);
            }

            // Advances the circular write position after the frame is stored, so GetFeature sees
            // this frame as the newest and the next one overwrites the oldest.
            ++spectrumBufferPos;
            spectrumBufferPos = spectrumBufferPos % R;
        }

        private void Hamming(float[] x)
        {
            for (int i = 0; i < x.Length; ++i)
                x[i] = 0.54f - 0.46f * (float)Math.Cos(2 * Math.PI * i / (x.Length - 1));
        }

        private void RunningUpdate(ref float runningMean, ref float runningVarSum, ref int runningN, ref float x)
        {
            // Welford update: runningVarSum accumulates squared deviations, so the variance is
            // runningVarSum / (runningN − 1). Example: values 2 then 4 give mean 3 and sum 2.
            ++runningN;
            float d = x - runningMean;
            runningMean += d / runningN;
            runningVarSum += d * (x - runningMean);
        }

        private float EqualProbabilityBoundary(float higherMean, float higherVariance, float lowerMean, float lowerVariance)
        {
            float a, b;
            double c;
            // Solves a x² + b x + c = 0, obtained by equating the log densities of the two
            // Gaussians, for the feature value where both are equally likely, and returns the (−b
            // − √disc) / 2a root.
            a = lowerVariance - higherVariance;
            b = -2.0f * (lowerVariance * higherMean - higherVariance * lowerMean);
            c = lowerVariance * higherMean * higherMean - higherVariance * lowerMean * lowerMean - lowerVariance * higherVariance * (Math.Log(lowerVariance) - Math.Log(higherVariance));
            return (float)((-b - Math.Sqrt(b * b - 4 * a * c)) / a * 0.5);
        }

        public bool Do(float[] samples)
        {
            UpdateSamples(samples);

            var feature = GetFeature();

            float thresh;
            bool isVoice = false;
            // After warm-up the feature is tested against an adaptive threshold. Before that, from
            // the middle of the long window on, a raw band-power rule decides.
            if (counter > initialSteps)
            {
                // Variances are the sums divided by N−1. Noise is floored at 4 (a 2 dB std).
                // Speech is clamped to 36–225 (6–15 dB std).
                float local_varOfN = Math.Max(4.0f, varOfN / (numberOfN - 1));

                // To prevent sudden increase of speech power
                float local_varOfSN = Math.Min(Math.Max(36.0f, varOfSN / (numberOfSN - 1)), 225.0f);

                if (numberOfSN > 1 && numberOfN > 1)
                {
                    // With both classes known, the threshold is their equal-probability boundary.
                    // It is raised to at least one noise std above the noise mean. It is also kept
                    // no more than 60 dB below the loudest feature of the current voiced run.
                    thresh = EqualProbabilityBoundary(meanOfSN, local_varOfSN, meanOfN, local_varOfN);
                    thresh = Math.Max(thresh, meanOfN + (float)Math.Sqrt(local_varOfN));
                    thresh = Math.Max(thresh, voiceChunkMax - 60.0f);
                    speechRatio = (float)totalVoices / totalUnvoices;
                }
                else if (numberOfN > 1)
                {
                    // Only noise statistics known: 1.5 noise stds above its mean.
                    thresh = meanOfN + (float)Math.Sqrt(local_varOfN) * 1.5f;
                }
                else
                {
                    // Only speech known, or neither: 1.2 speech stds below its mean.
                    thresh = meanOfSN - (float)Math.Sqrt(local_varOfSN) * 1.2f;
                }

                // The first post-warm-up threshold seeds the average. Later ones are blended in at
                // 2% per frame, so a sudden threshold jump takes dozens of frames to show.
                if (counter == initialSteps + 1)
                {
                    avgThresh = thresh;
                }
                else
                {
                    avgThresh *= 0.98f;
                    avgThresh += 0.02f * thresh;
                }

                if (feature > avgThresh)
                {
                    isVoice = true;
                }

            }
            else if (counter > R / 2)
            {
                // Warm-up rule: the first 10 frames after R/2 each add a tenth of their raw power
                // into initNoisePower. After that, a frame is voiced if it is 6 dB louder than
                // this. Once the state is Present, it stays voiced for the rest of warm-up.
                float raw_power = GetRawPower();
                if (counter <= R / 2 + 10)
                {
                    initNoisePower += 0.1f * raw_power;
                }
                else if (raw_power > initNoisePower + 6.0f || vadState == VADStates.Present)
                {
                    isVoice = true;
                    vadState = VADStates.Present;
                }
            }

            // counter stops at initialSteps + 2, so the seeding case counter == initialSteps + 1
            // happens on exactly one frame.
            if (counter <= initialSteps + 1)
            {
                ++counter;
            }

            // Absent: once a full long window has been seen, a voiced frame opens a tentative run
            // in the hangover statistics and an unvoiced one updates the noise statistics.
            // meanOfSN is pushed to at least 6 dB above meanOfN.
            if (vadState == VADStates.Absent)
            {
                if (counter > R)
                {
                    if (isVoice)
                    {
                        vadState = VADStates.Absent2Present;
                        RunningUpdate(ref meanOfHangover, ref varOfHangover, ref numberOfHangover, ref feature);
                    }
                    else
                    {
                        RunningUpdate(ref meanOfN, ref varOfN, ref numberOfN, ref feature);
                        if (numberOfSN > 0)
                        {
                            meanOfSN = Math.Max(meanOfSN, meanOfN + 6.0f);
                        }
                    }
                }
            }
            else if (vadState == VADStates.Absent2Present)
            {
                if (isVoice)
                {
                    // A voiced run is confirmed only after minimumInterval voiced frames; until
                    // then they collect in the hangover statistics.
                    if (numberOfHangover < minimumInterval)
                    {
                        RunningUpdate(ref meanOfHangover, ref varOfHangover, ref numberOfHangover, ref feature);
                    }
                    else
                    {
                        // Wipe out impulsive noise florr
                        vadState = VADStates.Present;

                        if (numberOfSN > 0)
                        {
                            // Keeps the per-frame variance while cutting the speech count by
                            // numberOfN·speechRatio, floored at minimumInterval, so new frames
                            // move the mean more. Example: sum 2000 over 200 frames cut to 100
                            // frames becomes 1000, still 10 per frame.
                            varOfSN /= numberOfSN;
                            numberOfSN = Math.Max(minimumInterval, (int)Math.Round(numberOfSN - numberOfN * speechRatio));
                            varOfSN *= numberOfSN;
                        }
                        else
                        {
                            // First confirmed speech run: the hangover statistics become the
                            // speech statistics.
                            meanOfSN = meanOfHangover;
                            varOfSN = varOfHangover;
                            numberOfSN = numberOfHangover;
                        }

                        meanOfHangover = varOfHangover = numberOfHangover = 0;

                        RunningUpdate(ref meanOfSN, ref varOfSN, ref numberOfSN, ref feature);

                        if (numberOfN > 0)
                        {
                            meanOfSN = Math.Max(meanOfSN, meanOfN + 6.0f);
                        }
                        // Restarts tracking of the loudest feature of this voiced run, used by the
                        // 60 dB floor.
                        voiceChunkMax = Single.NegativeInfinity;
                    }
                }
                else
                {
                    // A non-voiced frame cancels the tentative run. The last numberOfHangover
                    // queued decisions, which belong to those frames, are removed and re-added as
                    // false, so the queue keeps minimumInterval entries.
                    vadState = VADStates.Absent;

                    //
                    // Wipe out hangover: 여전히 mean/var/numberOfHangover값은 구간구분에 영향을 미침. -> 그 꼬리를 잡아 없앰
                    //

                    outputCache.RemoveRange(minimumInterval - numberOfHangover, numberOfHangover);

                    for (int i = 0; i < numberOfHangover; ++i)
                        outputCache.Add(false);

                    meanOfHangover = varOfHangover = numberOfHangover = 0;

                    RunningUpdate(ref meanOfN, ref varOfN, ref numberOfN, ref feature);

                    if (numberOfSN > 0)
                    {
                        meanOfSN = Math.Max(meanOfSN, meanOfN + 6.0f);
                    }
                }
            }
            else if (vadState == VADStates.Present2Absent)
            {
                if (isVoice)
                {
                    // Retrieve speech samples
                    vadState = VADStates.Present;

                    // Back to voiced during a pause: the queued decisions for the paused frames
                    // become true, so a short gap inside speech is emitted as speech.
                    outputCache.RemoveRange(minimumInterval - numberOfHangover, numberOfHangover);

                    for (int i = 0; i < numberOfHangover; ++i)
                        outputCache.Add(true);

                    meanOfHangover = varOfHangover = numberOfHangover = 0;

                    RunningUpdate(ref meanOfSN, ref varOfSN, ref numberOfSN, ref feature);

                    if (numberOfN > 0)
                    {
                        meanOfSN = Math.Max(meanOfSN, meanOfN + 6.0f);
                    }
                }
                else if (numberOfHangover < minimumInterval)
                {
                    // Unvoiced frames are held as hangover until minimumInterval of them confirm
                    // the end of speech.
                    RunningUpdate(ref meanOfHangover, ref varOfHangover, ref numberOfHangover, ref feature);
                }
                else
                {
                    vadState = VADStates.Absent;

                    if (numberOfN > 0)
                    {
                        // Same rescaling as for speech, with the noise count cut by numberOfSN /
                        // speechRatio and floored at minimumInterval.
                        varOfN /= numberOfN;
                        numberOfN = Math.Max(minimumInterval, (int)Math.Round(numberOfN - numberOfSN / speechRatio));
                        varOfN *= numberOfN;
                    }

                    meanOfHangover = varOfHangover = numberOfHangover = 0;

                    RunningUpdate(ref meanOfN, ref varOfN, ref numberOfN, ref feature);
                    if (numberOfSN > 0)
                    {
                        meanOfSN = Math.Max(meanOfSN, meanOfN + 6.0f);
                    }
                }
            }
            else
            {
                if (isVoice)
                {
                    // Present: voiced frames update the speech statistics and the run maximum, and
                    // the first unvoiced frame starts a tentative end of speech.
                    RunningUpdate(ref meanOfSN, ref varOfSN, ref numberOfSN, ref feature);
                    if (numberOfN > 0)
                    {
                        meanOfSN = Math.Max(meanOfSN, meanOfN + 6.0f);
                    }

                    voiceChunkMax = Math.Max(voiceChunkMax, feature);
                }
                else
                {
                    vadState = VADStates.Present2Absent;
                    RunningUpdate(ref meanOfHangover, ref varOfHangover, ref numberOfHangover, ref feature);
                }
            }

            // Emits the decision made minimumInterval frames ago and queues the current one. This
            // delay lets the state machine rewrite recent decisions before they are returned.
            bool estimation = outputCache[0];
            outputCache.RemoveAt(0);
            outputCache.Add(isVoice);


            // Post-filtering
            if (estimation)
            {
                ++totalVoices;
                hangoverCounter = 0;
            }
            else
            {
                ++totalUnvoices;
                // Output hangover: after a voiced output, up to 30 consecutive unvoiced outputs
                // are reported as voiced. The totals behind speechRatio count the decision before
                // this extension.
                if (prevEstimation && hangoverCounter < 30)
                {
                    ++hangoverCounter;
                    estimation = true;
                }
            }
            prevEstimation = estimation;

            return estimation;
        }
    }
}
