/*
 * Works out client and server clock values in milliseconds or seconds from 1970-01-01 on the local
 * clock. It adds a server drift (Mistiming) and a timezone offset, and it turns second counts back
 * into formatted DateTime values.
 */
using UnityEngine;
using System;
using SLua;

[CustomLuaClass]
public class GameTime {
    static DateTime startTime = new DateTime(1970, 1, 1);

    static long mistiming = 0;

    /// <summary>
    /// Defaults to the local UTC offset, e.g. 28800000 for UTC+8, until the TimezoneOffset setter
    /// replaces it.
    /// </summary>
    static long timezoneOffset = (long)(DateTime.Now - DateTime.UtcNow).TotalMilliseconds;

    //每次开始试用需设置时区
    public static long TimezoneOffset {
        set {
            timezoneOffset = value;
        }
    }

    public static long Mistiming {
        set {
            mistiming = value;
        }
    }

    //获取客户端本地时间
    public static long GetLocalMilliseconds() {
        // DateTime.Now is local time, so this counts from local midnight 1970-01-01 rather than
        // the UTC epoch.
        return (long)(DateTime.Now - startTime).TotalMilliseconds;
    }

    public static long GetLocalSeconds() {
        return GetLocalMilliseconds() / 1000;
    }

    //获取客户端带服务器时差修正的毫秒
    public static long GetMilliseconds() {
        // 本地时间加上服务器跟本地的时差
        return GetLocalMilliseconds() + mistiming;
    }

    public static long GetSeconds() {
        return GetMilliseconds() / 1000;
    }

    //获取服务器时间
    public static long GetServerMilliseconds() {
        return GetMilliseconds() + timezoneOffset;
    }

    public static long GetServerSeconds() {
        return GetServerMilliseconds() / 1000;
    }

    //转换服务器时间
    public static long ToServerMilliseconds(long milliseconds) {
        return milliseconds + timezoneOffset;
    }

    public static long ToServerSeconds(long seconds) {
        // The offset is cut to whole seconds, e.g. 28800000 ms adds 28800.
        return seconds + timezoneOffset / 1000;
    }

    //换算秒数为DateTime形式时间
    public static DateTime ToDateTime(long seconds) {
        // FILETIME ticks count from 1601, but new DateTime counts from year 1; adding 1600 years
        // realigns them, so 0 seconds gives 1970-01-01 00:00.
        return new DateTime((seconds * TimeSpan.TicksPerSecond) + startTime.ToFileTimeUtc()).AddYears(1600);
    }

    //格式化时间
    public static string FormatTime(long seconds, string format) {
        return ToDateTime(seconds).ToString(format);
    }
}
