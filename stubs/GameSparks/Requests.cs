// Stand-in for the game-server SDK's requests and responses: each request's Send answers
// synchronously (the callback runs before Send returns) through the server stand-in, GameServer.
using System;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class GSResponse
    {
        public GSData Errors { get; internal set; }
        public GSData ScriptData { get; internal set; }
        public string UserId { get; internal set; }
        public bool HasErrors => Errors != null;
    }

    public class AuthenticationResponse : GSResponse { }
    public class RegistrationResponse : GSResponse { }
    public class LogEventResponse : GSResponse { }
}

namespace GameSparks.Api.Requests
{
    public abstract class GSRequest<TRequest, TResponse> where TRequest : GSRequest<TRequest, TResponse> where TResponse : GSResponse, new()
    {
        protected readonly GSRequestData attributes = new GSRequestData();
        protected abstract string kind { get; }

        /// <summary>
        /// The timeout is dropped here, so a request can never time out, and the callback runs with
        /// whatever GameServer.answer filled in. In the GameSparks SDK this value sets how long
        /// Send waits for an answer before it fails the request.
        /// </summary>
        public TRequest SetMaxResponseTimeInMillis(long millis) => (TRequest)this;

        protected TRequest set(string key, object value) { attributes.Add(key, value); return (TRequest)this; }

        public void Send(Action<TResponse> callback)
        {
            TResponse response = new TResponse();
            GameServer.answer(kind, attributes, response);
            callback?.Invoke(response);
        }
    }

    public class AuthenticationRequest : GSRequest<AuthenticationRequest, AuthenticationResponse>
    {
        protected override string kind => "auth";
        public AuthenticationRequest SetUserName(string name) => set("userName", name);
        public AuthenticationRequest SetPassword(string password) => set("password", password);
    }

    public class RegistrationRequest : GSRequest<RegistrationRequest, RegistrationResponse>
    {
        protected override string kind => "register";
        public RegistrationRequest SetUserName(string name) => set("userName", name);
        public RegistrationRequest SetPassword(string password) => set("password", password);
        public RegistrationRequest SetDisplayName(string name) => set("displayName", name);
    }

    public class LogEventRequest : GSRequest<LogEventRequest, LogEventResponse>
    {
        string eventKey;
        protected override string kind => eventKey;
        public LogEventRequest SetEventKey(string key) { eventKey = key; return this; }
        public LogEventRequest SetEventAttribute(string key, GSData value) => set(key, value);
        public LogEventRequest SetEventAttribute(string key, string value) => set(key, value);
        public LogEventRequest SetEventAttribute(string key, long value) => set(key, value);
        public LogEventRequest SetEventAttribute(string key, int value) => set(key, (long)value);
    }
}

namespace GameSparks.Api.Messages
{
    // The SDK's server-pushed messages; the game only imports the namespace.
    public abstract class GSMessage { }
}

namespace GameSparks.Platforms
{
    // The SDK's timer that the platform drives; the game's IControlledTimer extends it.
    public interface IGameSparksTimer { }
}
