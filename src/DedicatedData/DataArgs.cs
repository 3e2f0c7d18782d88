using System.Collections.Generic;
using System.Reflection;
using MiniJSON;

namespace DedicatedData {
	/// <summary>
	/// One answer of the game's server: Data is the whole JSON object (status "0" = done), dataPlayer its
	/// "player" object, Ranks its "ranks" list, and the strings its figures of the same names.
	/// </summary>
	public class DataArgs {
		public Dictionary<string, object> Data;
		public Player dataPlayer;
		public List<Player> Ranks = new List<Player>();
		public string dailygiftnum, dailygifttime, skintrial, trialtime, sharetotalgold, sharegold, sharereward, pricecount;

		public DataArgs(string json) {
			Data = Json.Deserialize(json) as Dictionary<string, object> ?? new Dictionary<string, object>();
			object v;
			Data.TryGetValue("player", out v);
			dataPlayer = v is Dictionary<string, object> ? new Player((Dictionary<string, object>)v) : new Player();
			if (Data.TryGetValue("ranks", out v) && v is List<object>)
				foreach (object p in (List<object>)v) Ranks.Add(new Player((Dictionary<string, object>)p));
			foreach (FieldInfo f in GetType().GetFields())
				if (f.FieldType == typeof(string) && Data.TryGetValue(f.Name, out v) && v != null) f.SetValue(this, v.ToString());
		}
	}
}
