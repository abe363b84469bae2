/*
 * Holds app-wide constants and static device values. The first Awake builds an MD5 device hash and
 * a platform-prefixed user agent. Start then fills kIDFA asynchronously once the advertising
 * identifier arrives. Until then kIDFA is empty, and the other statics stay null until Awake runs.
 */
using UnityEngine;

public class CommonKeyDefine:MonoBehaviour
{
	public static CommonKeyDefine instance;
	public static bool DEV = false;
	public static string kAppName;
	public static string kAppBundleId = "com.onelinestory";
	public const string iosAppId ="YOUR_IOS_APP_ID";
	public const string kAPIURL = "http://api.game.example";
	public static string kIDFA = string.Empty;
	public static string kAppVersion;
	public static string kDeviceMd5;
	public static string kUserAgent;
	public const int kTimeOut = 10;
	public const string appsFlyerDevKey = "YOUR_APPSFLYER_DEV_KEY";

	public IAPItem[] iapItems;

	/// <summary>
	/// Holds six entries, the same count as TOTAL_LEVEL.
	/// </summary>
	public int[] videoCounts = new int[]{8,5,6,6,5,6};

	/// <summary>
	/// Equals TOTAL_LEVEL times STAGES_PER_LEVEL, 6 × 20 = 120, so change them together.
	/// </summary>
	public const int TOTAL_STAGE = 120;
	public const int TOTAL_LEVEL = 6;
	public const int STAGES_PER_LEVEL = 20;
	public const int COUNT_TO_NEXT = 10;
    public const int FREE_LEVEL_COUNT = 1;
    public const int MAX_SP_COUNT = 10;
    public const int RECOVER_SP_TIME = 300; //second
    /// <summary>
    /// The VIP recovery interval is half the normal 300 seconds.
    /// </summary>
    public const int RECOVER_SP_TIME_VIP = 150;
    public const int UnlimitTime = 3600;
    public const string LOCALKEY_COINS = "LOCAL_COINS";
	public const string LOCALKEY_LAST_LEVEL = "LEVEL_PLAYED";
    public const string LOCALKEY_VIP = "VIPCACHEKEY";
    public const string LOCALKEY_SOUNDON = "SOUND_ON";
	/// <summary>
	/// The leading slash lets these names be appended straight onto a directory path.
	/// </summary>
	public const string GlobalLocalPath = "/SBSGlobalParamsInfo.dat";
    public const string PlayInfoPath = "/userInfo1.dat";
    public const int IsVipKey = 1;
	
    public const string msSH = "sh";
    public const string msPT = "pt";
    public const string msQL = "ql";

	// price info
	public static readonly string kLeaderBoard = kAppBundleId + ".vip";
	/// <summary>
	/// Product ids build on the bundle id, e.g. "com.onelinestory.vipmonth" for the monthly plan;
	/// kLeaderBoard holds the same string as this one.
	/// </summary>
	public static readonly string kVipProductId = kAppBundleId + ".vip";
	public static readonly string kVipMonthProductId = kAppBundleId + ".vipmonth";
	public static readonly string kVipYearProductId = kAppBundleId + ".vipyear";
	public const string kProductIDConsumable    = "consumable";
	public const string kProductIDNonConsumable = "nonconsumable";
	public const string kProductIDSubscription  = "subscription";
	/// <summary>
	/// Prices and durations are fixed display strings; nothing here reads them from the store.
	/// </summary>
	public const string kVipPrice = "$9.99";
	public const string kVipLasttime = "1 WEEK";
	public const string kVipMonthPrice = "$19.99";
	public const string kVipMonthLasttime = "1 MONTH";
	public const string kVipYearPrice = "$47.99";
	public const string kVipYearPerMonthPrice = "$3.99";
	public const string kVipYearLasttime = "1 YEAR";

	public const string kUDKAppsflyerFirstLogFlag		= "kUDKAppsflyerFirstLogFlag";
	public const string kUDKAppsflyerStatus 		= "kUDKAppsflyerStatus";
	public const string kUDKAppsflyerMedia 			= "kUDKAppsflyerMedia";
	public const string kUDKAppsflyerFinished 		= "kUDKAppsflyerFinished";

	public const string kEventAppsflyerTrackGlobalParamsTime = "appsflyer_track_params_time";
	public const string kEventAppsflyerTrackStatus = "appsflyer_track_status";
	public const string kEventAppsflyerTrackTime = "appsflyer_track_time";
	public const string kEventFirstViewParams = "first_view_params";

	void Awake(){
		// Only the first instance sets the statics; later copies leave them as they are.
		if (instance == null) {
			instance = this;
			kAppName = Application.productName.Trim ();
			kAppVersion = Application.version.Trim ();
			// Hashes the device id to 32 uppercase hex characters, so the raw id doesn't appear in
			// the user agent.
			kDeviceMd5 =UserMd5 (SystemInfo.deviceUniqueIdentifier);
			// For example, product "Story" and version "1.2" give
			// "Story/YOUR_IOS_APP_ID/1.2/<hash>"; the iOS app id is used on both platforms.
			string deviceInfo = string.Format ("{0}/{1}/{2}/{3}", kAppName, iosAppId, kAppVersion, kDeviceMd5);
			// Every non-iPhone platform, the editor included, gets the android prefix.
			if(Application.platform == RuntimePlatform.IPhonePlayer) {
				kUserAgent = "ios/" + deviceInfo;
			} else {
				kUserAgent = "android/" + deviceInfo;
			}
		}
	}

	void Start(){
		Application.RequestAdvertisingIdentifierAsync ((string advertisingId, bool trackingEnabled, string error) => {
			Debug.Log ("advertisingId: " + advertisingId + "  trackingEnabled:" + trackingEnabled + " error:" + error);
			// An empty or failed lookup leaves kIDFA unchanged; trackingEnabled is logged but not
			// checked.
			if (!string.IsNullOrEmpty (advertisingId)) {
				kIDFA = advertisingId;
			}
		});
	}
		
	/// <summary>
	/// Each of MD5's 16 bytes becomes two hex digits via "X2", e.g. byte 10 gives "0A".
	/// </summary>
	private static string UserMd5(string str){
		byte[] b = System.Text.Encoding.UTF8.GetBytes(str);
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
		byte[] hashBytes = md5.ComputeHash(b);
		for(int i=0;i<hashBytes.Length;i++)
		{
			sb.Append(hashBytes[i].ToString("X2"));
		}
		return sb.ToString();
	}
}
