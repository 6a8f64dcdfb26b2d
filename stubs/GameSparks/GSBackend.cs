// Stand-in for the GameSparks SDK (local backend), written from the game's callers: the backend's state, its answers and its controls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using GameSparks.Api.Messages;

namespace GameSparks.Core
{
    /// <summary>
    /// The local backend. Its state starts as the embedded backend.json; requests are recorded in
    /// Sent when sent and answered through Host.Later on a later frame, in the order sent.
    /// </summary>
    public static class GSBackend
    {
        /// <summary>One request as sent: Kind is the request class name, EventKey is set for LogEventRequest.</summary>
        public class SentRequest
        {
            public string Kind;
            public string EventKey;
            public Dictionary<string, object> Attributes;

            public override string ToString()
            {
                return Kind + " " + EventKey + " {" + string.Join(", ", Attributes.Select(kv => kv.Key + "=" + kv.Value)) + "}";
            }
        }

        public static readonly List<SentRequest> Sent = new List<SentRequest>();

        /// <summary>When true, DeviceAuthenticationRequest answers with an error (cleared by Reset).</summary>
        public static bool FailAuthentication;

        /// <summary>Request kinds or event keys (e.g. "AccountDetailsRequest", "REQUEST_SKINS") answered with an error (cleared by Reset).</summary>
        public static readonly HashSet<string> FailRequests = new HashSet<string>();

        internal static bool Authenticated;

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        // Currency ID n (as the game sends it) is Currencies[n - 1].
        static readonly string[] Currencies = { "COIN", "CARTRIDGE", "SODA", "FAME" };
        // Inventory type -> { metaData collection, field naming the owning item, owning item's type }.
        static readonly Dictionary<string, string[]> Kinds = new Dictionary<string, string[]>
        {
            { "HERO", new[] { "Hero", null, null } },
            { "WEAPON", new[] { "Weapon", null, null } },
            { "HEROSKIN", new[] { "HeroSkins", "hero_id", "HERO" } },
            { "WEAPONSKIN", new[] { "WeaponSkins", "weapon_id", "WEAPON" } },
        };
        static readonly Dictionary<string, string> receipts = new Dictionary<string, string>();
        static string template;
        static GSData db;
        static int generation, receiptCount;

        static GSBackend()
        {
            Host.OnReset += Reset;
            Load();
        }

        internal static void EnsureHooked() { }

        /// <summary>Restores backend.json and forgets requests, listeners, sign-in, receipts and pending answers.</summary>
        public static void Reset()
        {
            Load();
            Sent.Clear();
            ScriptMessage.Listener = null;
            Authenticated = false;
            FailAuthentication = false;
            FailRequests.Clear();
            receipts.Clear();
            generation++;
        }

        static void Load()
        {
            if (template == null)
            {
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GameSparks.backend.json"))
                {
                    if (stream == null) throw new InvalidOperationException("GameSparks stand-in: embedded resource GameSparks.backend.json is missing");
                    using (var reader = new StreamReader(stream)) template = reader.ReadToEnd();
                }
            }
            db = GSData.Parse(template);
        }

        /// <summary>Delivers a pushed message (e.g. "LEVEL_UP") to ScriptMessage.Listener on the next frame.</summary>
        public static void Push(string extCode, GSData data)
        {
            int gen = generation;
            Host.Later(() => { if (gen == generation && ScriptMessage.Listener != null) ScriptMessage.Listener(new ScriptMessage(extCode, data)); });
        }

        /// <summary>
        /// For the billing stand-in: a receipt for a purchase it let through. GooglePlayBuyGoodsRequest
        /// accepts this signature with this signed data once.
        /// </summary>
        public static (string SignedData, string Signature) IssueReceipt(string productId)
        {
            receiptCount++;
            string signedData = GSData.Of("orderId", "GPA.LOCAL-" + receiptCount, "packageName", "com.example.zombies", "productId", productId,
                "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), "purchaseState", 0L, "purchaseToken", "local-token-" + receiptCount).JSON;
            string signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(signedData)));
            receipts[signature] = signedData;
            return (signedData, signature);
        }

