using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FenlaRo.SDK.Contracts;
using FenlaRo.SmartLinkUp.Contracts;
using FenlaRo.SmartLinkUp.Helpers;
using FenlaRo.SmartLinkUp;
using Sockets.Plugin;
using Sockets.Plugin.Abstractions;
using Polly;

namespace FenlaRo.SDK.Services {
    public class SmartLinkUpService : ISmartLinkUpService
    {
        private const int ONE_DATA_LEN = 3;
        private const int WaitWrfStationMillis = 1500;

        private string _ssid, _bssid, _password, _token;

        private int _timeZone;
        private DayLightSavingTimeZone _dstZone;

        private bool _isSsidHidden;

        private ISmartLinkUpParameters _parameter;
        private ISmartLinkUpGenerator _generator;

        private byte ExpectOneByte;

        private List<SmartLinkUpResultCarrier> _results;
        private SmartLinkUpState _currentState;

        /// <summary>
        /// These are static, so they are shared by every instance: an interrupt from one instance
        /// is seen by all.
        /// </summary>
        private static volatile bool _isInterrupted = false, _broadcastIsStopped = false;
        private static volatile object _locker = new object();

        private ITaskProvider _taskProvider;
        private IWrfHttpProvider _wrfProvider;
        private ILoggingService _logger;

        private TaskCompletionSource<bool> _udpListenTcs;

        public bool IsRunning { get; set; }

        public event EventHandler<SmartLinkUpStateChangedEventArgs> StateChanged;

        public SmartLinkUpService(ITaskProvider taskProvider, IWrfHttpProvider wrfProvider, ILoggingService logger) {
            _taskProvider = taskProvider;
            _logger = logger;
            _wrfProvider = wrfProvider;
        }



