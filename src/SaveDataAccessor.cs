/*
 * Gives typed static access to save data of type T by forwarding each call to the non-generic
 * SaveDataAccessor with typeof(T) as the key. Each type T therefore has its own stored slot, and
 * Data casts the stored object back to T.
 */
using UnityEngine;

// セーブデータにアクセスするためのクラス
public class SaveDataAccessor<T> where T : SaveDataBase, new()
{
  // セーブデータを読み込んでいるかどうか
  public static bool IsLoaded
  {
    get
    {
      // The data counts as loaded when the non-generic store returns a non-null object for this
      // type.
      return ( SaveDataAccessor.GetData( typeof( T ) ) != null );
    }
  }

  // 読み込んでいるセーブデータを取得する
  // セーブデータを読み込んでいない場合には、nullが返ってくるので注意
  public static T Data
  {
    get
    {
      return (T)SaveDataAccessor.GetData( typeof( T ) );
    }
    set
    {
      SaveDataAccessor.SetData( typeof( T ), value );
    }
  }

  // 読み込んでいるセーブデータのJSONデータを取得する
  // セーブデータを読み込んでいない場合には、nullが返ってくるので注意
  public static string DataJson
  {
    get
    {
      return SaveDataAccessor.GetJson( typeof( T ) );
    }
    set
    {
      SaveDataAccessor.SetData( typeof( T ), value );
    }
  }

  // セーブデータを削除する
  // 戻り値：true（正常終了） false（エラー発生）
  public static bool Delete()
  {
    return SaveDataAccessor.Delete( typeof( T ) );
  }

  // セーブデータを保存する
  // セーブデータが読み込まれていない場合には、何も処理を行わない
  public static void Save()
  {
    SaveDataAccessor.Save( typeof( T ) );
  }
  
  // セーブデータを読み込む
  // セーブデータが読み込まれていない場合には、初期化する
  // 戻り値：true（正常終了） false（エラー発生）
  public static bool Load()
  {
    return SaveDataAccessor.Load( typeof( T ) );
  }
}
