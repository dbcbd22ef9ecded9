using System;

namespace Toolkit.Timing
{
    public class TimeService
    {
        public static string SDKConvertDataTimeToPST(string sourceTime)
        {
            // Converts the parsed string from server local time to Pacific time.
            DateTime Dt = TimeZoneInfo.ConvertTime(DateTime.Parse(sourceTime), TimeZoneInfo.Local, TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time"));
            // This is UTC minus Pacific time for the same instant, so Hours gives the Pacific
            // offset, e.g. 8 in standard time and 7 in daylight time.
            var offset = (TimeZoneInfo.ConvertTime(DateTime.Parse(sourceTime), TimeZoneInfo.Local, TimeZoneInfo.Utc) - Dt);
            // The result is a 17-digit timestamp, three spaces, then the offset, e.g. "...   8
            // hour".
            return Dt.ToString("yyyyMMddHHmmssfff") + "   " + offset.Hours.ToString() + " hour";
        }

        /// <summary>
        /// 泰国的本地时间转本地标准时间
        /// </summary>
        /// <param name="sourceTime"></param>
        /// <returns></returns>
        public static string ConvertStandardTimeFromThailandLocalTime(string sourceTime)
        {
            try
            {
                string retstrtime = "";
                // Turns the Chinese year and month words and full-width separators into '-' and
                // removes the other date words, AM/PM markers and commas, so Convert.ToDateTime
                // can read the text.
                sourceTime = sourceTime.Replace("年", "-").Replace("月", "-").Replace("日", "").Replace("时", "").Replace("分", "").Replace("秒", "").Replace("上午", "").Replace("下午", "").Replace("／", "-").Replace("．", "-").Replace(",", "").Replace("AM", "").Replace("PM", "");
                // The current time in Thailand is used as the reference year.
                DateTime Dt = TimeZoneInfo.ConvertTime(DateTime.UtcNow, TimeZoneInfo.Utc, TimeZoneInfo.FindSystemTimeZoneById("SE Asia Standard Time"));
                DateTime stimetime = Convert.ToDateTime(sourceTime);
                var year = stimetime.Year - Dt.Year;
                // A Thai Buddhist-era year is 543 ahead of the Gregorian year, so an input year
                // hundreds of years ahead of this one, such as last year's 542 or this year's 543,
                // is shifted back by 543. Any other year is treated as Gregorian.
                if (year > 500)
                {
                    retstrtime = stimetime.AddYears(-543).ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    retstrtime = Convert.ToDateTime(sourceTime).ToString("yyyy-MM-dd HH:mm:ss");
                }

                return retstrtime;
            }
            catch (Exception)
            {
                // On any parse failure, the input comes back after the replacements above, not as
                // it was passed in.
                return sourceTime;
            }
        }

        public static string SDKConvertPSTDataTimeToPSTString(string sourceTime)
        {
            DateTime Dt = DateTime.Parse(sourceTime);

            // UTC minus the parsed value gives the Pacific offset, as in the string overload
            // above.
            var offset = (TimeZoneInfo.ConvertTime(DateTime.Parse(sourceTime), TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time"), TimeZoneInfo.Utc) - Dt);
            return Dt.ToString("yyyyMMddHHmmssfff") + "   " + offset.Hours.ToString() + " hour";
        }

        /// <summary>
        /// 根据unix时间戳获取当前服务器当地时间
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public static DateTime GetDateFromTimestamp(long timestamp)
        {
            // The timestamp is added to the UTC epoch in milliseconds, then turned into server
            // local time with the offset of that instant, daylight saving included.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(timestamp).ToLocalTime();
        }

        /// <summary>
        /// 根据unix时间戳 到秒获取当前服务器当地时间
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public static DateTime GetDateFromTimestampSecond(long timestamp)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timestamp).ToLocalTime();
        }

        public static DateTime SDKConvertDataTimeToPST(DateTime sourceTime)
        {
            return TimeZoneInfo.ConvertTime(sourceTime, TimeZoneInfo.Local, TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time"));
        }

        public static string SDKConvertDataTimeToPST(string sourceTime, TimeZoneInfo sourceTimeZone)
        {
            DateTime Dt = TimeZoneInfo.ConvertTime(DateTime.Parse(sourceTime), sourceTimeZone, TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time"));
            var offset = (TimeZoneInfo.ConvertTime(DateTime.Parse(sourceTime), sourceTimeZone, TimeZoneInfo.Utc) - Dt);
            return Dt.ToString("yyyyMMddHHmmssfff") + "   " + offset.Hours.ToString() + " hour";
        }

        /// <summary>
        /// 根据unix时间戳 到秒,获取泰国时区的时间
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public static DateTime GetThailandDateFromTimestampSecond(long timestamp)
        {
            // Here the epoch is taken as UTC and the result is converted to Thai time, so the
            // server's time zone does not affect it.
            return TimeZoneInfo.ConvertTime(new DateTime(1970, 1, 1).AddSeconds(timestamp), TimeZoneInfo.Utc, TimeZoneInfo.FindSystemTimeZoneById("SE Asia Standard Time"));
        }

        /// <summary>
        /// 根据unix时间戳 到秒,获取服务器当地时间
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public static DateTime GetLocalServerDateFromTimestampSecond(long timestamp)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timestamp).ToLocalTime();
        }

        /// <summary>
        /// 根据本地时间获取当前Unix时间戳 到秒
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static long GetTimestampSecondFromLocalDate(DateTime date)
        {
            // This is the reverse of GetLocalServerDateFromTimestampSecond: the date is taken to
            // UTC with the offset of its own instant, and fractional seconds are truncated.
            DateTime d1 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return (long)(date.ToUniversalTime() - d1).TotalSeconds;
        }

        public static long GetTimestampFromLocalDate(DateTime date)
        {
            DateTime d1 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return (long)(date.ToUniversalTime() - d1).TotalMilliseconds;
        }

        /// <summary>
        /// C#方法根据Unix时间戳,时间格式为10位整数，精确到秒(1530355682)
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        public static DateTime GetDateTime(int timeStamp)
        {
            DateTime dateTimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // TicksPerSecond is a long, so the multiply is done in long and cannot overflow int.
            long lTime = timeStamp * TimeSpan.TicksPerSecond;
            TimeSpan toNow = new TimeSpan(lTime);
            return dateTimeStart.Add(toNow).ToLocalTime();
        }

        /// <summary>
        /// 生成随机订单号
        /// </summary>
        /// <param name="num_salt">加密数字,范围0-9,默认-1</param>
        /// <returns></returns>
        public static long GetLongDateTimeBySalt(int num_salt = -1)
        {
            // Next(0, 9) gives 0 to 8. Seeding from a new Guid keeps calls made in the same tick
            // from sharing a seed.
            int salt_digit = new Random(Guid.NewGuid().GetHashCode()).Next(0, 9);
            // Only a salt from 0 to 9 replaces the random digit. The default -1 keeps the random
            // one.
            if (num_salt >= 0 && num_salt <= 9) { salt_digit = num_salt; }
            int random_digit = new Random(Guid.NewGuid().GetHashCode()).Next(0, 9);


            // 17 date digits plus 2 digits makes 19, which still fits in a long.
            string dataStr = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            dataStr = string.Format("{0}{1}{2}", dataStr, salt_digit, random_digit);
            return long.Parse(dataStr);
        }

        public static bool DatetimeISExpire(DateTime dateTime)
        {
            // Thai time plus one hour is the reference "now".
            DateTime nowdatetime = TimeZoneInfo.ConvertTime(DateTime.UtcNow, TimeZoneInfo.Utc, TimeZoneInfo.FindSystemTimeZoneById("SE Asia Standard Time")).AddHours(1);//泰国时间

            // Only calendar dates are compared. The method returns true when the given date is at
            // least one day after the reference date.
            int Year_span = dateTime.Year - nowdatetime.Year;
            int Month_span = dateTime.Month - nowdatetime.Month;
            int Day_span = dateTime.Day - nowdatetime.Day;
            if (Year_span == 0)
            {
                if (Month_span > 0)
                {
                    return true;
                }
                else if (Month_span < 0)
                {
                    return false;
                }
                else
                {
                    if (Day_span >= 1)
                        return true;
                    else
                        return false;
                }
            }
            else if (Year_span < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 用户过期时间
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static string UserAccountDatetimeISExpire(DateTime dateTime)
        {
            DateTime nowdatetime = TimeZoneInfo.ConvertTime(DateTime.UtcNow, TimeZoneInfo.Utc, TimeZoneInfo.FindSystemTimeZoneById("SE Asia Standard Time")).AddHours(1);//泰国时间

            // The round trip through the short date string drops the time of day. It relies on the
            // current culture parsing its own short date format.
            DateTime datetimeshort = Convert.ToDateTime(dateTime.ToShortDateString());
            DateTime nowdatetimeshort = Convert.ToDateTime(nowdatetime.ToShortDateString());

            //相差时间
            TimeSpan ts1 = nowdatetimeshort.Subtract(datetimeshort);

            string strexpiretime = "";
            // Zero or positive means the date is today or already past.
            if (ts1.Days >= 0)
            {
                strexpiretime = "Ready to Expire";
            }
            else if (ts1.Days < 0)
            {
                // Dates up to 7 days ahead are also "Ready to Expire". Dates further out get
                // "Default".
                if (ts1.Days >= -7)
                {
                    strexpiretime = "Ready to Expire";
                }
                else
                {
                    strexpiretime = "Default";
                }
            }
            return strexpiretime;
        }

        /// <summary>
        /// 过期时间是否超出有效范围
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        public static bool ExpiredyearsagoIP(DateTime datetime)
        {
            DateTime datetime_s = DateTime.Parse("2037-12-31 00:00:00");
            DateTime datetime_n = DateTime.Parse("2016-01-01 00:00:00");
            // Both bounds are inclusive. Anything outside the range counts as expired.
            if (datetime <= datetime_s && datetime >= datetime_n) { return false; } else
            {
                return true;
            }
        }

        /// <summary>
        /// d得到一个 decimal保留两位小数
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static decimal TwoDecimalPlaces(double data)
        {
            // The value becomes decimal before rounding, and midpoints round away from zero, e.g.
            // 2.345 gives 2.35.
            return Math.Round(Convert.ToDecimal(data), 2, MidpointRounding.AwayFromZero);
        }
    }
}