        /// <summary>
        /// Send the token to the WRF station, packed in UDP Broadcast datagrams.
        /// Run the UDP listening and the UDP broadcasting routines inside the same thread.
        /// Return as soon as a respone from the WRF station is received or as soon as the opportune Timeout is elapsed.
        /// </summary>
        /// <param name="deviceToken">Token from the cloud service.</param>
        /// <param name="Ssid">SSID of the WiFi network (usually it is Device_Setup_N)</param>
        /// <param name="Bssid">BSSID (MAC) of the WiFi network (usually Access Point internal MAC</param>
        /// <param name="Password">Password to joining the WiFi Network</param>
        /// <param name="HostAddress">BroadCast end of the WiFi network (always starts with 192.168.4 and ends with 192.168.4.255 with Device_Setup_N network)/></param>
        /// <param name="IsSSidHidden">true is Access Point broadcast of SSID is turned off.</param>
        /// <param name="timeZone">Time zone from GMT (ex.-5,0,1,...,13)/></param>
        /// <param name="dstZone">Day Light Saving Time (related to the time zone).</param>
        /// <param name="TimeoutMilliseconds">Timeout to abort the procedure and return, can be omitted.</param>
        /// <returns></returns>
        public async Task<SmartLinkUpResultCarrier> StartSmartLinkUpAsync(string deviceToken, string Ssid,
                                                                        string Bssid, string Password, string HostAddress,
                                                                        bool IsSSidHidden = false,
                                                                        int timeZone = 0, DayLightSavingTimeZone dstZone = DayLightSavingTimeZone.NONE,
                                                                        int TimeoutMilliseconds = -1)
        {

            if (IsRunning) {
                _logger.Log(LogLevel.Warning, this, () => "Trying to start SmartLinkup while it is running.");
                return new SmartLinkUpResultCarrier(SmartLinkUpResult.InstanceIsRunning, "", "");
            }

            // Accepted offsets are -11 to 13 inclusive.
            if (timeZone < -11 || timeZone > 13) {
                throw new ArgumentOutOfRangeException("timeZone", timeZone, "Must be a valid time zone");
            }

            IsRunning = true;
            // A Stop or a late reply of an earlier run may have left the interrupt set.
            lock (_locker) {
                _isInterrupted = false;
            }

            try {
                _ssid = Ssid;
                _bssid = Bssid;
                // A null password becomes empty before it reaches the generator and the reply-byte
                // calculation.
                _password = string.IsNullOrEmpty(Password) ? "" : Password;
                _isSsidHidden = IsSSidHidden;
                _token = deviceToken;

                _timeZone = timeZone;
                _dstZone = dstZone;

                _results = new List<SmartLinkUpResultCarrier>();

                // Create the Generator that will prepare all the byte arrays 
                // according to: Ssid (SSID), Bssid (BSSID), Password (Password), HostAddress (inet_addr).
                _generator = new SmartLinkUpGenerator(_ssid, _bssid, _password, HostAddress, _isSsidHidden);

                // Prepare these ancillary parameter to adapt service to our use case.
                // The Smart Service is ending when we get the response from the WRF station.
                _parameter = new SmartLinkUpParameters();

                // -1 keeps the default total wait from SmartLinkUpParameters.
                if (TimeoutMilliseconds != -1) {
                    _parameter.WaitUdpTotalMilliseconds = TimeoutMilliseconds;
                }

                // Dispatch Broadcast & UDP Listen on the same threads in parallel.
                // When a response from a WRF station will arrive, the broadcast will be stopped.
                await SetState(SmartLinkUpState.Broadcasting);

                // ListenAsync must be called first: it creates _udpListenTcs before its first
                // await, and BroadcastAsync or a Stop may complete that source.
                await Task.WhenAll(ListenAsync (), BroadcastAsync());

                // Reset the Interrupted flag before thread Synchronization.
                lock (_locker) {
                    _isInterrupted = false;
                }

                // The listen task ends only after an entry was added to _results (device reply,
                // broadcast timeout or Stop), so index 0 exists here. The earliest entry wins: a
                // reply followed by a Stop keeps the reply at index 0. Timeout and Cancelled
                // entries carry an empty address, so no token is sent for them.
                if (!string.IsNullOrEmpty(_results[0].DeviceAddress)) {

                    try {
                        // Pass the token to the WRF Station via WRF Interface.
                        await SetState(SmartLinkUpState.PassingToken);

                        // Please wait Wrf Station to come out from UDP state.
                        await Task.Delay(WaitWrfStationMillis);

                        if (await SendToken(_results[0].DeviceAddress)) {
                            _results[0].Result = SmartLinkUpResult.Success;
                        } else {
                            _results[0].Result = SmartLinkUpResult.Failed;
                        }
                    
                    } catch (Exception ex) {
                        _logger.Log(LogLevel.Error, this, () => ex.Message);
                        _results[0].Result = SmartLinkUpResult.Failed;
                    }

                }

                // In case a Cancel() was issued, return a Cancelled Result (otherwise Device Address was valued).
                if (_currentState == SmartLinkUpState.Cancelling) {
                    // This overrides even a Success from the token step if Stop was called
                    // meanwhile.
                    _results[0].Result = SmartLinkUpResult.Cancelled;
                }

                await SetState(SmartLinkUpState.Idle);

                return _results[0];
            } finally {
                // Also when listening, broadcasting or passing the token throws, so that a later start is not refused.
                IsRunning = false;
            }
        }

        public async Task<bool> StopSmartLinkUpAsync()
        {
            // Nothing to stop: an interrupt set now would cut short the next run.
            if (!IsRunning) {
                return false;
            }

            await SetState(SmartLinkUpState.Cancelling);

            lock (_locker) {
                _results.Add(new SmartLinkUpResultCarrier(SmartLinkUpResult.Cancelled, "", ""));
            }
            // This returns false when the listen task is already completed by a reply or a
            // timeout. In that case the Cancelled entry is not at index 0.
            var result = _udpListenTcs.TrySetResult(false);

            lock (_locker) {
                // The flag is set after the listener is released. The broadcast loop sees it at
                // its next check and stops after the datagram in progress.
                _isInterrupted = true;
            }

            return result;
        }

        private async Task SetState(SmartLinkUpState state)
        {
            _logger.Log(LogLevel.Verbose, this, () => $"SmartLinkup changed state from { _currentState } to { state }");

            _currentState = state;
            // Handlers run through the task provider on the main thread, and the state change
            // waits for them.
            await _taskProvider.ExecuteOnMainThreadAsync(() => StateChanged?.Invoke(this, new SmartLinkUpStateChangedEventArgs(_currentState)));
        }



