// Loopback-only stand-in for the networking library (Unity Netcode), written from the project's calls:
// INetworkSerializable, IReaderWriter and BufferSerializer, which really write and read bytes.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Text;

namespace Unity.Netcode
{
    public interface INetworkSerializable
    {
        void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter;
    }

    /// <summary>
    /// Writes a value into the buffer or reads it back into the ref, depending on the side.
    /// </summary>
    public interface IReaderWriter
    {
        bool IsReader { get; }
        bool IsWriter { get; }
        void SerializeValue(ref ushort value);
        void SerializeValue(ref int value);
        void SerializeValue(ref string value);
    }

    public readonly struct BufferSerializer<TReaderWriter> where TReaderWriter : IReaderWriter
    {
        private readonly TReaderWriter _implementation;

        public BufferSerializer(TReaderWriter implementation)
        {
            _implementation = implementation;
        }

        public bool IsReader => _implementation.IsReader;
        public bool IsWriter => _implementation.IsWriter;

        public void SerializeValue(ref ushort value) => _implementation.SerializeValue(ref value);
        public void SerializeValue(ref int value) => _implementation.SerializeValue(ref value);
        public void SerializeValue(ref string value) => _implementation.SerializeValue(ref value);
    }

    /// <summary>
    /// Little-endian writer. A string is its UTF-8 byte count as an int (-1 for null), then the bytes.
    /// </summary>
    public sealed class BufferSerializerWriter : IReaderWriter
    {
        private readonly List<byte> _bytes = new List<byte>();

        public bool IsReader => false;
        public bool IsWriter => true;
        public int Length => _bytes.Count;

        public byte[] ToArray() => _bytes.ToArray();

        public void SerializeValue(ref ushort value)
        {
            var span = new byte[2];
            BinaryPrimitives.WriteUInt16LittleEndian(span, value);
            _bytes.AddRange(span);
        }

        public void SerializeValue(ref int value)
        {
            var span = new byte[4];
            BinaryPrimitives.WriteInt32LittleEndian(span, value);
            _bytes.AddRange(span);
        }

        public void SerializeValue(ref string value)
        {
            if (value == null)
            {
                var nullLength = -1;
                SerializeValue(ref nullLength);
                return;
            }
            var text = Encoding.UTF8.GetBytes(value);
            var length = text.Length;
            SerializeValue(ref length);
            _bytes.AddRange(text);
        }
    }

    /// <summary>
    /// Reads what BufferSerializerWriter wrote; throws InvalidOperationException past the end.
    /// </summary>
    public sealed class BufferSerializerReader : IReaderWriter
    {
        private readonly byte[] _data;
        private readonly int _end;
        private int _position;

        public BufferSerializerReader(byte[] data) : this(data, 0, data.Length) { }

        public BufferSerializerReader(byte[] data, int offset, int count)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            if (offset < 0 || count < 0 || offset + count > data.Length) throw new ArgumentOutOfRangeException(nameof(count));
            _data = data;
            _position = offset;
            _end = offset + count;
        }

        public bool IsReader => true;
        public bool IsWriter => false;
        public int Remaining => _end - _position;

        public void SerializeValue(ref ushort value) => value = BinaryPrimitives.ReadUInt16LittleEndian(Take(2));

        public void SerializeValue(ref int value) => value = BinaryPrimitives.ReadInt32LittleEndian(Take(4));

        public void SerializeValue(ref string value)
        {
            var length = 0;
            SerializeValue(ref length);
            if (length == -1)
            {
                value = null;
                return;
            }
            if (length < 0) throw new InvalidOperationException($"Bad string length {length}");
            value = Encoding.UTF8.GetString(Take(length));
        }

        private ReadOnlySpan<byte> Take(int count)
        {
            if (count > Remaining) throw new InvalidOperationException($"Read past the end of the buffer ({count} bytes wanted, {Remaining} left)");
            var span = new ReadOnlySpan<byte>(_data, _position, count);
            _position += count;
            return span;
        }
    }

    /// <summary>
    /// Host-facing: turns an INetworkSerializable into bytes and back through BufferSerializer.
    /// </summary>
    public static class NetworkSerialization
    {
        public static byte[] Serialize<T>(T value) where T : INetworkSerializable
        {
            var writer = new BufferSerializerWriter();
            value.NetworkSerialize(new BufferSerializer<BufferSerializerWriter>(writer));
            return writer.ToArray();
        }

        public static T Deserialize<T>(byte[] data) where T : INetworkSerializable, new() =>
            Deserialize<T>(data, 0, data.Length);

        public static T Deserialize<T>(byte[] data, int offset, int count) where T : INetworkSerializable, new()
        {
            var reader = new BufferSerializerReader(data, offset, count);
            var value = new T();
            value.NetworkSerialize(new BufferSerializer<BufferSerializerReader>(reader));
            return value;
        }
    }
}
