/*
 * Collects Unity log messages into a bounded in-memory list and provides IMGUI drawing helpers for
 * an on-screen debug panel: FPS, memory usage, profiler text, a scrollable newest-first log list
 * and a detail window for one entry. Awake subscribes to Application.logMessageReceived, and every
 * message then passes through LogCallback into the list until OnDestroy unsubscribes. Start finds
 * or adds the FPS and profiler components that the draw helpers read, so those helpers depend on
 * Start having run. Tapping an entry in DrawConsoleLog stores its index, which DrawConsoleWindow
 * and ConsoleWindow then use to show that entry until Close resets it to -1.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

// デバッグ表示
public class CMNDebugDisp : MonoBehaviour 
{
  // スクロールバーの幅
  private const float SCROLL_BAR_WIDTH = 50f;
  // ログの最大保存数
  private const int MAX_LOG_COUNT = 100;

  // ログの内容を格納するための構造体
  private struct LogData
  {
    /// <summary>
    /// Holds the log type name, a newline, then the log text, so the first line is always the type.
    /// </summary>
    public string message;
    public string stackTrace;
    /// <summary>
    /// When false, the list shows only the first two lines of message.
    /// </summary>
    public bool foldout;
  }

  // FPS表示
  protected CMNFPS m_FPS;
  // コードプロファイラー
  protected CMNCodeProfiler m_Prof;
  // 最大ガーベジコレクタ動的メモリ量
  protected long m_maxGcTotalMemory;
  // 最大システム動的メモリ量
  protected uint m_maxUsedHeapSize;

  // スクロールビューのスクロール位置
  protected Vector2 m_ScrollPosition;
  // 詳細画面のスクロールビューのスクロール位置
  protected Vector2 m_ScrollPositionWindow;

  // ログを格納するリスト
  private List<LogData> logs = new List<LogData>();
  // 現在選択しているログのインデックス
  protected int m_LogIndex = -1;

  // 詳細画面のウィンドウ
  protected Rect m_WindowRect;

  // コールバック関数登録
  public virtual void Awake()
  {
    // Paired with the removal in OnDestroy so that a destroyed panel stops receiving messages.
    Application.logMessageReceived += LogMessageEvent;
  }

  // コールバック関数登録解除
  public virtual void OnDestroy()
  {
    Application.logMessageReceived -= LogMessageEvent;
  }

  // ログが出力される度に呼ばれる
  private void LogMessageEvent( string condition, string stackTrace, LogType type )
  {
    LogCallback( condition, stackTrace, type );
  }

  // 初期化関数
  public virtual void Start()
  {
    // Reuses an existing component on this GameObject and adds one only if none is found, so there
    // is at most one of each.
    m_FPS = gameObject.GetComponent<CMNFPS>();
    if( m_FPS == null )
    {
      m_FPS = gameObject.AddComponent<CMNFPS>();
    }

    m_Prof = gameObject.GetComponent<CMNCodeProfiler>();
    if( m_Prof == null )
    {
      m_Prof = gameObject.AddComponent<CMNCodeProfiler>();
    }

    // The detail window starts out covering the whole screen as measured at Start.
    m_WindowRect = new Rect( 0f, 0f, Screen.width, Screen.height );
  }

  // 表示
  public virtual void Enable()
  {
    gameObject.SetActive( true );
  }

  // 非表示
  public virtual void Disable()
  {
    gameObject.SetActive( false );
  }

  // フォントサイズを計算する
  protected virtual int CalcFontSize( int size )
  {
    // Scales against a 960-pixel-wide base: at a width of 1920, size 28 becomes 56; at 1280, 28 ×
    // 1.333 = 37.33 is floored to 37.
    float ratio = (float)Screen.width / 960f;//解像度から割合を求める
    return Mathf.FloorToInt( size * ratio );//渡されたサイズをもとに大きさを決める
  }

  // FPSを表示する
  protected virtual void DrawFPS( GUIStyle style )
  {
    GUILayout.Label( "FPS:"+m_FPS.GetFPS().ToString( "00" ), style );
  }

  // ヒープメモリの残り容量を表示する
  protected virtual void DrawMemory( GUIStyle style )
  {
    // Peaks only ever grow, so the max values are the highest readings seen across all calls.
    if( m_maxGcTotalMemory < System.GC.GetTotalMemory( false ) )
    {
      m_maxGcTotalMemory = System.GC.GetTotalMemory( false );
    }
    if( m_maxUsedHeapSize < Profiler.usedHeapSize )
    {
      m_maxUsedHeapSize = Profiler.usedHeapSize;
    }

    string str = string.Empty;
    // The division is integer division, so the value is truncated to whole MB; for example,
    // 5,500,000 bytes shows as 5.
    str += "Memory : "+(int)System.GC.GetTotalMemory( false )/1048576;//1MB: 1048576byte
    str += " / "+( Profiler.usedHeapSize/1048576 );//1MB: 1048576byte
    // systemMemorySize is already reported in MB, so it is not divided.
    str += " / "+SystemInfo.systemMemorySize.ToString()+" MB";
    str += " : max("+m_maxGcTotalMemory/1048576;
    str += " / "+m_maxUsedHeapSize/1048576+")";
    
    GUILayout.Label( str, style );
  }

  // プロファイルを表示する
  protected virtual void DrawProfile( GUIStyle style )
  {
    GUILayout.Label( m_Prof.Text, style );
  }

  // ログを表示する
  protected virtual void DrawConsoleLog( GUIStyle style )
  {
    // 縦スクロールバーのスタイルを初期化する
    GUIStyle scrollbarStyle = new GUIStyle( "verticalScrollbar" );
    scrollbarStyle.fixedWidth = SCROLL_BAR_WIDTH;
    // Assigning to GUI.skin changes the shared active skin, so the wider scrollbar also applies to
    // later GUI drawing that uses this skin.
    GUI.skin.verticalScrollbar = scrollbarStyle;
    
    // 縦スクロールバー上をスライドするつまみのスタイルを初期化する
    GUIStyle scrollbarThumbStyle = new GUIStyle( "verticalScrollbarThumb" );
    scrollbarThumbStyle.fixedWidth = SCROLL_BAR_WIDTH;
    GUI.skin.verticalScrollbarThumb = scrollbarThumbStyle;

    // ログを表示するためのスタイルを初期化する
    GUIStyle labelStyle = new GUIStyle( "label" );
    // Base size 28 is scaled by screen width through CalcFontSize.
    labelStyle.fontSize = CalcFontSize( 28 );

    // スクロールビューを開始する
    m_ScrollPosition = GUILayout.BeginScrollView( m_ScrollPosition );
    
    // リストしているログを全て表示する
    for( int i = logs.Count - 1; i >= 0; i-- )
    {
      // The loop walks from the end of the list because new logs are appended there, so the newest
      // entry is drawn at the top.
      GUILayout.BeginVertical( "box" );
      bool foldout = logs[i].foldout;
      string message = logs[i].message;
      if( foldout == false )
      {
        // 折りたたまれている場合は、先頭から2行だけを表示する
        string[] strList = message.Split( new char[]{ '\n' } );
        // Split always returns at least one element, so index 0 exists even without a newline; a
        // collapsed entry shows the type line and the first text line.
        message = strList[0];
        if( strList.Length >= 2 )
        {
          message += "\n"+strList[1];
        }
      }
      // A button drawn with a label style looks like plain text but still reports taps; i is the
      // entry's position in logs.
      if( GUILayout.Button( message, labelStyle ) )
      {
        // ログをタップすると、詳細画面を表示する
        m_LogIndex = i;
      }
      GUILayout.EndVertical();
    }
    
    // スクロールビューを終了する
    GUILayout.EndScrollView();
  }

  // コンソールウィンドウを表示する
  protected virtual bool DrawConsoleWindow()
  {
    // -1 means nothing is selected; the selected index is also used as the window ID.
    if( m_LogIndex >= 0 )
    {
      // コンソールウィンドウを表示する
      m_WindowRect = GUILayout.Window( m_LogIndex, m_WindowRect, ConsoleWindow, "ConsoleWindow" );
      // The return value tells whether the detail window was drawn on this call.
      return true;
    }
    return false;
  }

  // コンソールウィンドウ
  protected void ConsoleWindow( int windowID )
  {
    // 表示部分改修用
    GUIStyle labelStyle = new GUIStyle( "label" );
    labelStyle.fontSize = CalcFontSize( 40 );

    GUIStyle boxStyle = new GUIStyle( "box" );
    boxStyle.fontSize = CalcFontSize( 40 );
    // Rich text lets markup tags inside the stack trace render as formatting.
    boxStyle.richText = true;
    boxStyle.alignment = TextAnchor.UpperLeft;
    boxStyle.wordWrap = true;

    LogData logData = logs[m_LogIndex];
    GUILayout.Label( logData.message, labelStyle );
    GUILayout.Space( 10 );
    
    // スクロールビューを開始する
    m_ScrollPositionWindow = GUILayout.BeginScrollView( m_ScrollPositionWindow );
    GUILayout.Label( logData.stackTrace, boxStyle );
    GUILayout.EndScrollView();

    // Resetting the index to -1 makes DrawConsoleWindow stop drawing the window.
    if( GUILayout.Button( "Close", GUILayout.Height( 100 ) ) )
    {
      // 詳細画面を非表示にする
      m_LogIndex = -1;
    }
  }

  // ログを削除する
  protected virtual void ClearConsoleLog()
  {
    // Clears CMNDebug's text in addition to the list kept here.
    CMNDebug.ClearText( true );
    logs.Clear();
  }

  // キャッシュを削除する
  protected virtual void ClearCache()
  {
    // WWWでキャッシュしたデータを削除
    Caching.CleanCache ();
    
    // ファイルアクセサで作ったキャッシュを削除
    if( Directory.Exists( FileAccessor.CachePath ) == true )
    {
      // Deletes top-level files, then each subdirectory recursively, leaving the cache directory
      // itself in place.
      foreach( string path in Directory.GetFiles( FileAccessor.CachePath, "*", SearchOption.TopDirectoryOnly ) )
      {
        // ファイルを削除
        File.Delete( path );
      }
      foreach( string path in Directory.GetDirectories( FileAccessor.CachePath, "*", SearchOption.TopDirectoryOnly ) )
      {
        // ディレクトリを削除
        Directory.Delete( path, true );
      }
    }
  }

  // セーブデータを削除する
  protected virtual void ClearSaveData()
  {
    // ユーザー環境設定等のデータを削除
    PlayerPrefs.DeleteAll ();
    
    // ファイルアクセサで作ったセーブデータを削除
    if( Directory.Exists( FileAccessor.StoragePath ) == true )
    {
      // Same approach as ClearCache: the contents are removed but the storage directory is kept.
      foreach( string path in Directory.GetFiles( FileAccessor.StoragePath, "*", SearchOption.TopDirectoryOnly ) )
      {
        // ファイルを削除
        File.Delete( path );
      }
      foreach( string path in Directory.GetDirectories( FileAccessor.StoragePath, "*", SearchOption.TopDirectoryOnly ) )
      {
        // ディレクトリを削除
        Directory.Delete( path, true );
      }
    }
  }

  // アプリケーションを終了する
  protected virtual void QuitApplication()
  {
    Application.Quit();
  }

  // ログが出力される度に呼ばれる
  void LogCallback( string condition, string stackTrace, LogType type )
  {
    LogData logData;
    // Puts the type name first so the collapsed two-line view always shows it.
    logData.message = type.ToString()+"\n"+condition;
    
    // デバッグビルド以外では、例外以外のスタックトレースを取得し直す
    if( !Debug.isDebugBuild && type != LogType.Exception )
    {
      // Outside debug builds, non-exception messages get a trace captured here with file info
      // requested; this trace also includes this handler's own frames.
      System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace( true );
      stackTrace = trace.ToString();
    }
    
    logData.stackTrace = stackTrace;
    logData.foldout = false;

    // 新しいログを追加
    logs.Add( logData );
    
    // ログ件数の上限を超えたら、古いログを削除
    if( logs.Count > MAX_LOG_COUNT )
    {
      // Removes from the front, which holds the oldest entries, keeping at most 100; at 101
      // entries one is removed.
      logs.RemoveRange( 0, logs.Count - MAX_LOG_COUNT );
    }
  }
}
