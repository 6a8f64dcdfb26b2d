// Stand-in for the GameSparks SDK (local backend), written from the game's callers: the requests the game sends.
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    /// <summary>Runs a named server event; GSBackend answers it on a later frame.</summary>
    public class LogEventRequest
    {
        string eventKey;
        readonly Dictionary<string, object> attributes = new Dictionary<string, object>();

        public LogEventRequest SetEventKey(string key) { eventKey = key; return this; }
        public LogEventRequest SetEventAttribute(string name, string value) { attributes[name] = value; return this; }
        public LogEventRequest SetEventAttribute(string name, long value) { attributes[name] = value; return this; }

        public void Send(Action<LogEventResponse> callback)
        {
            GSBackend.Submit("LogEventRequest", eventKey, attributes, body => { if (callback != null) callback(new LogEventResponse(body)); });
        }
    }

    public class DeviceAuthenticationRequest
    {
        public void Send(Action<AuthenticationResponse> callback)
        {
            GSBackend.Submit("DeviceAuthenticationRequest", null, null, body => { if (callback != null) callback(new AuthenticationResponse(body)); });
        }
    }

    public class AccountDetailsRequest
    {
        public void Send(Action<AccountDetailsResponse> callback)
        {
            GSBackend.Submit("AccountDetailsRequest", null, null, body => { if (callback != null) callback(new AccountDetailsResponse(body)); });
        }
    }

    public class ListVirtualGoodsRequest
    {
        public void Send(Action<ListVirtualGoodsResponse> callback)
        {
            GSBackend.Submit("ListVirtualGoodsRequest", null, null, body => { if (callback != null) callback(new ListVirtualGoodsResponse(body)); });
        }
    }

    /// <summary>Hands a Google Play receipt (signed data + signature) over to be checked and credited.</summary>
    public class GooglePlayBuyGoodsRequest
    {
        readonly Dictionary<string, object> attributes = new Dictionary<string, object>();

        public GooglePlayBuyGoodsRequest SetSignature(string signature) { attributes["signature"] = signature; return this; }
        public GooglePlayBuyGoodsRequest SetSignedData(string signedData) { attributes["signedData"] = signedData; return this; }

        public void Send(Action<BuyVirtualGoodResponse> callback)
        {
            GSBackend.Submit("GooglePlayBuyGoodsRequest", null, attributes, body => { if (callback != null) callback(new BuyVirtualGoodResponse(body)); });
        }
    }
}
