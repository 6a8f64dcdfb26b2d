// Stand-in for the GameSparks SDK (local backend), written from the game's callers: the answers requests get.
using GameSparks.Core;

namespace GameSparks.Api
{
    /// <summary>An answer: BaseData is the whole body; "scriptData" and "error" are views into it.</summary>
    public class GSResponse
    {
        internal GSResponse(GSData body) { BaseData = body; }

        public GSData BaseData { get; private set; }
        public GSData Errors { get { return BaseData.GetGSData("error"); } }
        public bool HasErrors { get { return Errors != null; } }
        public GSData ScriptData { get { return BaseData.GetGSData("scriptData"); } }
        public string JSONString { get { return BaseData.JSON; } }
    }
}

namespace GameSparks.Api.Responses
{
    public class LogEventResponse : GSResponse { internal LogEventResponse(GSData body) : base(body) { } }

    public class AuthenticationResponse : GSResponse { internal AuthenticationResponse(GSData body) : base(body) { } }

    public class ListVirtualGoodsResponse : GSResponse { internal ListVirtualGoodsResponse(GSData body) : base(body) { } }

    public class BuyVirtualGoodResponse : GSResponse { internal BuyVirtualGoodResponse(GSData body) : base(body) { } }

    public class AccountDetailsResponse : GSResponse
    {
        internal AccountDetailsResponse(GSData body) : base(body) { }

        public string DisplayName { get { return BaseData.GetString("displayName"); } }
        public string UserId { get { return BaseData.GetString("userId"); } }
        public GSData Currencies { get { return BaseData.GetGSData("currencies"); } }
        public _Location Location { get { return new _Location(); } }

        /// <summary>The player's location; the game only keeps the reference.</summary>
        public class _Location { internal _Location() { } }
    }
}
