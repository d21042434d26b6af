using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
    using System;

    /// <summary>Sets up events from implementations.</summary>
    public interface IEventsClient
    {
        /// <summary>Fetch the event with the given ID</summary>
        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        /// <summary>Fetch all game events for the current player</summary>
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>Increments the event given by <c>eventId</c> by <c>stepsToIncrement</c></summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="stepsToIncrement">Steps to increment.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
