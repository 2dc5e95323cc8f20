/*
 * Signs the player in as a visitor and uploads rank scores over HTTP, keeping the returned
 * open_uid and uid in fields and in PlayerPrefs. Start reuses stored ids when both exist;
 * otherwise it begins tracking and the login coroutine. Each request fills a SortedDictionary,
 * signs it with GetSign, adds app_sign and passes the map to GetParams to build the query string.
 * UpLoadRank relies on m_openUid, which is set only after a successful login, now or in an earlier
 * session.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;


public class LoginManager : SingletonBaseMono<LoginManager>
{
	void Awake()
	{
		DontDestroyOnLoad(this);
		Tracking.Instance.init("YOUR_TRACKING_APP_KEY", SystemToolPlugin.Instance.GetChannelName());
	}

	void Start()
	{
		if (PlayerPrefs.HasKey("open_uid") && PlayerPrefs.HasKey("uid"))
		{
			m_openUid = PlayerPrefs.GetString("open_uid");
			m_uid = PlayerPrefs.GetString("uid");
		}
		else
		{
			StartLogin();
		}
	}

	public void StartLogin()
	{
		// The TrackingReg key makes register run once per install, while login is reported on
		// every StartLogin call.
		if(!PlayerPrefs.HasKey("TrackingReg"))
		{
			PlayerPrefs.SetString("TrackingReg",Tracking.Instance.getDeviceId());
			Tracking.Instance.register(Tracking.Instance.getDeviceId());
		}
		Tracking.Instance.login(Tracking.Instance.getDeviceId());

		StartCoroutine(StartLoginRequest());
	}

	private void HandleAuthenticated(bool success)
	{
		Debug.Log("HandleAuthenticated: success = " + success);
	}

	public void UpLoadRank(RankData data)
	{
		StartCoroutine(UpLoadRankRequest(data));
	}

	private void HandleScoreReported(bool success)
	{
		Debug.Log("HandleScoreReported: success = " + success);

	}
	public void ShowGameRank()
	{
		SystemToolPlugin.Instance.OpenUrl(string.Format(GlobalData.GetRankURL, m_openUid, GlobalData.AppKey));
	}

	private IEnumerator StartLoginRequest()
	{
		string channel = SystemToolPlugin.Instance.GetChannelName();
		string device_id = SystemToolPlugin.Instance.GetDeviceId();
		string mobile_up = SystemToolPlugin.Instance.GetMobilePlatform();
		System.TimeSpan cha = (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0));
		var app_ts = cha.Ticks;

		System.Collections.Generic.SortedDictionary<string, string> map = new System.Collections.Generic.SortedDictionary
			<string, string>();
		map.Add("app_key", GlobalData.AppKey);
		map.Add("app_ts", app_ts.ToString());
		map.Add("channel", channel);
		map.Add("device_id", device_id);
		map.Add("up", mobile_up);

		// app_sign is added after signing, so it is not part of its own input; the sorted map
		// still places it between app_key and app_ts in the query.
		string sign = GetSign(map, GlobalData.AppSecret);
		map.Add("app_sign", sign);
		string data = GetParams(map);

		using UnityWebRequest request = UnityWebRequest.Get(GlobalData.LoginURL + data);
		// Get builds the request and the method is then switched to POST, so every parameter
		// travels in the query string and no body is sent.
		request.method = "POST";
		yield return request.SendWebRequest();
		if (request.isHttpError || request.isNetworkError)
		{
			Debug.Log(request.error);
		}
		else
		{
			if (request.responseCode == 200)
			{
				Debug.Log(request.downloadHandler.text);
				LoginResult result = JsonUtility.FromJson<LoginResult>(request.downloadHandler.text);
				// Ids are stored only for status 1000. Any other status, HTTP error or network
				// failure is just logged, and the ids stay unset until the next launch calls
				// StartLogin again.
				if (result.status == 1000)
				{
					m_openUid = result.data.open_uid;
					m_uid = result.data.uid;
					PlayerPrefs.SetString("open_uid", m_openUid);
					PlayerPrefs.SetString("uid", m_uid);
				}
			}
		}
	}

	private IEnumerator UpLoadRankRequest(RankData rank)
	{
		string version = SystemToolPlugin.Instance.GetVersionName();
		string channel = SystemToolPlugin.Instance.GetChannelName();
		string device_id = SystemToolPlugin.Instance.GetDeviceId();
		string mobile_up = SystemToolPlugin.Instance.GetMobilePlatform();
		System.TimeSpan cha = (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0));
		var app_ts = cha.Ticks;

		System.Collections.Generic.SortedDictionary<string, string> map = new System.Collections.Generic.SortedDictionary
			<string, string>();
		map.Add("app_key", GlobalData.AppKey);
		map.Add("app_ts", app_ts.ToString());
		map.Add("channel", channel);
		map.Add("device_id", device_id);
		map.Add("up", mobile_up);
		map.Add("open_uid", m_openUid);

		string sign = GetSign(map, GlobalData.AppSecret);
		map.Add("app_sign", sign);
		string data = GetParams(map);

		using UnityWebRequest request = UnityWebRequest.Get(GlobalData.UpRankURL + data);
		request.method = "POST";
		// The RankData fields go as a JSON body with start_time, end_time and score, while the
		// signed parameters stay in the URL.
		byte[] postData = System.Text.Encoding.UTF8.GetBytes(JsonUtility.ToJson(rank));
		request.uploadHandler = new UploadHandlerRaw(postData);
		request.SetRequestHeader("Content-Type", "application/json");
		  yield return request.SendWebRequest();
		if (request.isHttpError || request.isNetworkError)
		{
			Debug.Log(request.error);
		}
		else
		{
			if (request.responseCode == 200)
			{
				Debug.Log(request.downloadHandler.text);
			}
		}
	}

	/// <summary>
	/// Concatenates each key and value in sorted key order with no separators, appends the secret
	/// and hashes the result with MD5Helper.CalcMD5. For login that input is app_key, its value,
	/// app_ts, its value, and so on through up, then the secret.
	/// </summary>
	private string GetSign(System.Collections.Generic.SortedDictionary<string, string> map, string secret)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (System.Collections.Generic.KeyValuePair<string, string> kv in map)
		{
			sb.Append(kv.Key);
			sb.Append(kv.Value);
		}
		sb.Append(secret);
		return MD5Helper.CalcMD5(sb.ToString());
	}

	/// <summary>
	/// Joins the pairs as key=value with &amp; between them in sorted key order, writing the values
	/// as they are.
	/// </summary>
	private string GetParams(System.Collections.Generic.SortedDictionary<string, string> map)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (System.Collections.Generic.KeyValuePair<string, string> kv in map)
		{
			if (sb.Length > 0)
			{
				sb.Append("&");
			}

			sb.Append(kv.Key);
			sb.Append("=");
			sb.Append(kv.Value);
		}

		Debug.Log(sb.ToString());
		return sb.ToString();
	}

	/// <summary>
	/// Floors Screen.width/95 and Screen.height/63, multiplies each by 0.1, keeps the smaller and
	/// never goes below 0.2. For example, 1920x1080 gives 2.0 and 1.7, so the result is 1.7. The
	/// 0.1 check treats the initial 0 as not computed, so the first result is reused from then on.
	/// </summary>
	public float GetScale()
	{
		if(0.1f < m_fScaleCached)
		{
			return m_fScaleCached;
		}
		float wScale = Mathf.Floor(Screen.width / 95.0f) * 0.1f;
		float hScale = Mathf.Floor(Screen.height / 63.0f) * 0.1f;
		m_fScaleCached = Mathf.Max(0.2f, Mathf.Min(wScale, hScale));
		return m_fScaleCached;
	}
	[Serializable]
	public class RankData
	{
		public long start_time;
		public long end_time;
		public int score;
	}

	[Serializable]
	public class LoginResult
	{
		public int status;
		public Data data;
	}

	[Serializable]
	public class Data
	{
		public string open_uid;
		public string uid;
	}

	private string m_openUid;
	private string m_uid;

	private float m_fScaleCached = 0;
}