        /// <summary>
        /// Start UDP Broadcast with credentials to send to the WRF Station.
        /// </summary>
        /// <returns>Returns true if UDP Broadcast succesfully finished.</returns>
        private async Task<bool> BroadcastAsync() {

            byte[][] GCBytesMatrix = _generator.GCBytesMatrix;
            byte[][] DCBytesMatrix = _generator.DCBytesMatrix;

            long StartTime = CurrentMillis;
            long nowTime = StartTime;
            // Backdating by one full cycle makes the first pass start with guide code.
            long lastSend = nowTime - _parameter.TimeoutTotalCodeMillisecond;
            int dataIndex = 0;

            bool isInterrupted;
            lock (_locker) { isInterrupted = _isInterrupted; }

            while (!isInterrupted) {

                // Each cycle of TimeoutTotalCodeMillisecond opens with a guide-code burst of up to
                // TimeoutGuideCodeMilliseconds. The rest of the cycle sends data code,
                // ONE_DATA_LEN entries per pass.
                if (nowTime - lastSend >= _parameter.TimeoutTotalCodeMillisecond) {

                    // Send GC Bytes for the time necessary to receive the UDP response, then continue with DC Bytes.
                    while (!isInterrupted && CurrentMillis - nowTime < _parameter.TimeoutGuideCodeMilliseconds) {
                        await SendData(GCBytesMatrix, 0, GCBytesMatrix.Length, 
                                        _parameter.GetTargetHostName(), _parameter.TargetPort, _parameter.IntervalGuideCodeMilliseconds);

                        // The guide-code burst also ends once the whole sending window has
                        // elapsed.
                        if (CurrentMillis - StartTime > _parameter.WaitUdpSendingMilliseconds) { break; }

                        lock (_locker) { isInterrupted = _isInterrupted; }
                    }

                    // nowTime still holds the cycle start here, so the guide-code burst counts
                    // toward the cycle length.
                    lastSend = nowTime;
                } else {
                    await SendData(DCBytesMatrix, dataIndex, ONE_DATA_LEN,
                                    _parameter.GetTargetHostName(), _parameter.TargetPort, _parameter.IntervalDataCodeMilliseconds);

                    // SendData reads entries offset to offset + 2, so this relies on
                    // DCBytesMatrix.Length being a multiple of ONE_DATA_LEN. For example, 12
                    // entries give offsets 0, 3, 6, 9, 0.
                    dataIndex = (dataIndex + ONE_DATA_LEN) % DCBytesMatrix.Length;
                }

                nowTime = CurrentMillis;

                if (nowTime - StartTime > _parameter.WaitUdpSendingMilliseconds) { break; }

                lock (_locker) { isInterrupted = _isInterrupted; }
            }


            // udpSenders waited too long to receive answers. Exit.
            if(CurrentMillis - nowTime < _parameter.TimeoutTotalCodeMillisecond) {
                // Simulate a receive message with a timeout error.
                lock (_locker) {
                    // The timeout entry is added only when neither a reply nor a Stop has added
                    // one. The lock keeps this check and add atomic with respect to the listener's
                    // add.
                    if (_results.Count == 0) {
                        _results.Add(new SmartLinkUpResultCarrier(SmartLinkUpResult.Timeout, "", ""));
                        _udpListenTcs.TrySetResult(false);
                    }
                }
            }
            
            
            _logger.Log(LogLevel.Information, this, () => $"Upd broadcast finished.");

            return true;
        }

