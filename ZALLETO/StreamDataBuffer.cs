using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALLETO
{
    /// <summary>
    /// Reorders streamed packets by 16-bit sequence number and releases them as a contiguous run.
    /// </summary>
    public class StreamDataBuffer
    {
        /// <summary>
        /// Once more than this many packets wait behind a gap, the gap is skipped one sequence per
        /// Pull.
        /// </summary>
        private const int maxToBuffer = 256;

        private ushort nextSequenceToPush;
        private ushort lowestSequence;
        private ushort highestSequence;

        private SortedList<ushort, STREAMDATA> buffer = new SortedList<ushort, STREAMDATA>();
        private bool reset = true;

        public StreamDataBuffer()
        {

        }

        public void Add(ushort sequence, STREAMDATA data)
        {
            lock (buffer)
            {
                // The first packet after a reset clears the buffer; duplicates later are ignored.
                if (reset)
                {
                    reset = false;
                    // Output starts at sequence 0, not at the first sequence received.
                    nextSequenceToPush = 0;
                    lowestSequence = highestSequence = sequence;
                    buffer.Clear();
                    buffer.Add(sequence, data);
                }
                else if (!buffer.ContainsKey(sequence))
                {
                    buffer.Add(sequence, data);

                    if (sequence < lowestSequence)
                        lowestSequence = sequence;

                    if (sequence > highestSequence)
                        highestSequence = sequence;
                }
            }
        }

        public List<STREAMDATA> Pull()
        {
            var retVal = new List<STREAMDATA>();
            lock (buffer)
            {
                // Asked of the buffer itself: the lowest key is not the next one once the run wraps
                // past 65535, nor when the buffer is empty.
                if (!buffer.ContainsKey(nextSequenceToPush))
                {
                    // Gap too old: emit a placeholder reporting one dropped sequence and move past
                    // it.
                    if (buffer.Count > maxToBuffer)
                    {
                        retVal.Add(new STREAMDATA() { ContainsData = false, DroppedSequences = 1, PacketsBuffered = (uint)buffer.Count, EndMarker = false });
                        nextSequenceToPush++;
                        // Only one missing sequence is skipped per call, so a wide gap drains over
                        // several Pulls.
                        if (!buffer.ContainsKey(nextSequenceToPush))
                        {
                            return retVal;
                        }
                    }
                    else
                    {
                        return retVal;
                    }
                }

                // note that if only 1 item is in the buffer then the following section of code will abort immediately
                // thus a single item in the buffer will be held until more items arrive
                // except that if the buffer fills up, then each missing next sequence will be forced out 1 by one
                // until (and including the point when) a sequence is missing that is buffered
                // at all other times a single item will not be sent until the next sequence arrives and
                // and further items are processed

                ushort filledSequenceCount = 1;
                // Counts consecutive buffered sequences after the next one, stopping at the
                // highest received.
                while (buffer.ContainsKey((ushort)(filledSequenceCount + nextSequenceToPush)) &&
                    ((ushort)(filledSequenceCount + nextSequenceToPush)) <= highestSequence)
                {
                    filledSequenceCount++;
                }

                // Sequences are ushort, so the arithmetic wraps past 65535; the end is compared with
                // != so that a run crossing from 65535 to 0 is emitted too.
                for (ushort s = nextSequenceToPush; s != ((ushort)(nextSequenceToPush + filledSequenceCount)); s++)
                {
                    retVal.Add(buffer[s]);
                    buffer.Remove(s);
                }
                if (buffer.Count == 0)
                {
                    // Sentinels for an empty buffer, so the next Add sets both bounds from its
                    // sequence.
                    lowestSequence = ushort.MaxValue;
                    highestSequence = 0;
                }
                else
                {
                    lowestSequence = buffer.Keys[0];
                    highestSequence = buffer.Keys[buffer.Keys.Count - 1];
                }

                nextSequenceToPush = (ushort)(nextSequenceToPush + filledSequenceCount);
            }
            return retVal;
        }

        public void Reset()
        {
            lock (buffer)
            {
                // Only a flag is set; the buffer is cleared on the next Add.
                reset = true;
            }
        }
    }
}
