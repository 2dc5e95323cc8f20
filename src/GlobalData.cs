/*
 * Static strings: the app key and secret that LoginManager signs requests with, URL prefixes that
 * a query string is appended to, and templates with {0} and {1} slots for string.Format.
 */
using UnityEngine;

public class GlobalData
{
	public static string AppKey = "YOUR_APP_KEY"; 
	public static string AppSecret = "YOUR_APP_SECRET";
	public static string LoginURL = "https://api.example/game/api/login/visitor?";
	public static string UpRankURL = "https://api.example/game/api/auth/game/rank?";
	public static string GetRankURL = "http://rank.example/game_rank/index.html?open_uid={0}&app_key={1}&env=prod";

	public static string CheckUpdateUrl = "https://api.example/game/api/version/check?";
	public static string TinkerUrl = "http://config.example/tinker/api/app/config/v2/{0}/base/prod/?item_key=game_init_config&sign={1}";
}