        /// <summary>
        /// Start listening UDP datagrams on the network.
        /// </summary>
        /// <returns>Returns true if the expected datagram was successfully received.</returns>
        private async Task<bool> ListenAsync() {

            _logger.Log(LogLevel.Verbose, this, () => $"Start UDP Listening.. ");

            // Construct a byte array to identify a WRF response in UDP datagrams.
            var ssidAndPasswordBytes = ByteHelper.GetBytesByString(_ssid + _password);
            // A station reply is recognised by its first byte. For example, if the SSID and
            // password together give 11 bytes, the expected first byte is 20.
            ExpectOneByte = (byte)(ssidAndPasswordBytes.Length + 9);

            _udpListenTcs = new TaskCompletionSource<bool>();

            using (var udpReceiver = new UdpSocketReceiver()) {
                EventHandler<UdpSocketMessageReceivedEventArgs> messageReceivedHandler = null;

                // Construct the receive-UDP-datagram handler.
                messageReceivedHandler = (object sender, UdpSocketMessageReceivedEventArgs e) => {
                    // Datagrams of any other length are ignored.
                    byte[] data = IsSpecLength(e.ByteData, _parameter.SmartLinkUpResultTotalLength);

                    // Condition to check that the UDP response is a WRF Station response.
                    if (data != null && data[0] == ExpectOneByte) {

                        // The handler is unsubscribed so that later matching datagrams cannot add
                        // more results.
                        udpReceiver.MessageReceived -= messageReceivedHandler; // Receiver is no longer needed.

                        string deviceMac = ByteHelper.ParseBssid(data, _parameter.SmartLinkUpResultOneLength, _parameter.SmartLinkUpResultMacLength);
                        string deviceAddress = e.RemoteAddress;

                        lock (_locker) {
                            _results.Add(new SmartLinkUpResultCarrier(SmartLinkUpResult.InstanceIsRunning, deviceMac, deviceAddress));
                        }

                        _logger.Log(LogLevel.Information, this, () => $"Received correct UDP Broadcast => BSSID:{deviceMac}, Address:{deviceAddress}");

                        lock (_locker) {
                            _isInterrupted = true;
                        }
                    
                        // TrySetResult is used because a Stop or the broadcast timeout may already
                        // have completed the source.
                        _udpListenTcs.TrySetResult(true);
                    }
                };

                udpReceiver.MessageReceived += messageReceivedHandler;

                // Start UDP Listen on the specific port.
                await udpReceiver.StartListeningAsync(_parameter.ListeningPort);

                return await _udpListenTcs.Task;
            }
        }

        private byte[] IsSpecLength(byte[] data, int length) {
            if (data.Length != length) {
                _logger.Log(LogLevel.Warning, this, () => $"Received length({data.Length}) is different from expected lenght({length})");
                return null;
            }

            return data;
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        /// <param name="address"></param>
        /// <param name="port"></param>
        /// <param name="interval"></param>
        private async Task SendData(byte[][] data, int offset, int count, string address, int port, long interval) {

            // Using C# UDP Socket Plugin from here !
            using (var udpClient = new UdpSocketClient() ) {

                if (data == null || data.Length <= 0) {
                    _logger.Log(LogLevel.Error, this, () => "SendData(): data == null or length <= 0");
                    return;
                }

                // The static stop flag is checked before each datagram. Once it is set, no entries
                // are sent.
                for (int i = offset; !_broadcastIsStopped && i < offset + count; i++) {
                    if (data[i].Length == 0) {
                        continue;
                    }
                    
                    try {
                        // UDP Broadcast an array of bytes obtained from SmartLinkup parameters to the specific port address.
                        await udpClient.SendToAsync(data[i], data[i].Length, address, port);
                    } catch (Exception ex) {
                        _logger.Log(LogLevel.Error, this, () => "UDP Send: " + ex.Message);
                        break;
                    }

                    try {
                        // Wait a predetermined time for the WRF Station to receive the datagram and deliver it to the WIFI Chip.
                        await Task.Delay((int)interval);
                    } catch (Exception ex) {
                        _logger.Log(LogLevel.Error, this, () => "UDP Send: " + ex.Message);
                        _broadcastIsStopped = true;
                        break;
                    }

                }
            }

        }

        /// <summary>
        /// Send the token to the WRF station via HTTP (WRF Interface).
        /// </summary>
        /// <param name="deviceAddress"></param>
        /// <returns></returns>
        private Task<bool> SendToken(string deviceAddress) {
            // There is one attempt plus up to 5 retries, 1.5 s apart, but only when an exception
            // is thrown. A reply other than "OK" returns false at once. The last exception
            // propagates to the caller's catch.
            return Policy
                .Handle<Exception>()
                .WaitAndRetryAsync(5, retryAttempt => TimeSpan.FromSeconds(1.5) )
                .ExecuteAsync(async () => (await _wrfProvider.SendToken(deviceAddress, _token, _timeZone, _dstZone)).Result == "OK" );
        }

        private long CurrentMillis {
            get {
                // Elapsed times are based on the local wall clock, so a clock change shifts them.
                return DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            }
        }
    }

}
