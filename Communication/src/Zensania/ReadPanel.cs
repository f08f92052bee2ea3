/*
 * Reads one panel's state with a timeout. Start subscribes to panel read responses, arms a
 * 50-second timer and sends the request. Whichever comes first, a matching response or the timer,
 * publishes PanelReadFinished or PanelReadTimeout and calls Finish. timerLock and the finished
 * flag let only one of the two outcomes be published.
 */
using Communication.Zensania.Messages;
using System;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Communication.Zensania
{
    public class ReadPanel
    {
        private readonly MessageBus bus;
        private readonly MessageBroadcaster broadcaster;
        private Action unsubscribe;
        private bool finished;
        private Timer timer;
        object timerLock = new object();
        /// <summary>
        /// Milliseconds, the unit System.Timers.Timer.Interval expects.
        /// </summary>
        private int timeout = 50 * 1000;

        private PanelState state = new PanelState();

        public ReadPanel(MessageBus bus, MessageBroadcaster broadcaster)
        {
            this.bus = bus;
            this.broadcaster = broadcaster;

            timer = new Timer();
            timer.Elapsed += Timer_Elapsed;
            timer.Interval = timeout;
        }

        /// <summary>
        /// Subscribes to the panel's ReadPanelResponse, arms the timeout and sends the request. The
        /// first answer from dest's type and address publishes PanelReadFinished.
        /// </summary>
        public void Start(Destination dest)
        {
            unsubscribe = broadcaster.SubscribeToZensania<ReadPanelResponse>("Panel:ReadPanelResponse", response =>
            {
                // Only unit type and address are compared; the port of either destination is
                // ignored.
                if (response.Destination.Type != dest.Type || response.Destination.Address != dest.Address)
                    return;
                lock (timerLock)
                {
                    if (finished)
                        return;
                    broadcaster.Publish(new PanelReadFinished { Destination = dest, PanelState = response.Panel });
                    Finish();
                }
            });
            // The subscription exists before the request is sent, so a reply that comes back at
            // once still finds the handler.
            timer.Enabled = true;
            bus.Send(new ReadPanelRequest(dest));
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (timerLock)
            {
                if (finished)
                {
                    return;
                }
                broadcaster.Publish(new PanelReadTimeout());
                Finish();
            }

        }

        /// <summary>
        /// Both outcome paths call this while they already hold timerLock, which works because C#
        /// locks are reentrant. finished is never cleared, so the instance reports at most one
        /// outcome, and a later Start publishes nothing.
        /// </summary>
        public void Finish()
        {
            lock (timerLock)
            {
                finished = true;
                unsubscribe?.Invoke();
                timer.Stop();
            }
        }
    }
    
    public class PanelReadFinished : IMessage
    {
        public string Type => "PanelReadFinished";
        public Destination Destination { get; set; }
        public PanelState PanelState { get; set; }
    }

    public class PanelReadTimeout : IMessage
    {
        public string Type => "PanelReadTimeout";
    }
}
