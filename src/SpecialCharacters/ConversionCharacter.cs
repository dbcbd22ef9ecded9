using System;

namespace Toolkit.SpecialCharacters
{
    public class ConversionCharacter
    {
        /// <summary>
        /// 替换掉搜索框中的一些特殊的关键字
        /// </summary>
        /// <param name="Str"></param>
        /// <returns></returns>
        public static string FilteSQLStr(string Str)
        {

            // Order matters: the full-width '？' turned into '?' is removed later, and '&' is
            // removed before the quotes become entities, so those keep theirs. Null input throws.
            Str = Str.Replace("<", "＜");
            Str = Str.Replace(";", "");
            Str = Str.Replace("&", "");
            Str = Str.Replace("’", "&rsquo;");
            Str = Str.Replace("‘", "&lsquo;");
            // The plain apostrophe would end a SQL string literal.
            Str = Str.Replace("'", "＇");
            Str = Str.Replace("？", "?");
            Str = Str.Replace("！", "");
            Str = Str.Replace("@", "");
            Str = Str.Replace("$", "");
            Str = Str.Replace("%", "％");
            Str = Str.Replace(">", "＞");
            Str = Str.Replace("^", "＾");
            Str = Str.Replace("?", "");
            Str = Str.Replace("#", "＃");
            Str = Str.Replace("*", "＊");
            // Two hyphens in a row become full-width hyphens, so "--" does not survive.
            Str = Str.Replace("--", "－－");
            return Str;
        }

    }
}
