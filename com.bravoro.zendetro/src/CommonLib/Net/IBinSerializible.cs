/*
 * Contracts for binary serialization: an object reports its byte size and writes itself into a new
 * array or into an existing buffer at an offset, and IEncorder converts between strings and byte
 * arrays.
 */
using System;

namespace CommonLib.Net
{
	/// <summary>
	/// ToByteArray(buffer, startOffset) writes in place, so the caller must provide at least
	/// ByteSize bytes from startOffset.
	/// </summary>
	public interface IBinSerializible
	{
        byte[] ToByteArray();
        void ToByteArray(byte[] buffer, int startOffset);
        int ByteSize { get; }
        bool IgnoreSubscribe {get;}
        String Key {get;}
	}

	public interface IEncorder
	{
		string ToString(byte[] byteArray, int count);
		string ToString(byte[] byteAray, int startIndex, int count);
		string ToString(byte[] byteArray);
 
		byte[] ToByteArray(string str);
	}
}
