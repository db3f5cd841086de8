/*
 * A sliding window backed by a queue: a push beyond the size drops the oldest values, and Average
 * is the mean of what remains.
 */
using System.Collections.Generic;

namespace VRMeeting
{
    /// <summary>
    /// The last N values pushed (the headset heights of the last frames), oldest first.
    /// </summary>
    public class ValueQueue
    {
        private readonly int size;
        private readonly Queue<float> values = new Queue<float>();

        public ValueQueue(int size)
        {
            this.size = size;
        }

        public bool IsFull { get { return values.Count >= size; } }

        public void PushValue(float value)
        {
            values.Enqueue(value);
            // With size 3, pushing 1, 2, 3, 4 leaves 2, 3, 4, which averages 3.
            while (values.Count > size) {
                values.Dequeue();
            }
        }

        public float Average()
        {
            if (values.Count == 0) {
                // An empty window reports 0, the same as a real zero mean.
                return 0f;
            }
            float sum = 0f;
            foreach (float value in values) {
                sum += value;
            }
            return sum / values.Count;
        }
    }
}
