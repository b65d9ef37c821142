using System;

namespace LantaTec
{
    /// <summary>
    /// ボイスロードのロック情報.
    /// </summary>
    [Serializable]
    public class VoiceLoadInfo
    {
        public string path;
        public bool is_lock;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="_path">Path.</param>
        /// <param name="_lock">If set to <c>true</c> lock.</param>
        public VoiceLoadInfo(string _path, bool _lock)
        {
            // is_lock is a plain flag. Lock and UnLock just set it, with no counting, so repeated
            // Lock calls are undone by one UnLock.
            this.path = _path;
            this.is_lock = _lock;
        }
        
        /// <summary>
        /// ロック設定
        /// </summary>
        public void Lock()
        {
            this.is_lock = true;
        }
        
        /// <summary>
        /// ロック解除.
        /// </summary>
        public void UnLock()
        {
            this.is_lock = false;
        }
    }
}
