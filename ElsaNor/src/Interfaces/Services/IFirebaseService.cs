/*
 * Wraps Firebase setup, topic subscriptions, the registration token, and reporting of non-fatal
 * exceptions with optional properties and custom keys.
 */
using System;
using System.Collections.Generic;

namespace ElsaNor.Interfaces.Services
{
    public interface IFirebaseService
    {
        void SubscribeToTopic(string topic);

        void UnsubscribeFromTopic(string topic);

        void UnregisterFromFirebase();

        string GetToken();

        bool IsAvailable();

        void Initialize();

        void LogNonFatalException(Exception e, Dictionary<string, string> prop = null);

        void AddCustomKey(string key, string value);
    }
}
