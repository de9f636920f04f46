using System;
using System.Collections;
using PTLRuntime;
using PTLRuntime.Shared;
using PTLRuntime.Shared.Interfaces;
using App.StackErrors;
using Errors;

namespace App.Execution
{
  /// <summary>
  /// Reference proxy to a global variable in the dataarea.
  /// </summary>
  internal class DataReference : IReferenceProxy
  {
    private readonly string _key;
    private readonly Hashtable _data;
    private readonly IOrder _orderIntf;
    private readonly Processor _processor;
    /// <summary>
    /// Used only when both the data area and the order interface path are absent.
    /// </summary>
    private object _wildcardData;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="processor">The parent processor.</param>
    /// <param name="key">The variable key in the data area.</param>
    /// <param name="dataArea">The stack's data area.</param>
    /// <param name="orderInterface">The external order interface.</param>
    private DataReference(Processor processor, string key, Hashtable dataArea, IOrder orderInterface)
    {
      this._key = key;
      this._data = dataArea;
      this._orderIntf = orderInterface;
      this._processor = processor;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="key">The variable key in the data area.</param>
    /// <param name="dataArea">The thread's data area.</param>
    internal DataReference(string key, Hashtable dataArea)
      : this(null, key, dataArea, null)
    { }
    
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="key">The variable key in the data area.</param>
    /// <param name="orderInterface">The external order interface.</param>
    /// <param name="processor">The parent processor.</param>
    internal DataReference(string key, IOrder orderInterface, Processor processor)
      : this(processor, key, null, orderInterface)
    { }
    
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="key">The variable key.</param>
    /// <param name="data">The data.</param>
    internal DataReference(string key, object data)
      : this(null, key, null, null)
    {
      this._wildcardData = data;
    }

    /// <summary>
    /// Property Key
    /// </summary>
    public string Key { get { return this._key; } }

    /// <summary>
    /// Get the value of the variable that the proxy is pointing to.
    /// </summary>
    /// <returns>The value of the variable.</returns>
    public object GetValue()
    {
      // The data area wins only when it already holds the key. A missing key falls through to the
      // order interface and then to the wildcard value.
      if (this._data != null && this._data.ContainsKey(this._key))
        return this._data[this._key];
      else if (this._orderIntf != null && this._processor != null)
      {
        object data = this._orderIntf.GetProperty(this._processor, this._key);

        // Arrays from the order interface are copied into a non-reversed ArrayValue, so the
        // returned value never shares storage with the source array.
        if (data != null && data is Array)
        {
          return new ArrayValue(new ArrayList((ICollection)(Array)data), false);
        }
        else
          return data;
      }
      else
        return this._wildcardData;
    }

    /// <summary>
    /// Set the value of the variable that the proxy is pointing to.
    /// </summary>
    /// <param name="obj">The new value.</param>
    /// <returns>True if success.</returns>
    public bool SetValue(object obj)
    {
      // Never adds a new key to the data area. Without an order interface and processor, the write
      // is refused, and the wildcard value is never updated.
      if (this._data != null && this._data.ContainsKey(this._key))
        this._data[this._key] = obj;
      else if (this._orderIntf != null && this._processor != null)
        this._orderIntf.SetProperty(this._processor, this._key, obj);
      else
        return false;

      return true;
    }

    /// <summary>
    /// Set the value of the variable (array) that the proxy is pointing to.
    /// </summary>
    /// <param name="array">The array</param>
    /// <param name="reverse">reverse the array indexing.</param>
    /// <returns>True if success.</returns>
    public bool SetArray(ArrayList array, bool reverse)
    {
      // Array assignment works only for keys already present in the data area.
      if (this._data != null && this._data.ContainsKey(this._key))
      {
        this._data[this._key] = new ArrayValue(array, reverse);
        return true;
      }
      else
        return false;
    }

    /// <summary>
    /// To string.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      object obj = this.GetValue();
      return obj != null ? obj.ToString() : "null";
    }
  }

  /// <summary>
  /// Reference proxy to an object in the local stack.
  /// </summary>
  internal class StackSlotReference : IReferenceProxy
  {
    private ValueStack _stack;
    private int _offset;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="stack">The processing stack.</param>
    /// <param name="offset">The variable offset.</param>
    internal StackSlotReference(ValueStack stack, int offset)
    {
      this._stack = stack;
      this._offset = offset;
    }

    /// <summary>
    /// Get the value of the variable that the proxy is pointing to.
    /// </summary>
    /// <returns></returns>
    public object GetValue()
    {
      // The offset is relative to the current frame, so the reference is valid only while that
      // frame is live.
      return this._stack.GetFrameData(this._offset);
    }

    /// <summary>
    /// Set the value of the variable that the proxy is pointing to.
    /// </summary>
    /// <param name="obj">The new value.</param>
    /// <returns>True if success.</returns>
    public bool SetValue(object obj)
    {
      this._stack.SetFrameData(this._offset, obj);
      return true;
    }

    /// <summary>
    /// Set the value of the variable (array) that the proxy is pointing to.
    /// </summary>
    /// <param name="array">The array</param>
    /// <param name="reverse">reverse the array indexing.</param>
    /// <returns>Always false.</returns>
    public bool SetArray(ArrayList array, bool reverse)
    {
      return false;
    }

    /// <summary>
    /// Property Key.
    /// </summary>
    public string Key { get { return "FP " + this._offset; } }

    /// <summary>
    /// To string.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      object obj = this.GetValue();
      return obj != null ? obj.ToString() : "null";
    }
  }
}