        internal static void Submit(string kind, string eventKey, Dictionary<string, object> attributes, Action<GSData> deliver)
        {
            var attrs = attributes == null ? new Dictionary<string, object>() : new Dictionary<string, object>(attributes);
            Sent.Add(new SentRequest { Kind = kind, EventKey = eventKey, Attributes = attrs });
            int gen = generation;
            Host.Later(() => { if (gen == generation) deliver(Answer(kind, eventKey, attrs)); });
        }

        static GSData Answer(string kind, string key, Dictionary<string, object> a)
        {
            GSData body;
            try { body = Handle(kind, key, a); }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
            {
                body = Error("INVALID_REQUEST", e.Message);
            }
            if (body.ContainsKey("error")) UnityEngine.Debug.Log("GameSparks stand-in: " + kind + " " + key + " refused: " + body.JSON);
            return body;
        }

        static GSData Handle(string kind, string key, Dictionary<string, object> a)
        {
            GSData account = db.GetGSData("account");
            if (FailRequests.Contains(kind) || (key != null && FailRequests.Contains(key))) return Error("REQUEST_FAILED");
            switch (kind)
            {
                case "DeviceAuthenticationRequest":
                    if (FailAuthentication) return Error("DEVICE_AUTHENTICATION_FAILED");
                    Authenticated = true;
                    return GSData.Of("userId", account.GetString("userId"), "displayName", account.GetString("displayName"), "newPlayer", false);
                case "AccountDetailsRequest":
                    return Copy(GSData.Of("userId", account.GetString("userId"), "displayName", account.GetString("displayName"),
                        "currencies", Wallet, "scriptData", account.GetGSData("scriptData")));
                case "ListVirtualGoodsRequest":
                    return Copy(GSData.Of("virtualGoods", db.BaseData["virtualGoods"]));
                case "GooglePlayBuyGoodsRequest":
                    return BuyGoods(Str(a, "signature"), Str(a, "signedData"));
                default:
                    return Event(key, a);
            }
        }

