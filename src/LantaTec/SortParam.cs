using System;

namespace LantaTec
{
  /// <summary>
  /// ソートパラメータ保存
  /// </summary>
  [Serializable]
public class SortParam
{
    public int type;

    public string name;

    /// <summary>
    /// Always starts false. Only the constructor sets it in this class.
    /// </summary>
    public bool select;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="_type">Type.</param>
    public SortParam(int _type, string _name)
    {
        this.type = _type;
        this.name = _name;
        this.select = false;
    }
}
}
