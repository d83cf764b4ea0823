using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Angular interval in radians; Size assumes start is not greater than end.
/// </summary>
public struct Span {
    public float start;
    public float end;

    public Span(float start, float end) {
        this.start = start;
        this.end = end;
    }

    public float Size {
        get { return end - start; }
    }

    public override string ToString() {
        return string.Format("({0},{1})", start, end);
    }
}

/// <summary>
/// Spans kept sorted and non-overlapping, so both searches can binary-search on span ends and
/// starts.
/// </summary>
public class SpanList : List<Span> {

    /// <summary>
    /// Search for the index where the given value fits within the spans at this point in time.
    /// If the value is part of a span, its index will be returned, if not, the index where the
    /// value, if added to this list, should be placed.
    /// </summary>
    /// <param name="value">Value for which to search.</param>
    /// <returns>The index of the element in this list that should hold the found value.</returns>
    public int FindLowerBound(float value) {
        int start = 0;
        int end = Count - 1;

        // Binary search
        while (start < end) {
            int mid = (start + end) / 2;

            if (this[mid].end == value) {
                return mid;
            }

            if (value > this[mid].end) {
                start = mid + 1;
            } else {
                end = mid - 1;
            }
        }

        if (start == Count || this[start].end >= value) {
            return start;
        }

        return start + 1;
    }

    /// <summary>
    /// Search for the index where the given value does not fit the spans at this point in time, but the previous value does.
    /// </summary>
    /// <param name="value">Value for which to search.</param>
    /// <returns>The index of the element in this list where the value is <b>not</b> part of the span.</returns>
    public int FindUpperBound(float value) {
        int start = 0;
        int end = Count - 1;

        // Binary search
        while (start < end) {
            int mid = (start + end) / 2;

            if (value >= this[mid].start) {
                start = mid + 1;
            } else {
                end = mid - 1;
            }
        }

        if (start == Count || this[start].start > value) {
            return start;
        }

        return start + 1;
    }
}

/// <summary>
/// Tracks how much of a full circle (2π) has been covered by spans, merging overlaps so that no
/// angle counts twice.
/// </summary>
public class LevelProgress {

    private SpanList mSpans;
    private float mTotalFill;

    public LevelProgress() {
        mSpans = new SpanList();
    }

    public LevelProgress(SpanList spanList) {
        mSpans = spanList;
    }

    public event Action<float, float> OnProgress;
    public event Action OnReset;
    public event Action OnComplete;

    public float TotalFillPercentage {
        get {
            // Fraction from 0 to 1; for example, a fill of π gives 0.5.
            return mTotalFill / (2 * Mathf.PI);
        }
    }

    public void Reset() {
        mSpans.Clear();
        mTotalFill = 0;

        if (OnReset != null) {
            OnReset();
        }
    }

    public void AddSpan(float start, float end) {
        if (start == end) {
            return;
        }

        float lower = Mathf.Min(start, end);
        float upper = Mathf.Max(start, end);

        // The shorter arc between the two angles is taken; when the gap is π or more, the arc
        // wraps through 0 and is split into two pieces, for example 0.2 to 6.0 becoming (6.0, 2π)
        // and (0, 0.2).
        if (Mathf.Abs(start - end) < Mathf.PI) {
            AddSpanSegment(lower, upper);
        } else {
            AddSpanSegment(upper, 2 * Mathf.PI);
            AddSpanSegment(0, lower);
        }

        // Anything within 0.1% of a full circle snaps to complete, absorbing float error;
        // OnComplete fires on every AddSpan once this is reached.
        if (mTotalFill >= (2 * Mathf.PI * 0.999f)) {
            mTotalFill = 2 * Mathf.PI;

            if (OnComplete != null) {
                OnComplete();
            }
        }
    }

    private void AddSpanSegment(float start, float end) {
        if (start == end) {
            return;
        }

        int lower = mSpans.FindLowerBound(start);
        int upper = mSpans.FindUpperBound(end);

        Span newSpan = new Span(start, end);

        // Spans in [lower, upper) overlap or touch the new one and are replaced by a single merged
        // span.
        int segCount = upper - lower;

        // Need some merging?
        if (segCount > 0) {
            newSpan.start = Mathf.Min(newSpan.start, mSpans[lower].start);
            newSpan.end = Mathf.Max(newSpan.end, mSpans[lower + segCount - 1].end);
        }

        // Sizes of the merged spans are taken out before the merged size is added back, keeping
        // the total equal to the covered length.
        for (int id = lower; id < lower + segCount; id++) {
            mTotalFill -= mSpans[id].Size;
        }

        mSpans.RemoveRange(lower, segCount);
        mSpans.Insert(lower, newSpan);

        mTotalFill += newSpan.Size;

        if (OnProgress != null) {
            OnProgress(start, end);
        }
    }
}
