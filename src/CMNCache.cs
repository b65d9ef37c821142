using System.Collections;

/// <summary>
/// CMN cache.
/// </summary>
public class CMNCache {

    /// <summary>
    /// テーブル名と ハッシュテーブルの対
    /// </summary>
    private Hashtable m_Hash = new Hashtable();

    /// <summary>
    /// 初期化
    /// </summary>
    public CMNCache()
    {
    }

    /// <summary>
    /// 該当キャッシュを取得
    /// </summary>
    /// <returns>The search.</returns>
    /// <param name="name">Name.</param>
    public object Search(string name)
    {
        if (name == null) {
            return null;
        }
        // A missing key returns null, so a null result cannot tell "absent" from "stored as null".
        return m_Hash[name];
    }

    /// <summary>
    /// ハッシュテーブルを取得
    /// </summary>
    /// <returns>ハッシュテーブルを返す</returns>
    public Hashtable Hash()
    {
        return m_Hash;
    }

    /// <summary>
    /// 指定したテーブルをセットする
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="data">Data.</param>
    public void Set(string name, object data)
    {
        if (name == null) {
            return;
        }
        // A null name is ignored. Otherwise the Hashtable indexer replaces any existing entry
        // under the same key instead of throwing.
        m_Hash[name] = data;
    }

    /// <summary>
    /// 指定したゲームオブジェクトをGameObjectテーブルにセットする
    /// </summary>
    /// <param name="data">Data.</param>
    public void Set(UnityEngine.GameObject data)
    {
        if (data == null) {
            return;
        }
        
        // The key is the GameObject's name, so two objects with the same name share one entry and
        // the last one set wins.
        m_Hash[data.name] = data;
    }

    /// <summary>
    /// 指定したキーの項目をキャッシュから消す
    /// </summary>
    public void Remove(string name)
    {
        // Hashtable.Remove throws on a null key, so name must not be null here.
        m_Hash.Remove(name);
    }

    /// <summary>
    /// すべてのキャッシュをクリアする
    /// </summary>
    public void Clear()
    {
        m_Hash.Clear();
    }
}
