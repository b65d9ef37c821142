/*
 * Holds a text color constant for labels.
 */
namespace LantaTec
{
    /// <summary>
    /// テキストで使用する色の定数.
    /// </summary>
    public class TextColor
    {
        /// <summary>
        /// NGUI inline color tag, placed before label text.
        /// </summary>
        public const string DEFAULT = "[414141FF]";
    }
}
