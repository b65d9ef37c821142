using UnityEngine;

// セーブデータ基本クラス
public class SaveDataBase
{
  // 初期化（継承先用）
  public virtual void Initialize()
  {
  }

  // 保存したデータを復帰させる（継承先用）
  public virtual void Restoration()
  {
  }
}
