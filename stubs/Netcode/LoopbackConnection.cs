// Loopback-only stand-in for the networking library (Unity Netcode), written from the project's calls:
// the TCP connection between a client and the host, framed messages polled without blocking.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Unity.Netcode
{
    /// <summary>
    /// One TCP connection on 127.0.0.1. A frame is a little-endian int length then that many bytes.
    /// </summary>
    internal sealed class LoopbackConnection
    {
        internal const int MaxFrameLength = 64 * 1024;
        private const int MaxReadsPerPoll = 16;
        private const int ConnectTimeoutMilliseconds = 2000;

        private readonly Socket _socket;
        private readonly List<byte> _buffer = new List<byte>();

        internal ulong ClientId { get; set; }
        internal bool Approved { get; set; }
        internal bool IsClosed { get; private set; }

        internal LoopbackConnection(Socket socket)
        {
            _socket = socket;
            _socket.NoDelay = true;
        }

        /// <summary>
        /// Answers the 127.0.0.1 end point for a loopback address ("127.0.0.1", "localhost", or none),
        /// null for anything else.
        /// </summary>
        internal static IPEndPoint LoopbackEndPoint(string address, ushort port)
        {
            if (string.IsNullOrEmpty(address) || address == "127.0.0.1" || string.Equals(address, "localhost", StringComparison.OrdinalIgnoreCase))
                return new IPEndPoint(IPAddress.Loopback, port);
            return null;
        }

        internal static Socket Listen(ushort port)
        {
            var listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                listener.Bind(new IPEndPoint(IPAddress.Loopback, port));
                listener.Listen(16);
                return listener;
            }
            catch
            {
                listener.Dispose();
                throw;
            }
        }

        /// <summary>
        /// The next waiting connection, or null when none waits.
        /// </summary>
        internal static LoopbackConnection TryAccept(Socket listener)
        {
            if (!listener.Poll(0, SelectMode.SelectRead)) return null;
            return new LoopbackConnection(listener.Accept());
        }

        /// <summary>
        /// Connects to 127.0.0.1 at the port; null (and the reason) when nothing answers.
        /// </summary>
        internal static LoopbackConnection Connect(ushort port, out string error)
        {
            error = null;
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                if (socket.ConnectAsync(new IPEndPoint(IPAddress.Loopback, port)).Wait(ConnectTimeoutMilliseconds))
                    return new LoopbackConnection(socket);
                error = "timed out";
            }
            catch (AggregateException e)
            {
                error = e.InnerException?.Message ?? e.Message;
            }
            catch (SocketException e)
            {
                error = e.Message;
            }
            socket.Dispose();
            return null;
        }

        internal void Send(byte[] payload)
        {
            if (IsClosed) return;
            var frame = new byte[4 + payload.Length];
            BinaryPrimitives.WriteInt32LittleEndian(frame, payload.Length);
            Array.Copy(payload, 0, frame, 4, payload.Length);
            try
            {
                _socket.Send(frame);
            }
            catch (SocketException)
            {
                Close();
            }
            catch (ObjectDisposedException)
            {
                IsClosed = true;
            }
        }

        /// <summary>
        /// Reads what has arrived without blocking and hands back one whole frame if there is one; frames
        /// that arrived before the peer closed are still handed back.
        /// </summary>
        internal bool TryReceive(out byte[] frame)
        {
            frame = null;
            if (!IsClosed) ReadAvailable();
            if (_buffer.Count < 4) return false;
            var header = new byte[4];
            _buffer.CopyTo(0, header, 0, 4);
            var length = BinaryPrimitives.ReadInt32LittleEndian(header);
            if (length < 0 || length > MaxFrameLength)
            {
                _buffer.Clear();
                Close();
                return false;
            }
            if (_buffer.Count < 4 + length) return false;
            frame = new byte[length];
            _buffer.CopyTo(4, frame, 0, length);
            _buffer.RemoveRange(0, 4 + length);
            return true;
        }

        private void ReadAvailable()
        {
            try
            {
                for (var i = 0; i < MaxReadsPerPoll; i++)
                {
                    if (!_socket.Poll(0, SelectMode.SelectRead)) return;
                    var available = _socket.Available;
                    if (available == 0)
                    {
                        Close();
                        return;
                    }
                    var chunk = new byte[Math.Min(available, 8192)];
                    var read = _socket.Receive(chunk);
                    if (read == 0)
                    {
                        Close();
                        return;
                    }
                    for (var j = 0; j < read; j++) _buffer.Add(chunk[j]);
                    if (_buffer.Count > MaxFrameLength + 4) return;
                }
            }
            catch (SocketException)
            {
                Close();
            }
            catch (ObjectDisposedException)
            {
                IsClosed = true;
            }
        }

        internal void Close()
        {
            if (IsClosed) return;
            IsClosed = true;
            try
            {
                _socket.Shutdown(SocketShutdown.Both);
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            _socket.Dispose();
        }
    }
}