        static GSData Event(string key, Dictionary<string, object> a)
        {
            GSData player = db.GetGSData("player"), meta = db.GetGSData("metaData"), account = db.GetGSData("account");
            switch (key)
            {
                case "REQUEST_WEAPON_DATA":
                    return Reply("weaponData", meta.BaseData["Weapon"]);
                case "REQUEST_META_DATA":
                    return meta.ContainsKey(Str(a, "NAME")) ? Reply("metaData", meta.BaseData[Str(a, "NAME")]) : Error("UNKNOWN_META_DATA");
                case "REQUEST_SKINS":
                {
                    string[] skins;
                    string id = Str(a, "ITEM_ID");
                    if (!Kinds.TryGetValue(Str(a, "TYPE") + "SKIN", out skins) || FindMeta(Kinds[skins[2]][0], id) == null) return Error("UNKNOWN_ITEM");
                    return Reply("metaData", meta.GetGSDataList(skins[0]).Where(s => s.GetString(skins[1]) == id).ToList<object>());
                }
                case "REQUEST_INVENTORY_ITEM":
                    return Owns(Str(a, "TYPE"), Str(a, "ITEM_ID")) ? Reply("item", GSData.Of("type", Str(a, "TYPE"), "id", Str(a, "ITEM_ID"))) : Error("ITEM_NOT_OWNED");
                case "PURCHASE_ITEM":
                    return Purchase(Str(a, "TYPE"), Str(a, "META_NAME"), Str(a, "META_ID"));
                case "EQUIP_ITEM":
                    foreach (var pair in new[] { "WEAPON_ID", "weapon", "WEAPON_SKIN_ID", "weapon_skin", "HERO_ID", "hero", "HERO_SKIN_ID", "hero_skin" }.Chunk(2))
                    {
                        string value = Str(a, pair[0]);
                        if (value != null && value != "NULL") player.BaseData[pair[1]] = value;
                    }
                    return new GSData();
                case "REQUEST_RUNTIME_COLLECTION":
                {
                    string name = Str(a, "COLLECTION_NAME");
                    GSData collection = name == "playerData" ? player : db.GetGSData("collections").GetGSData(name ?? "");
                    return collection != null ? Reply("data", collection) : Error("UNKNOWN_COLLECTION");
                }
                case "REQUEST_PLAYER_DATA":
                    return Reply("playerData", player);
                case "REQUEST_PROPERTIES":
                {
                    GSData property = db.GetGSData("properties").GetGSData(Str(a, "SHORT_CODE") ?? "");
                    return property != null ? Reply("value", property) : Error("UNKNOWN_PROPERTY");
                }
                case "REQUEST_DAILY_REWARD":
                {
                    GSData daily = player.GetGSData("dailyReward");
                    return Reply("data", GSData.Of("properties", db.GetGSData("rewardProperties"),
                        "requestReward", daily.GetString("lastClaimDay") != Today, "lastReward", daily.GetLong("lastReward")));
                }
                case "TRIGGER_DAILY_REWARD":
                    return TriggerDailyReward(player.GetGSData("dailyReward"));
                case "REQUEST_BEAT_LEVEL":
                    return Reply("BeatenLevels", player.GetGSDataList("beatenLevels").Where(l => l.GetString("CampaignID") == Str(a, "CAMPAIGN_ID")).ToList<object>());
                case "BEAT_LEVEL":
                    return BeatLevel(player, Str(a, "CAMPAIGN_ID"), Num(a, "LEVEL_ID"), Str(a, "DIFFICULTY_BEAT"), Str(a, "STAR_1"), Str(a, "STAR_2"), Str(a, "STAR_3"));
                case "GRANT_CURRENCY":
                    return ChangeCurrency(Num(a, "ID"), Num(a, "AMOUNT"));
                case "CONSUME_CURRENCY":
                    return ChangeCurrency(Num(a, "ID"), -Num(a, "AMOUNT"));
                case "GIVE_CRAFT_RESOURCE":
                {
                    GSData resources = player.GetGSData("resources");
                    string id = Num(a, "ID").ToString(Inv);
                    resources.BaseData[id] = (resources.GetLong(id) ?? 0) + Num(a, "AMOUNT");
                    return Reply("resources", resources);
                }
                case "SAVE_TO_ACCOUNT":
                    if (Str(a, "DATA_NAME") == null) return Error("DATA_NAME_REQUIRED");
                    account.GetGSData("scriptData").BaseData[Str(a, "DATA_NAME")] = Str(a, "VALUE");
                    return new GSData();
                case "COLLECT_QUEST":
                    return CollectQuest(player, Num(a, "index"));
                case "MATCH_RESULT":
                    return MatchResult(player, Num(a, "killCount"), Str(a, "matchType"));
                case "REQUEST_LOOT_BOX":
                {
                    GSData box = db.GetGSData("loot").GetGSData(Str(a, "TYPE") ?? "");
                    return box != null ? Reply("droppedItems", OpenLoot(box)) : Error("UNKNOWN_LOOT_BOX");
                }
                default:
                    return Error("UNKNOWN_EVENT");
            }
        }

        /// <summary>
        /// Buys a metaData item. A skin whose hero/weapon is not owned sells only if it is that
        /// item's first skin, at the hero's/weapon's prices, and brings the hero/weapon with it.
        /// Prices: soft_price in COIN and hard_price in CARTRIDGE.
        /// </summary>
        static GSData Purchase(string type, string metaName, string id)
        {
            string[] kind;
            GSData item = FindMeta(metaName, id);
            if (item == null || type == null || !Kinds.TryGetValue(type, out kind) || Kinds[type][0] != metaName) return Error("UNKNOWN_ITEM");
            if (Owns(type, id)) return Error("ALREADY_OWNED");
            var grants = new List<string[]> { new[] { type, id } };
            GSData priced = item;
            if (kind[1] != null && !Owns(kind[2], item.GetString(kind[1])))
            {
                GSData owner = FindMeta(Kinds[kind[2]][0], item.GetString(kind[1]));
                if (owner == null || owner.GetStringList("skins")[0] != id) return Error("BASE_ITEM_NOT_OWNED");
                priced = owner;
                grants.Add(new[] { kind[2], item.GetString(kind[1]) });
            }
            long coin = priced.GetLong("soft_price") ?? 0, cartridge = priced.GetLong("hard_price") ?? 0;
            if (Balance("COIN") < coin || Balance("CARTRIDGE") < cartridge) return Error("INSUFFICIENT_FUNDS");
            Add("COIN", -coin);
            Add("CARTRIDGE", -cartridge);
            foreach (var grant in grants) Give(grant[0], grant[1]);
            return Reply("boughtItems", grants.Select(g => (object)g[1]).ToList());
        }

