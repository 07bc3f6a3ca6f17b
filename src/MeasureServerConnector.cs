using System;
using System.Threading;
using Pegasus.Common.Contracts.MeasureEngine;
using Prism.Events;

namespace Pegasus.Client.Core.Messaging
{
    public class MeasureServerConnector
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IConnectionStateClient _connectionStateClient;
        private readonly Timer _heartBeatTimer;
        private DateTime _heartBeatTimeUpdated;
        // The handlers and the timer tick run on different threads, so each checks and sets the
        // time and the connection flags under this lock.
        private readonly object _stateLock = new object();
        private const int HeartBeatTimeoutSeconds = 10;
        private const int HeartBeatInterval = 3 * 1000;
        private const int HeartBeatDueTime = 2 * 1000;

        public MeasureServerConnector(IEventAggregator eventAggregator, IConnectionStateClient connectionStateClient)
        {
            _eventAggregator = eventAggregator;
            _connectionStateClient = connectionStateClient;
            // The timer is created stopped, so no heartbeat is checked or sent until Run is
            // called.
            _heartBeatTimer = new Timer(OnHeartBeatElapsed, null, Timeout.Infinite, Timeout.Infinite);

            eventAggregator.GetEvent<PubSubEvent<IInstrumentConnectionStateChanged>>().Subscribe(OnHandleInstrumentConnectionStateUpdated);
            eventAggregator.GetEvent<PubSubEvent<IPcServiceHeartbeatAck>>().Subscribe(OnHandlePcServiceHeartbeatAck);
        }

        public void Run()
        {
            // The first tick comes 2 seconds after Run, then one every 3 seconds. With a 10 second
            // timeout, about three missed acks in a row mark the server as lost.
            _heartBeatTimer.Change(HeartBeatDueTime, HeartBeatInterval);
        }

        private void OnHandlePcServiceHeartbeatAck(IPcServiceHeartbeatAck message)
        {
            lock (_stateLock)
            {
                // The time is refreshed on every ack, even when the state is unchanged, because the
                // timer checks staleness against this value.
                _heartBeatTimeUpdated = DateTime.UtcNow;
                // The state is published only on the change from disconnected to connected, so steady
                // acks do not flood subscribers.
                if (!ConnectionState.Current.IsMeasureServerConnected)
                {
                    // updating connection states and publish
                    ConnectionState.Current.IsMeasureServerConnected = true;
                    ConnectionState.Current.IsInstrumentConnected = message.IsInstrumentConnected;
                    _eventAggregator.GetEvent<PubSubEvent<IConnectionStateChanged>>().Publish(new ConnectionStateChanged
                    {
                        NewState = ConnectionState.Current
                    });
                }
            }
        }

        private void OnHandleInstrumentConnectionStateUpdated(IInstrumentConnectionStateChanged message)
        {
            lock (_stateLock)
            {
                // An instrument state message can only come from the measurement server, so receiving
                // one also marks the server as connected and counts as contact with it.
                _heartBeatTimeUpdated = DateTime.UtcNow;
                ConnectionState.Current.IsMeasureServerConnected = true;
                ConnectionState.Current.IsInstrumentConnected = message.IsConnected;
                _eventAggregator.GetEvent<PubSubEvent<IConnectionStateChanged>>().Publish(new ConnectionStateChanged
                {
                    NewState = ConnectionState.Current
                });
            }
        }

        private void OnHeartBeatElapsed(object state)
        {
            lock (_stateLock)
            {
                // Before any ack or instrument notice arrives, _heartBeatTimeUpdated is
                // DateTime.MinValue, so the first tick already counts as timed out. Because the server
                // flag starts out false, nothing is published until a real connect happens. Example:
                // last ack at 12:00:00, so a tick after 12:00:10 trips this check. The times are UTC,
                // so a change of the local clock does not move them.
                if (_heartBeatTimeUpdated.AddSeconds(HeartBeatTimeoutSeconds) < DateTime.UtcNow)
                {
                    if (ConnectionState.Current.IsMeasureServerConnected)
                    {
                        // set state and publish
                        ConnectionState.Current.IsMeasureServerConnected = false;
                        // The instrument state comes only through the server, so losing the server
                        // also clears the instrument flag.
                        ConnectionState.Current.IsInstrumentConnected = false;
                        _eventAggregator.GetEvent<PubSubEvent<IConnectionStateChanged>>().Publish(new ConnectionStateChanged
                        {
                            NewState = ConnectionState.Current
                        });
                    }
                }

                // Health is published on every tick, not just on change, and is true only when both
                // the server and the instrument are connected.
                _eventAggregator.GetEvent<PubSubEvent<ISystemHealthyStateChanged>>().Publish(new SystemHealthyStateChanged
                    {
                        IsHealthy = ConnectionState.Current.IsInstrumentConnected && ConnectionState.Current.IsMeasureServerConnected
                    });
            }
            // The next heartbeat is sent after the check, so its ack is judged on a later tick.
            _connectionStateClient.SendHeartBeatCommand();
        }
    }
}
