// Stand-in for the hand tracker's Unity library (Leap.Unity): a pinch detector that the example
// pinches and releases by hand, and the ring buffer that SlidingMax uses. Not the tracker's code.
using System.Collections.Generic;
using UnityEngine;

namespace Leap.Unity {
  // on a hand's pinch point
  public class PinchDetector : MonoBehaviour {
    int holdFrame = -1, releaseFrame = -1;

    public bool IsHolding { get; private set; }
    public float LastHoldTime { get; private set; }

    // true only during the frame the pinch starts or ends
    public bool DidStartHold { get { return holdFrame == Engine.frame; } }
    public bool DidRelease { get { return releaseFrame == Engine.frame; } }

    // the pinch starts with the next frame
    public void startPinch() {
      if (!IsHolding) {
        IsHolding = true;
        holdFrame = Engine.frame;
        LastHoldTime = Time.time;
      }
    }

    public void endPinch() {
      if (IsHolding) {
        IsHolding = false;
        releaseFrame = Engine.frame;
      }
    }
  }

  // front and back of a deque that grows past its capacity, losing nothing
  public class RingBuffer<T> {
    LinkedList<T> items = new LinkedList<T>();

    public RingBuffer(int capacity) {
    }

    public int Count { get { return items.Count; } }
    public T Front { get { return items.First.Value; } }
    public T Back { get { return items.Last.Value; } }

    public void PushFront(T item) { items.AddFirst(item); }
    public void PopFront() { items.RemoveFirst(); }
    public void PopBack() { items.RemoveLast(); }
  }
}
