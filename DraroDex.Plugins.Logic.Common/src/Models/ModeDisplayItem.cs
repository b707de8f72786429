/*
 * Pairs display text with a ModeDisplayType value; the static using lets ModeDisplayType from
 * Constants be named without its prefix.
 */
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.Models
{
    public class ModeDisplayItem
    {
        /// <summary>
        /// 表示テキスト
        /// </summary>
        public string ModeDisplayText { get; set; }

        /// <summary>
        /// モード表示タイプ
        /// </summary>
        public ModeDisplayType ModeDisplayType { get; set; }
    }
}
