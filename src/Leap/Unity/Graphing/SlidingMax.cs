/*
 * Reports the largest of the last history values added: AddValue keeps a queue whose values fall
 * from back (oldest) to front (newest), so Max reads the back.
 */
using UnityEngine;

namespace Leap.Unity.Graphing
{
  /**
   * Implements the sliding max algorithum 
   */

  public class SlidingMax
  {
    //Mirror feature as RingBuffer
    private struct IndexValuePair
    {
      public int index;
      public float value;

      public IndexValuePair(int index, float value)
      {
        this.index = index;
        this.value = value;
      }
    }

      //Values to track
    private int _history; 
    private int _count;
    //record it
    private RingBuffer<IndexValuePair> _buffer = new RingBuffer<IndexValuePair>(8);

    public SlidingMax(int history)
    {
      _history = history;

      _count = 0;
    }

    public void AddValue(float value)
    {
      while (_buffer.Count != 0 && _buffer.Front.value <= value)
      {
        _buffer.PopFront();
      }
      _buffer.PushFront(new IndexValuePair(_count, value));

      _count++;
      // Drops entries older than the window; with history 3, adding 5, 2, 4, 1 keeps 5 until the
      // fourth add evicts index 0, making Max 4.
      while (_buffer.Back.index < _count - _history)
      {
        _buffer.PopBack();
      }
    }

    
    public float Max
    {
      get { return _buffer.Back.value; }
    }
  }
}
