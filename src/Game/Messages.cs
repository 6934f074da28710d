/*
 * A process-wide publish/subscribe bus keyed by message ID strings. Initialize creates the single
 * instance. Subscribe stores a (listener, callback) pair under an ID, creating the entry the first
 * time that ID is used. Send calls every pair for that ID in subscription order, passing the
 * sender and an optional parameter, synchronously inside the call. Unsubscribe removes the first
 * pair that matches both listener and callback. Deinitialize clears everything and drops the
 * instance, after which Subscribe and Unsubscribe do nothing.
 */
#region Using Statements

using System;
using System.Collections.Generic;

#endregion

namespace Game
{
    /// <summary>
    /// Messages
    /// </summary>
    public class Messages
    {
        #region Static members

        /// <summary>
        /// Send
        /// </summary>
        public static void Send(string messageID, object sender, object param = null)
        {
            // Get message data
            MessageData data = m_Instance.GetMessageData(messageID);
            // An ID that nobody has ever subscribed to has no entry, so sending it does nothing.
            // Unlike Subscribe, Send does not check the instance, so Initialize must have run
            // first.
            if (data == null)
            {
                return;
            }

            // Call subscribers: a copy, so a callback that unsubscribes during the send does not
            // make the loop skip the subscriber after it
            List<ReceiverData> subscribers = new List<ReceiverData>(data.Subscribers);
            for (int i = 0; i < subscribers.Count; i++)
            {
                // Every subscriber receives the same sender and parameter; param defaults to null
                // when the caller leaves it out.
                subscribers[i].Callback(sender, param);
            }
        }

        /// <summary>
        /// Subscribe
        /// </summary>
        public static void Subscribe(string messageID, object listener, Action<object, object> onMessageReceived)
        {
            // Check if messages are allowed
            if (m_Instance == null)
            {
                // Before Initialize, or after Deinitialize, subscriptions are silently ignored.
                return;
            }

            MessageData data = m_Instance.GetMessageData(messageID);
            if (data == null)
            {
                data = new MessageData();
                data.MessageID = messageID;
                // Entries are only ever removed by Deinitialize, even when they have no
                // subscribers left.
                m_Instance.m_MessageData.Add(data);
            }

            // There is no duplicate check; subscribing the same pair twice makes it run twice per
            // send and needs two unsubscribes to remove.
            data.Add(listener, onMessageReceived);
        }

        /// <summary>
        /// Unsubscribe
        /// </summary>
        public static void Unsubscribe(string messageID, object subscriber, Action<object, object> onMessageReceived)
        {
            // Check if messages is allowed
            if (m_Instance == null)
            {
                // Silently does nothing before Initialize or after Deinitialize.
                return;
            }

            // Get message data
            MessageData data = m_Instance.GetMessageData(messageID);
            if (data == null)
            {
                // Unsubscribing from an ID that was never subscribed does nothing.
                return;
            }

            // Unsubscribe
            data.Remove(subscriber, onMessageReceived);
        }

        /// <summary>
        /// Deinitialize
        /// </summary>
        public static void Deinitialize()
        {
            if (m_Instance == null)
            {
                return;
            }

            // With no data list there is nothing to clear, and the instance is left in place.
            if (m_Instance.m_MessageData == null)
            {
                return;
            }

            m_Instance.m_MessageData.Clear();
            // Dropping the instance makes later Subscribe and Unsubscribe calls return early until
            // Initialize runs again.
            m_Instance = null;
        }

        #endregion

        #region Members

        /// <summary>
        /// Instance
        /// </summary>
        private static Messages m_Instance = null;

        /// <summary>
        /// Messages
        /// </summary>
        private List<MessageData> m_MessageData = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        private Messages()
        {
            // Room for 128 IDs is reserved up front, since an entry is added for each distinct ID
            // subscribed.
            m_MessageData = new List<MessageData>(128);
        }

        #endregion

        #region Initializers

        /// <summary>
        /// Initialize
        /// </summary>
        public static void Initialize()
        {
            // Calling this again replaces the instance and discards every existing subscription.
            m_Instance = new Messages();
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Gets message data
        /// </summary>
        private MessageData GetMessageData(string messageID)
        {
            // A linear scan with ordinal string comparison, so the cost grows with the number of
            // distinct IDs.
            for (int i = 0; i < m_MessageData.Count; i++)
            {
                MessageData data = m_MessageData[i];
                if (data.MessageID == messageID)
                {
                    return data;
                }
            }
            return null;
        }

        #endregion

        #region Type defintions

        /// <summary>
        /// Message data
        /// </summary>
        private class MessageData
        {
            /// <summary>
            /// Message id
            /// </summary>
            public string MessageID;

            /// <summary>
            /// Subscribers
            /// </summary>
            public List<ReceiverData> Subscribers = new List<ReceiverData>();

            /// <summary>
            /// Add
            /// </summary>
            public void Add(object subscriber, Action<object, object> callback)
            {
                // Pairs are kept in subscription order, which is the order Send calls them in.
                Subscribers.Add(new ReceiverData(subscriber, callback));
            }

            /// <summary>
            /// Remove
            /// </summary>
            public void Remove(object subscriber, Action<object, object> callback)
            {
                // The listener is compared by reference and the callback by delegate equality;
                // only the first matching pair is removed.
                ReceiverData data = Subscribers.Find(obj => (obj.Receiver == subscriber && callback == obj.Callback));
                if (data == null)
                {
                    return;
                }
                Subscribers.Remove(data);
            }
        }

        /// <summary>
        /// Receiever data
        /// </summary>
        private class ReceiverData
        {
            /// <summary>
            /// Receiver
            /// </summary>
            public object Receiver;

            /// <summary>
            /// Callback
            /// </summary>
            public Action<object, object> Callback;

            /// <summary>
            /// Constructor
            /// </summary>
            public ReceiverData(object receiver, Action<object, object> callback)
            {
                // Both values are stored as given, to be matched later by Remove.
                Receiver = receiver;
                Callback = callback;
            }
        }

        #endregion
    }
}
