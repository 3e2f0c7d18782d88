using UnityEngine;

namespace ConfigXml {
	public static class DataManager {
		/// <summary> Free discards at the start of a classic round. </summary>
		public const int ClassicRubbishNumMax = 3;

		/// <summary> Words a nickname may not contain. </summary>
		public static string[] Sensitive = { "傻逼", "操你", "妈的", "fuck", "shit", "管理员", "客服", "官方" };

		static string[] Names = { "小太阳", "追风少年", "月光宝盒", "快乐的鱼", "星空漫步", "清风徐来", "糖果屋", "小确幸", "一只猫", "南山南", "柠檬不酸", "晴天" };

		/// <summary> An opponent's name. </summary>
		public static string GetRandomName() {
			return Names[Random.Range(0, Names.Length)];
		}

		/// <summary> The invite link carrying this player's account id. </summary>
		public static string GetShareUrl() {
			return HTTPServer.ServerUrl + "share/invite?inviter=" + GameManager.LocalAccountID;
		}
	}
}
