/*
 * Process-wide singleton that relays alarm events to subscribers. Callers reach the single
 * instance through GetInstance and call NotifyEvent, and each handler attached to
 * EventNotification receives the alarm wrapped as an object in EventInfoArgs.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.Models
{
	public class EventInfoArgs : EventArgs
	{
		public object EventInfo { get; set; }

		public EventInfoArgs(object @event)
		{
			EventInfo = @event;
		}
	}

	public class EventMonitorAgent
    {
        #region ATTRIBUTES

        private static readonly EventMonitorAgent _Instance = new EventMonitorAgent();

        #endregion

        #region OBJECT CONSTRUCTION & GETTER

        private EventMonitorAgent()
        {
        }

        public static EventMonitorAgent GetInstance()
        {
            return _Instance;
        }

        #endregion

        #region EVENTS

        public event EventHandler<EventInfoArgs> EventNotification;

        #endregion



        #region METHODS

        public void NotifyEvent(AlarmEvent @event)
        {
            // The null-conditional invoke makes a call with no subscribers a no-op, and handlers
            // run synchronously on the caller's thread.
            EventNotification?.Invoke(this, new EventInfoArgs(@event));
        }
        #endregion
    }
}