        static GSData TriggerDailyReward(GSData daily)
        {
            if (daily.GetString("lastClaimDay") == Today) return Error("ALREADY_CLAIMED");
            List<GSData> rewards = db.GetGSData("rewardProperties").GetGSDataList("rewards");
            int index = (int)((daily.GetLong("lastReward") ?? 0) % rewards.Count);
            GSData reward = rewards[index];
            long value = reward.GetLong("value") ?? 0;
            switch (reward.GetString("type"))
            {
                case "soft": Add("COIN", value); break;
                case "hard": Add("CARTRIDGE", value); break;
                case "chest": for (int i = 0; i < value; i++) OpenLoot(db.GetGSData("loot").GetGSData("DAILY")); break;
            }
            daily.BaseData["lastReward"] = (long)((index + 1) % rewards.Count);
            daily.BaseData["lastClaimDay"] = Today;
            return Reply("reward", reward);
        }

        /// <summary>Keeps the latest result per level with every star once earned; "Score" is the stars joined as "True,False,True".</summary>
        static GSData BeatLevel(GSData player, string campaignId, long levelId, string difficulty, string star1, string star2, string star3)
        {
            GSData campaign = db.GetGSData("collections").GetGSData("campaignData").GetGSDataList("campaign")
                .FirstOrDefault(c => c.GetGSData("_id").GetString("$oid") == campaignId);
            if (campaign == null || levelId < 0 || levelId >= campaign.GetGSDataList("level").Count) return Error("UNKNOWN_LEVEL");
            var levels = (List<object>)player.BaseData["beatenLevels"];
            var old = levels.Cast<GSData>().FirstOrDefault(o => o.GetString("CampaignID") == campaignId && o.GetLong("LevelID") == levelId);
            levels.Remove(old);
            star1 = Kept(old, "STAR_1", star1); star2 = Kept(old, "STAR_2", star2); star3 = Kept(old, "STAR_3", star3);
            levels.Add(GSData.Of("CampaignID", campaignId, "LevelID", levelId, "DIFFICULTY_BEAT", difficulty,
                "STAR_1", star1, "STAR_2", star2, "STAR_3", star3, "Score", star1 + "," + star2 + "," + star3));
            return new GSData();
        }

        static string Kept(GSData old, string star, string now) { return old?.GetString(star) == "True" ? "True" : now ?? "False"; }

        static GSData CollectQuest(GSData player, long index)
        {
            List<GSData> quests = player.GetGSDataList("quests");
            if (index < 0 || index >= quests.Count) return Error("UNKNOWN_QUEST");
            GSData quest = quests[(int)index];
            if (quest.GetBoolean("hasEarned") == true || quest.GetLong("progress") < quest.GetLong("maxProgress")) return Error("QUEST_NOT_COMPLETE");
            Add("COIN", quest.GetLong("coin") ?? 0);
            Add("CARTRIDGE", quest.GetLong("cartridge") ?? 0);
            quest.BaseData["hasEarned"] = true;
            return Reply("playerData", player);
        }

        /// <summary>Sent for a won match: one daily win, and quest progress by "counts" (kills or wins), limited to "matchType" when a quest names one.</summary>
        static GSData MatchResult(GSData player, long kills, string matchType)
        {
            GSData wins = player.GetGSData("dailyWins");
            wins.BaseData["wins"] = (wins.GetLong("wins") ?? 0) + 1;
            foreach (GSData quest in player.GetGSDataList("quests"))
            {
                if (quest.GetBoolean("hasEarned") == true || (quest.ContainsKey("matchType") && quest.GetString("matchType") != matchType)) continue;
                long step = quest.GetString("counts") == "kills" ? kills : 1;
                quest.BaseData["progress"] = Math.Min(quest.GetLong("maxProgress") ?? 0, (quest.GetLong("progress") ?? 0) + step);
            }
            return Reply("playerData", player);
        }

