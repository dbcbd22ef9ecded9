/*
 * Checks the time helpers with inputs that do not depend on the machine's zone, by building local
 * text from fixed UTC instants or by reading the clock at UTC plus a fixed offset. Four areas are
 * covered: conversions to Pacific time with the hour offset, Thai and Buddhist-era text read back
 * as plain dates, salted order numbers, and the rules for expiry windows and rounding.
 */
using System;
using Toolkit.Timing;
using Xunit;

namespace Toolkit.Tests
{
    public class TimeServiceTests
    {
        private static string Local(int year, int month, int day, int hour)
        {
            // Turns a UTC hour into this machine's local wall-clock text, so the converters
            // receive the same instant wherever the tests run.
            return new DateTime(year, month, day, hour, 0, 0, DateTimeKind.Utc).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
        }

        [Fact]
        public void Pacific_conversions_give_time_and_offset()
        {
            // 12:00 UTC in January is 04:00 in Pacific standard time, so the offset is 8; the July
            // case gives 05:00 and 7 because daylight time is in force.
            Assert.Equal("20240115040000000   8 hour", TimeService.SDKConvertDataTimeToPST(Local(2024, 1, 15, 12)));
            Assert.Equal("20240715050000000   7 hour", TimeService.SDKConvertDataTimeToPST(Local(2024, 7, 15, 12)));
            // The DateTime overload returns a DateTime with no offset suffix.
            Assert.Equal(new DateTime(2024, 1, 15, 4, 0, 0), TimeService.SDKConvertDataTimeToPST(DateTime.Parse(Local(2024, 1, 15, 12))));
            var bangkok = TimeZoneInfo.FindSystemTimeZoneById("SE Asia Standard Time");
            // 12:00 in Bangkok, which is UTC+7, is 05:00 UTC and so 21:00 Pacific on the previous
            // day.
            Assert.Equal("20240114210000000   8 hour", TimeService.SDKConvertDataTimeToPST("2024-01-15 12:00:00", bangkok));
            // Text that is already Pacific is only reformatted, and the offset is still worked out
            // for the date.
            Assert.Equal("20240715050000000   7 hour", TimeService.SDKConvertPSTDataTimeToPSTString("2024-07-15 05:00:00"));
        }

        [Fact]
        public void Thai_local_time_is_read_into_standard_text()
        {
            // Full-width slashes and a trailing morning marker are replaced before the text is
            // parsed.
            Assert.Equal("2024-01-15 10:30:00", TimeService.ConvertStandardTimeFromThailandLocalTime("2024／01／15 10:30:00 上午"));
            Assert.Equal("2024-01-15 10:30:00", TimeService.ConvertStandardTimeFromThailandLocalTime("2024年01月15日 10:30:00"));
            // The current year is taken at UTC+7, so a Buddhist-era year, which is the Gregorian
            // year plus 543, maps back to that year.
            var year = DateTime.UtcNow.AddHours(7).Year;
            Assert.Equal(year + "-01-15 10:30:00", TimeService.ConvertStandardTimeFromThailandLocalTime(year + 543 + "-01-15 10:30:00"));
            // A Buddhist-era date of last year, as in January for a December order.
            Assert.Equal(year - 1 + "-12-15 10:30:00", TimeService.ConvertStandardTimeFromThailandLocalTime(year + 542 + "-12-15 10:30:00"));
            // Text it can't read comes back after its replacements.
            Assert.Equal("not a date", TimeService.ConvertStandardTimeFromThailandLocalTime("not a date,AM"));
        }

        [Fact]
        public void Order_numbers_carry_the_salt()
        {
            var salted = TimeService.GetLongDateTimeBySalt(5).ToString();
            Assert.Equal(19, salted.Length);
            // The salt digit sits at index 17 of the 19-digit number.
            Assert.Equal('5', salted[17]);
            var random = TimeService.GetLongDateTimeBySalt().ToString();
            Assert.Equal(19, random.Length);
            // Without a salt, the last two digits come out random and fall between 0 and 8.
            Assert.InRange(random[17], '0', '8');
            Assert.InRange(random[18], '0', '8');
        }

        [Fact]
        public void Expiry_rules_count_from_thai_time_plus_an_hour()
        {
            // The rules measure from UTC+7 plus one hour, so this value lies exactly on the
            // boundary and does not count as expired.
            var reference = DateTime.UtcNow.AddHours(8);
            Assert.False(TimeService.DatetimeISExpire(reference));
            Assert.True(TimeService.DatetimeISExpire(reference.AddDays(1)));
            Assert.True(TimeService.DatetimeISExpire(reference.AddMonths(1)));
            Assert.True(TimeService.DatetimeISExpire(reference.AddYears(1)));
            Assert.False(TimeService.DatetimeISExpire(reference.AddDays(-1)));
            Assert.False(TimeService.DatetimeISExpire(reference.AddYears(-1)));

            // Both three days back and seven days ahead fall inside the warning window; eight days
            // ahead falls outside it.
            Assert.Equal("Ready to Expire", TimeService.UserAccountDatetimeISExpire(reference.AddDays(-3)));
            Assert.Equal("Ready to Expire", TimeService.UserAccountDatetimeISExpire(reference.AddDays(7)));
            Assert.Equal("Default", TimeService.UserAccountDatetimeISExpire(reference.AddDays(8)));

            // Dates from 2016-01-01 up to 2037-12-31 00:00:00 pass, and one second outside that
            // range on either side fails.
            Assert.False(TimeService.ExpiredyearsagoIP(new DateTime(2016, 1, 1)));
            Assert.False(TimeService.ExpiredyearsagoIP(new DateTime(2037, 12, 31)));
            Assert.True(TimeService.ExpiredyearsagoIP(new DateTime(2015, 12, 31, 23, 59, 59)));
            Assert.True(TimeService.ExpiredyearsagoIP(new DateTime(2037, 12, 31, 0, 0, 1)));

            // Midpoints round away from zero for both signs.
            Assert.Equal(2.35m, TimeService.TwoDecimalPlaces(2.345));
            Assert.Equal(-2.35m, TimeService.TwoDecimalPlaces(-2.345));
        }
    }
}
