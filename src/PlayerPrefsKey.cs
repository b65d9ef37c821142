/// <summary>
/// Key strings for PlayerPrefs; renaming a value orphans data saved under the old key on devices
/// that are already installed.
/// </summary>
public class PlayerPrefsKey
{
    /// <summary>
    /// アプリケーションバージョン
    /// </summary>
    public const string APP_VERSION = "ApplicationVersion";

    /// <summary>
    /// SE音量
    /// </summary>
    public const string SE_VOLUME = "SEVolume";

    /// <summary>
    /// BGM音量
    /// </summary>
    public const string BGM_VOLUME = "BGMVolume";

    /// <summary>
    /// 購入時のトランザクション
    /// </summary>
    public const string PURCHASE_TRANSACTION = "PurchaseTransaction";
    
    /// <summary>
    /// Facebook認証
    /// </summary>
    public const string FACEBOOK_REGISTERED = "FacebookRegistered";
    
    /// <summary>
    /// Twitter認証
    /// </summary>
    public const string TWITTER_REGISTERED = "TwitterRegistered";

    /// <summary>
    /// 実績情報
    /// </summary>
    public const string ACHIEVEMENT_STACK = "AchievementStack";

    /// <summary>
    /// 振動
    /// </summary>
    public const string VIBRATE_ACTIVE = "VibrateActive";

    /// <summary>
    /// 通知レジストレーションID
    /// </summary>
    public const string NOTICE_REGISTER_ID = "NoticeRegisterId";

}
