/*
 * Serializes values into a growing MemoryStream as a flat binary sequence that TBufferBase objects
 * encode themselves into. Fixed-size numbers pass through ByteConverter.ReverseEndian before
 * BinaryWriter stores them. Strings, byte arrays, lists and maps start with a 4-byte count from
 * Write(int), followed by their contents. Write(object) picks an overload by runtime type, and
 * collection elements are routed back through it, so nested lists and maps recurse. Callers write
 * everything first, then take the bytes with GetBufferData.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace TDM
{
	/// <summary>
	/// 用于序列化各种结构的类
	/// 
	/// 结构
	/// stream 	采用System.IO.MemoryStream 体现，可随时获取内部的byte声明，写入memoryStream
	/// write 	采用System.IO.BinaryWriter 用于数值和struct写入
	/// 
	/// 功能
	/// 扩容 	在Reserve函数内调用stream.Capacity函数以实现动态扩容，当然也可以手动扩容
	/// 取数据	在GetBufferData内调用stream.GetBuffer(),只拷贝已写入的部分
	/// </summary>
	public class TBufferWriter
	{
		private MemoryStream stream;
		private BinaryWriter writer;

		/// <summary>
		/// Create an encoder and reserve initialCapacity bytes for the underlying MemoryStream 
		/// </summary>
		public TBufferWriter ()
		{
			stream = new MemoryStream (128);
			writer = new BinaryWriter (stream, Encoding.BigEndianUnicode);
		}
		
		/// <param name="capacity">Capacity.</param>
		public TBufferWriter (int capacity)
		{
			stream = new MemoryStream (capacity);
			writer = new BinaryWriter (stream, Encoding.BigEndianUnicode);
		}
		
		/// <summary>
		/// Create an encoder for an existing MemoryStream
		/// note: ms 剩余空间没有进行测试,只测试了整个ms做参数,后续可以进一步测试
		/// </summary>
		/// <param name="ms">MemoryStream which you want to use</param>
		public TBufferWriter (System.IO.MemoryStream ms)
		{
			stream = ms;
			writer = new BinaryWriter (stream, Encoding.BigEndianUnicode);
		}
		
		public void Write (bool b)
		{
			// One byte per bool: 1 for true, 0 for false.
			Write (b ? (byte)1 : (byte)0);
		}
		
		public void Write (byte c)
		{
			Reserve (1);
			writer.Write (c);
		}
		
		
		public void Write (short s)
		{
			Reserve (2);
			writer.Write (ByteConverter.ReverseEndian (s));
		}
		
		public void Write (ushort s)
		{
			Reserve (2);
			// The cast keeps the bits, so 65535 goes in as short -1, which is the same two bytes.
			writer.Write (ByteConverter.ReverseEndian ((short)s));
		}
		
		public void Write (int i)
		{
			Reserve (4);
			writer.Write (ByteConverter.ReverseEndian (i));
		}
		
		public void Write (uint i)
		{
			Reserve (4);
			writer.Write (ByteConverter.ReverseEndian (i));
		}	
		
		public void Write (long l)
		{
			Reserve (8);
			writer.Write (ByteConverter.ReverseEndian (l));
		}
		
		public void Write (ulong l)
		{
			Reserve (8);
			writer.Write (ByteConverter.ReverseEndian (l));
		}
		
		// A float or double goes as the int or long of its bits, byte-swapped as they are.
		public void Write (float f)
		{
			Write (BitConverter.SingleToInt32Bits (f));
		}
		
		public void Write (double d)
		{
			Write (BitConverter.DoubleToInt64Bits (d));
		}
		
		public void Write (byte[] buffer)
		{
			// Null writes a count of 0, so a reader cannot tell a null array from an empty one.
			if (buffer != null) {
				Write (buffer.Length);
				writer.Write (buffer);
			} else {
				Write (0);
			}
		}
		
		public void Write (string s)
		{
			// A null result from String2Bytes is treated as empty, which writes only a 4-byte zero
			// count.
			byte[] buffer = ByteConverter.String2Bytes (s);
			if (buffer == null) {
				buffer = new byte[0];
			}
			int length = buffer.Length;
			
			//reserve len + 4
			Reserve (length + 4);		
			Write (length);
			
			if (buffer.Length > 0) {
				writer.Write (buffer);
			}
		}
		
		public void Write<T> (List<T> v)
		{
			// Null and empty lists both encode as count 0.
			int length = (v != null) ? v.Count : 0;
			Write (length);
			
			if (v != null) {
				for (int i = 0; i < v.Count; i++) {
					// T is unconstrained, so this call binds to Write(object) at compile time and
					// each element is dispatched by its runtime type.
					Write (v [i]);
				}
			}
		}
		public void Write<K,V> (Dictionary<K, V> d)
		{
			if (d != null) {
				int len = d.Count;
				Write (len);
				foreach (KeyValuePair<K,V> kv in d) {
					// Keys and values also go through Write(object), in the dictionary's
					// enumeration order.
					Write (kv.Key);
					Write (kv.Value);
				}
			} else {
				Write (0);
			}
		}		
		
		// Arrays, lists and maps met as objects: laid out as Write<T>(List<T>) and Write<K,V>(Dictionary) lay them out.
		public void Write (IList v)
		{
			Write (v.Count);
			foreach (object e in v) {
				Write (e);
			}
		}
		
		public void Write (IDictionary d)
		{
			Write (d.Count);
			foreach (DictionaryEntry kv in d) {
				Write (kv.Key);
				Write (kv.Value);
			}
		}
		
		public void Write (TBufferBase ab)
		{
			// A null object writes nothing, not even a count, so the reader must already know
			// whether it is present.
			if (ab != null) {
				ab.Encode (this);
			}
		}
		
		
		/// <summary>
		/// 获取流内数据
		/// 只拷贝已写入的部分
		/// </summary>
		/// <returns>The buffer data.</returns>
		public byte[] GetBufferData ()
		{
			// GetBuffer returns the whole backing array including unused capacity; for example,
			// after Write(true) and Write(5), Position is 5, so 5 bytes are copied out of 128.
			byte[] data = new byte[stream.Position];
			Array.Copy (stream.GetBuffer (), 0, data, 0, stream.Position);
			return data;
		}
		
		public void Write (object o)
		{
			//
			// Syntax order is important
			//
			if (o is byte) {
				Write ((byte)o);
			} else if (o is bool) {
				Write ((bool)o);
			} else if (o is short) {
				Write ((short)o);
			} else if (o is ushort) {
				// A boxed ushort is widened to a 4-byte int and a uint to an 8-byte long, so they
				// take more room than Write(ushort) or Write(uint) gives them.
				Write ((int)((ushort)o));
			} else if (o is int) {
				Write ((int)o);
			} else if (o is uint) {
				Write ((long)((uint)o));
			} else if (o is long) {
				Write ((long)o);
			} else if (o is ulong) {
				// The bits are kept, so a ulong above long.MaxValue comes out negative.
				Write ((long)((ulong)o));
			} else if (o is float) {
				Write ((float)o);
			} else if (o is double){
				Write ((double)o);
			} else if (o is string) {
				Write ((string)o);
			} else if (o is TBufferBase) {
				Write ((TBufferBase)o);
			} else if (o is byte[]) {
				Write ((byte[])o);
			} else if (o is bool[]) {
				// These arrays have no overload of their own, so the cast binds to Write(IList): a
				// count, then each element through Write(object).
				Write ((bool[])o);
			} else if (o is short[]) {
				Write ((short[])o);
			} else if (o is int[]) {
				Write ((int[])o);
			} else if (o is long[]) {
				Write ((long[])o);
			} else if (o is float[]) {
				Write ((float[])o);
			} else if (o is double[]) {
				Write ((double[])o);
			} else if (o.GetType ().IsArray) {
				Write ((object[])o);
			} else if (o is IList) {
				Write ((IList)o);
			} else if (o is IDictionary) {
				Write ((IDictionary)o); 
			} else if (o is System.Enum) {
				//framework 4.0 support
				Write ((int)o);
			} else {
				// The exception stops the write partway, and bytes already written stay in the
				// stream.
				string err = "write object error: unsupport type. " + o.ToString () + "\n";
				throw new System.Exception (err);
			}
		}
		
		private void Reserve (int len)
		{
			// The stream grows only when free capacity is short, and then to double the sum:
			// capacity 128 with length 126 and len 4 leaves 2 free, so capacity becomes (128 + 4)
			// << 1 = 264.
			int restLen = stream.Capacity - (int)stream.Length;
			if (restLen < len) {
				stream.Capacity = (stream.Capacity + len) << 1;
			}
		}
	}
}
