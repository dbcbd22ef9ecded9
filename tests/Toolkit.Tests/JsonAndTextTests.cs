/*
 * Checks the JSON helpers of JsonService, the search-box filter, the id generator, Jieba
 * segmentation and the text file helpers. Item is a small DTO whose When and Note fields show how
 * dates and nulls are written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Toolkit.Common;
using Toolkit.Json;
using Toolkit.SpecialCharacters;
using Toolkit.Text;
using Xunit;

namespace Toolkit.Tests
{
    /// <summary>
    /// Plain DTO for the serializer tests. Note is left null to show whether nulls are written.
    /// </summary>
    public class Item
    {
        public string Name { get; set; }
        public DateTime When { get; set; }
        public string Note { get; set; }
    }

    public class JsonAndTextTests
    {
        /// <summary>
        /// A UTC instant whose expected text is its local time, so the check holds in any server
        /// zone.
        /// </summary>
        private static readonly DateTime Instant = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        private static readonly string LocalText = Instant.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");

        [Fact]
        public void Serializers_write_dates_as_local_text_and_read_back()
        {
            var item = new Item { Name = "a", When = Instant };
            // UTC dates are converted to local time and written as yyyy-MM-dd HH:mm:ss, and null
            // properties stay in the output.
            Assert.Equal("{\"Name\":\"a\",\"When\":\"" + LocalText + "\",\"Note\":null}", JsonService.LocalSerialize(item));
            Assert.Equal("{\"Name\":\"a\",\"When\":\"" + LocalText + "\",\"Note\":null}", JsonService.SerializeToStringByWebHelperWithDateString(item));
            // A date of unspecified kind is written as its own wall time. Nulls are omitted and
            // the output is indented, hence ": " with a space.
            var withoutNull = JsonService.LocalSerializeWithoutNull(new Item { Name = "a", When = new DateTime(2024, 1, 2, 3, 4, 5) });
            Assert.DoesNotContain("Note", withoutNull);
            Assert.Contains("\"When\": \"2024-01-02 03:04:05\"", withoutNull);
            Assert.Equal(withoutNull, JsonService.LocalSerializeWithoutNull2(new Item { Name = "a", When = new DateTime(2024, 1, 2, 3, 4, 5) }));
            Assert.Contains("\"Name\": \"a\"", JsonService.SerializeToStringByJsonNet(item));
            // Past JavaScriptSerializer's default limit of about two million characters.
            Assert.Equal(3000002, JsonService.LocalSerialize(new string('a', 3000000)).Length);

            var text = JsonService.SerializeFromObject(new List<int> { 1, 2 });
            Assert.Equal("[1,2]", text);
            Assert.Equal(new List<int> { 1, 2 }, JsonService.DeserializeFromString<List<int>>(text));
            Assert.Equal("b", JsonService.DeserializeFromStringByJsonNet<Item>("{\"Name\":\"b\"}").Name);
            Assert.Equal("[\"x\",\"y\"]", JsonService.SerializeToStringByWebHelper(new[] { "x", "y" }));
            // The dynamic result allows member access down through the nested objects.
            Assert.Equal(3, (int)JsonService.DeserializeToObject("{\"a\":{\"b\":3}}").a.b);
            Assert.Equal(4, (int)JsonService.DeserializeToJObject("{\"c\":4}")["c"]);
            // A JSON array at the root isn't an object, so the reader throws.
            Assert.Throws<JsonReaderException>(() => JsonService.DeserializeToJObject("[1]"));

            var table = new DataTable();
            table.Columns.Add("A");
            table.Rows.Add("1");
            // A DataTable becomes an array with one object per row, keyed by column name.
            Assert.Equal("[{\"A\":\"1\"}]", JsonService.SerializeDataTableToStringByJsonNet(table));
        }

        [Fact]
        public void Search_box_filter_replaces_in_order()
        {
            // '&' is removed before '’' becomes "&rsquo;"; the full-width '？' is removed as '?'.
            Assert.Equal("a＜bc&rsquo;de％f－－g＃＊＾＞", ConversionCharacter.FilteSQLStr("a<b;c’d？e%f--g#*^>@$！&"));
            // A single quote becomes its full-width form rather than being dropped, so names that
            // contain one survive.
            Assert.Equal("O＇Neil", ConversionCharacter.FilteSQLStr("O'Neil"));
            // Null input isn't guarded and throws.
            Assert.Throws<NullReferenceException>(() => ConversionCharacter.FilteSQLStr(null));
        }

        [Fact]
        public void Ids_are_distinct_increasing_and_start_with_the_time()
        {
            // 250 calls in a tight loop check that ids stay unique and in order even when several
            // are issued in the same instant.
            var ids = Enumerable.Range(0, 250).Select(_ => IdGenerator.NextId()).ToList();
            // Every id is 19 digits, led by the current date as yyyyMMdd.
            Assert.All(ids, id => Assert.Equal(19, id.ToString().Length));
            Assert.StartsWith(DateTime.Now.ToString("yyyyMMdd"), ids[0].ToString());
            Assert.Equal(ids.Count, ids.Distinct().Count());
            Assert.Equal(ids.OrderBy(id => id), ids);
        }

        [Fact]
        public void Jieba_segments_and_chinese_is_detected()
        {
            // Segmentation returns overlapping words: the four-character word and both
            // two-character words inside it.
            var words = TextService.FenciByJieba("我来到北京清华大学").ToList();
            Assert.Contains("清华大学", words);
            Assert.Contains("北京", words);
            Assert.Contains("清华", words);
            Assert.True(TextService.isChinese('中'));
            // Chinese punctuation does not count as a Chinese character.
            Assert.False(TextService.isChinese('。'));
            Assert.True(TextService.IsContainChinese("abc中"));
            Assert.False(TextService.IsContainChinese("abc"));
            // Null gives false rather than an exception.
            Assert.False(TextService.IsContainChinese(null));
        }

        [Fact]
        public void Text_file_helpers_read_and_append()
        {
            var file = Path.Combine(Support.TempDir(), "t.txt");
            // Appending creates the file if needed and returns true. Each call adds the text and a
            // newline.
            Assert.True(TextService.AppendTextLineToFilePath("第一行", file));
            TextService.AppendTextLineToFilePath("second", file);
            Assert.Equal("第一行" + Environment.NewLine + "second" + Environment.NewLine, TextService.GetTextFromFilePath(file));
            Assert.Equal(new List<string> { "第一行", "second" }, TextService.GetTextPerLineFromFilePath(file));
            Assert.Equal(new List<string> { "a", "b" }, TextService.GetTextPerLineFromContent("a\nb"));
            // Empty content gives null, not an empty list, and an empty file below does the same.
            Assert.Null(TextService.GetTextPerLineFromContent(""));
            File.WriteAllText(file, "");
            Assert.Null(TextService.GetTextPerLineFromFilePath(file));
        }
    }
}
