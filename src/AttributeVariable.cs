/*
 * Represents one node in a tree of property descriptions for an editor extension. Each node holds
 * attribute-interface arrays grouped by the phase that uses them, a GUIContent label, externally
 * assigned delegate hooks, and a children dictionary linked back through parent. The name indexer,
 * the int indexer, Count and foreach all read only the children dictionary. The int indexer turns
 * its index into a string key, so element lookup depends on children being keyed by index strings.
 * Update clears a per-frame value cache, rebuilds the label and then reads Value, so the first
 * Value read of a frame comes from Update.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

    #region UnityEditor上での外部拡張用クラス
	/// <summary>
	///　属性に基づき、値を取り出し＆書き換えるクラス
	/// </summary>
	public class AttributeVariable : IEnumerable<AttributeVariable>
    {
        #region Updateで使われる属性
        /// <summary>
        /// Empty arrays rather than null, so a caller can loop over each phase without a null check
        /// when a property carries no attribute of that kind.
        /// </summary>
        public IAttributeVisible[] attrVisible ={};
        public IAttributeBeforeDrawing[] attrBeforeDrawing ={};
        public IAttributeAfterDrawing[] attrAfterDrawing ={};
        public IAttributeErrorCheck[] attrErrorCheck ={};
        #endregion

        #region 描画で使われる属性
        /// <summary>
        /// Label and tooltip shown for the property; it starts as an empty GUIContent until
        /// rebuilt.
        /// </summary>
        public GUIContent content = new GUIContent();
		#endregion

		#region その他
        /// <summary>
        /// 描画可能かどうか
        /// </summary>
        public bool isEnable = true;
        /// <summary>
        /// 独自データ保存領域
        /// </summary>
        public Dictionary<string, object> userData = new Dictionary<string, object>();

        #region emum用
        /// <summary>
        /// Each hook field below is null until someone assigns it, so callers must check before
        /// invoking.
        /// </summary>
        public delegate UnityEngine.Object GetTargetObjectFunction();
        public GetTargetObjectFunction getTargetObject;
        public delegate void DrawPropertyFunction(AttributeVariable variable);
        public DrawPropertyFunction drawProperty;
        public delegate void CallEditorStaticFunction(string className, string functionName, object[] arguments);
        public CallEditorStaticFunction callEditorStaticFunction;
        public delegate bool CheckErrorFunction(AttributeVariable variable);
		public CheckErrorFunction checkError;
        public delegate void ReloadReserveFunction();
		public ReloadReserveFunction reloadReserve;

		/// <summary>
		/// isEnumMask starts false; enumContents stays null until assigned.
		/// </summary>
		public bool isEnumMask = false;
        public GUIContent[] enumContents;
        #endregion
        #endregion

        /// <summary>
        /// The non-generic enumerator forwards to the generic one, so both foreach forms walk the
        /// same children.
        /// </summary>
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region カスタムオブジェクトのみ
        /// <summary>
        /// 名前で参照する
        /// </summary>
        public AttributeVariable this[string name]
        {
            get
            {
                // A missing name returns null instead of letting the dictionary indexer throw
                // KeyNotFoundException; a null name still throws from ContainsKey.
                if (children.ContainsKey(name))
                    return children[name];
                else
                    return null;
            }
        }

        /// <summary>
        /// インデックスで参照する
        /// </summary>
        public AttributeVariable this[int index]
        {
            get
            {
                // The index becomes a decimal string key: index 2 looks up "2" and index -1 looks
                // up "-1". An element is found only if it was stored under that exact string.
                if (children.ContainsKey(index.ToString()))
                    return children[index.ToString()];
                else
                    return null;
            }
        }

        /// <summary>
        /// 要素数を取得する
        /// </summary>
        public int Count { get { return children.Count; } }

        /// <summary>
        /// foreachで回すようにする
        /// </summary>
        /// <returns></returns>
        public IEnumerator<AttributeVariable> GetEnumerator()
        {
            // Yields children in Dictionary value order, which need not match insertion order once
            // entries have been removed.
            foreach (AttributeVariable child in children.Values)
            {
                yield return child;
            }
        }

        #endregion

        #region プロパティ実装に必須のメンバー
        /// <summary>
        /// unityからプロパティ属性で指定された場合に格納されるメンバー
        /// </summary>
        public Type type;
        #endregion

        #region プロパティ実装に必須ではないメンバー
        /// <summary>
        /// 値を取り出す際に付加させるの属性
        /// </summary>
        public BeginGroupAttribute attrBeginGroup;
        public EndGroupAttribute attrEndGroup;
        /// <summary>
        /// 名前に適用させる属性
        /// </summary>
        public IAttributeName attrName;
        /// <summary>
        /// ツールチップに適用させる属性
        /// </summary>
        public IAttributeTooltip attrTooltip;
        /// <summary>
        /// 描画置き換え属性
        /// </summary>
        public IAttributeReplaceDrawing attrReplaceDrawing;


        /// <summary>
        /// Backing store for both indexers, Count and enumeration; array elements are reachable
        /// through this[int] only when keyed by their index strings.
        /// </summary>
        public Dictionary<string, AttributeVariable> children = new Dictionary<string, AttributeVariable>();
        public string name = string.Empty;
        public string propertyPath = string.Empty;
        public bool isTop = false;
        public bool isArray = false;
        public bool isElement = false;
        public bool isGeneric = false;
        public bool isError = false;
        /// <summary>
        /// 親(nullなら最上部)
        /// </summary>
        public AttributeVariable parent = null;
        #endregion

        /// <summary>
        /// オブジェクトを取り出す
        /// </summary>
        public UnityEngine.Object instance
        {
            get { return null; }
        }

        public T[] GetComponents<T>() where T:UnityEngine.Component
        {
            return new T[0];
        }

        public bool useLock;

        //このフレーム内での値をキャッシュする
        bool isCachedValue;
        /// <summary>
        /// Per-frame cache: Update clears isCachedValue, and the first Value read after that sets
        /// it, so later reads in the same frame return cachedValue.
        /// </summary>
        object cachedValue;
        public object Value
        {
            get
            {
                if (!isCachedValue)
                {
                    isCachedValue = true;
                }

                return cachedValue;
            }

            set
            {
            }
        }

        /// <summary>
        /// The order matters: clear the cache first, then rebuild the label, then read Value. This
        /// makes the first read of the frame happen here rather than in a later caller.
        /// </summary>
        public void Update()
        {
            isCachedValue = false;

            MakeGUIContent();

            object currentValue = Value;
        }

        public void Draw()
        {
        }

        /// <summary>
        /// エラー中か
        /// </summary>
        /// <returns></returns>
        public bool IsError()
        {
            return false;
        }

        public void Add()
        {
        }

        public void Remove()
        {
        }

        /// <summary>
        /// GUIContentをリロードする
        /// </summary>
        /// <returns></returns>
        public GUIContent MakeGUIContent()
        {
            return new GUIContent();
        }

        /// <summary>
        /// パスを使って子要素を探し出す
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public AttributeVariable Find(string path)
        {
            return null;
        }

        /// <summary>
        /// 値を取り出す
        /// </summary>
        /// <returns></returns>
        public object GetValue()
        {
            return null;
        }

        /// <summary>
        /// 自身のオブジェクトが持つスクリプトが定義しているメソッドを呼び出す
        /// </summary>
        /// <param name="name">メソッド名</param>
        /// <param name="args">引数</param>
        public void Invoke(string name, params object[] args)
        {
        }

        /// <summary>
        /// 自身のオブジェクトが持つスクリプトが定義しているメソッドを呼び出す
        /// </summary>
        /// <param name="name">メソッド名</param>
        /// <param name="args">引数</param>
        /// <typeparam name="T">戻り値の型</typeparam>
        public T Invoke<T>(string name, params object[] args)
        {
            return default(T);
        }

        /// <summary>
        /// 自身のクラスのstaticメソッドを呼び出す
        /// </summary>
        /// <param name="name">メソッド名</param>
        /// <param name="args">引数</param>
        public void InvokeEditor(string name, params object[] args)
        {
        }

        /// <summary>
        /// エディタ上で値を変更したことを教えてあげる
        /// </summary>
        public void SetDirty()
        {
        }
    }
    #endregion
