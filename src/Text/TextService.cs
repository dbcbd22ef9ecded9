/*
 * Static helpers for Chinese text: they split text into search-style word tokens with jieba.NET,
 * test characters for common CJK ideographs, read whole files or their lines, and append lines to
 * files. The methods share no state and can be called in any order. Both line readers return null,
 * not an empty list, when there are no lines, so callers must check for null.
 */
using JiebaNet.Segmenter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Toolkit.Text
{
    public class TextService
    {
        /*
         * 分词的使用 jieba.NET
         */
        public static IEnumerable<string> FenciByJieba(string srcText)
        {
            // A new segmenter is built on every call, so nothing is kept between calls.
            var segmenter = new JiebaSegmenter();
            return segmenter.CutForSearch(srcText, true);
        }

        /// <summary>
        /// 判断是否是中文
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool isChinese(char c)
        {
            // Only the basic CJK Unified Ideographs block counts. For example, '中' (U+4E2D) gives
            // true, but the full-width comma '，' (U+FF0C) gives false.
            return c >= 0x4E00 && c <= 0x9FA5;
        }

        /// <summary>
        /// 检测是否有中文字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsContainChinese(string str)
        {

            // A null or empty string gives false.
            char[] ch = str != null ? str.ToCharArray() : new char[0];
            if (str != null)
            {
                for (int i = 0; i < ch.Length; i++)
                {
                    if (isChinese(ch[i]))
                    {
                        return true;
                    }
                }
            }
            return false;

        }

        /// <summary>
        /// 从文件中提取出字符
        /// </summary>
        /// <param name="fullFilePath"></param>
        /// <returns></returns>
        public static string GetTextFromFilePath(string fullFilePath)
        {
            string returnText = null;
            // The whole file is read as UTF-8 into one string.
            StreamReader sr = new StreamReader(fullFilePath, Encoding.UTF8);
            returnText = sr.ReadToEnd();
            sr.Close();
            return returnText;
        }

        /// <summary>
        /// 从一个文件中按照行提取出文本
        /// </summary>
        /// <param name="fullFilePath"></param>
        /// <returns></returns>
        public static List<string> GetTextPerLineFromFilePath(string fullFilePath)
        {
            List<string> returnText = null;
            string s;
            StreamReader sr = new StreamReader(fullFilePath);
            // ReadLine strips the line endings, so the file's own line breaks are not kept in the
            // list.
            while ((s = sr.ReadLine()) != null)
            {
                if (returnText == null)
                {
                    // The list is made only when a first line exists, so an empty file returns
                    // null.
                    returnText = new List<string>();
                }
                returnText.Add(s);
            }
            sr.Close();
            return returnText;
        }

        /// <summary>
        /// 从一个字符串中按照行抽出字符
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static List<string> GetTextPerLineFromContent(string content)
        {
            List<string> returnText = null;
            string s;
            // A null content makes the StringReader constructor throw.
            StringReader sr = new StringReader(content);
            while ((s = sr.ReadLine()) != null)
            {
                if (returnText == null)
                {
                    returnText = new List<string>();
                }
                returnText.Add(s);
            }
            return returnText;
        }


        /// <summary>
        /// 追加文本内容并换行
        /// </summary>
        /// <param name="content"></param>
        /// <param name="fullFilePath"></param>
        /// <returns></returns>
        public static bool AppendTextLineToFilePath(string content,string fullFilePath)
        {
            bool result = true;
            // AppendAllText creates the file if it is missing. An I/O failure throws, so the
            // result is never false.
            File.AppendAllText(fullFilePath, content + Environment.NewLine);
            return result;
        }
    }
}
