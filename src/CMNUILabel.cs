/// <summary>
/// 共通ラベル. UILabel と同じに使う (text など).
/// </summary>
public class CMNUILabel : UILabel
{
}
