// Stand-in replacement for the Sockets.Plugin package (not served by the package registry): the UDP
// receiver and client that SmartLinkUpService calls, over System.Net.Sockets.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Sockets.Plugin.Abstractions;

namespace Sockets.Plugin.Abstractions
{
    public class UdpSocketMessageReceivedEventArgs : EventArgs
    {
        public UdpSocketMessageReceivedEventArgs(string remoteAddress, string remotePort, byte[] byteData)
        {
            RemoteAddress = remoteAddress;
            RemotePort = remotePort;
            ByteData = byteData;
        }

        public string RemoteAddress { get; }
        public string RemotePort { get; }
        public byte[] ByteData { get; }
    }
}

namespace Sockets.Plugin
{
    /// <summary>
    /// Listens for datagrams on a port and raises MessageReceived for each until disposed.
    /// </summary>
    public class UdpSocketReceiver : IDisposable
    {
        private UdpClient _client;

        public event EventHandler<UdpSocketMessageReceivedEventArgs> MessageReceived;

        public Task StartListeningAsync(int port = 0)
        {
            _client = new UdpClient(new IPEndPoint(IPAddress.Any, port));
            _ = ReceiveLoopAsync(_client);
            return Task.CompletedTask;
        }

        private async Task ReceiveLoopAsync(UdpClient client)
        {
            while (true)
            {
                UdpReceiveResult result;
                try
                {
                    result = await client.ReceiveAsync();
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    if (client.Client == null) return;
                    continue;
                }

                MessageReceived?.Invoke(this, new UdpSocketMessageReceivedEventArgs(
                    result.RemoteEndPoint.Address.ToString(), result.RemoteEndPoint.Port.ToString(), result.Buffer));
            }
        }

        public Task StopListeningAsync()
        {
            _client?.Dispose();
            _client = null;
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            StopListeningAsync();
        }
    }

    /// <summary>
    /// Sends datagrams, broadcast allowed, from an ephemeral port.
    /// </summary>
    public class UdpSocketClient : IDisposable
    {
        private readonly UdpClient _client = new UdpClient { EnableBroadcast = true };

        public Task SendToAsync(byte[] data, int length, string address, int port)
        {
            return _client.SendAsync(data, length, address, port);
        }

        public void Dispose()
        {
            _client.Dispose();
        }
    }
}