        /// <summary>Gold goes to COIN, diamonds to CARTRIDGE, fuel to SODA; listed weapons not owned yet are given with their first skin.</summary>
        static GSData OpenLoot(GSData box)
        {
            long gold = box.GetLong("gold") ?? 0, diamond = box.GetLong("diamond") ?? 0, fuel = box.GetLong("fuel") ?? 0;
            Add("COIN", gold);
            Add("CARTRIDGE", diamond);
            Add("SODA", fuel);
            var dropped = new List<object>();
            foreach (string weapon in box.GetStringList("weapons") ?? new List<string>())
            {
                GSData data = FindMeta("Weapon", weapon);
                if (data == null || Owns("WEAPON", weapon)) continue;
                Give("WEAPON", weapon);
                Give("WEAPONSKIN", data.GetStringList("skins")[0]);
                dropped.Add(weapon);
            }
            return GSData.Of("goldDropped", gold, "diamondDropped", diamond, "fuelDropped", fuel, "weaponsDropped", dropped);
        }

        /// <summary>Credits the pack whose googlePlayProductId the receipt names, once per receipt IssueReceipt made.</summary>
        static GSData BuyGoods(string signature, string signedData)
        {
            string issued;
            // Accepts only a signature that IssueReceipt produced, with the exact same signed
            // data, and only once. The GameSparks service checks the signature against the game's
            // Google Play public key instead.
            if (signature == null || !receipts.TryGetValue(signature, out issued) || issued != signedData) return Error("VERIFICATION_FAILED");
            receipts.Remove(signature);
            string productId = GSData.Parse(signedData).GetString("productId");
            GSData good = db.GetGSDataList("virtualGoods").FirstOrDefault(g => g.GetString("googlePlayProductId") == productId);
            if (good == null) return Error("UNKNOWN_PRODUCT");
            GSData amounts = good.GetGSData("currencyCosts");
            foreach (string currency in Currencies) Add(currency, amounts.GetLong(currency) ?? 0);
            return Copy(GSData.Of("boughtItems", new List<object> { GSData.Of("shortCode", good.GetString("shortCode"), "quantity", 1L) }, "currenciesAdded", amounts));
        }

        static GSData ChangeCurrency(long id, long delta)
        {
            if (id < 1 || id > Currencies.Length) return Error("UNKNOWN_CURRENCY");
            string name = Currencies[id - 1];
            if (Balance(name) + delta < 0) return Error("INSUFFICIENT_FUNDS");
            Add(name, delta);
            return Reply(name, Balance(name));
        }

        static GSData Wallet { get { return db.GetGSData("account").GetGSData("currencies"); } }
        static long Balance(string currency) { return Wallet.GetLong(currency) ?? 0; }
        static void Add(string currency, long amount) { Wallet.BaseData[currency] = Balance(currency) + amount; }

        static GSData Inventory { get { return db.GetGSData("player").GetGSData("inventory"); } }
        static bool Owns(string type, string id) { return type != null && Inventory.GetStringList(type)?.Contains(id) == true; }

        static void Give(string type, string id)
        {
            if (!Inventory.ContainsKey(type)) Inventory.BaseData[type] = new List<object>();
            var list = (List<object>)Inventory.BaseData[type];
            if (!list.Contains(id)) list.Add(id);
        }

        static GSData FindMeta(string collection, string id)
        {
            List<GSData> items = collection == null ? null : db.GetGSData("metaData").GetGSDataList(collection);
            return items == null ? null : items.FirstOrDefault(x => x.GetGSData("_id") != null && x.GetGSData("_id").GetString("$oid") == id);
        }

        static string Today { get { return DateTime.UtcNow.ToString("yyyy-MM-dd", Inv); } }

        static string Str(Dictionary<string, object> a, string key)
        {
            object v;
            return a.TryGetValue(key, out v) && v != null ? Convert.ToString(v, Inv) : null;
        }

        static long Num(Dictionary<string, object> a, string key)
        {
            object v;
            return a.TryGetValue(key, out v) ? Convert.ToInt64(v, Inv) : 0;
        }

        static GSData Copy(GSData data) { return (GSData)GSData.Clone(data); }
        static GSData Reply(string key, object value) { return GSData.Of("scriptData", Copy(GSData.Of(key, value))); }
        static GSData Error(string code, string message = null) { return GSData.Of("error", message == null ? GSData.Of("code", code) : GSData.Of("code", code, "message", message)); }
    }
}
