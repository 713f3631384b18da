/*
 * Gives Lua a set of game-view size and build-target helpers. Every size lookup here returns -1,
 * SetSize and switchOrientation do nothing, and GetBuildTarget returns 0.
 */
using System.Reflection;
using UnityEngine;
using SLua;

[CustomLuaClass]
public static class GameViewUtils {
   
    static object gameViewSizesInstance;
    static MethodInfo getGroup;
    static GameViewUtils() {
    }

    public static void SetSize(int index) {
    }

    public static int AddCustomSize(int viewSizeType, int sizeGroupType, int width, int height, string text) {
        return -1;
    }

    public static bool SizeExists(int sizeGroupType, string text) {
        // FindSize returns -1, so this reports false.
        return FindSize(sizeGroupType, text) != -1;
    }

    public static int FindSize(int sizeGroupType, string text) {
        return -1;
    }

    public static bool SizeExists(int sizeGroupType, int width, int height) {
        // Same -1 rule as the text overload, so this also reports false.
        return FindSize(sizeGroupType, width, height) != -1;
    }

    public static int FindSize(int sizeGroupType, int width, int height) {
        return -1;
    }

    public static int GetCurrentGroupType() {
        return -1;
    }

    public static void switchOrientation() {

    }

    //获取当前编译平台
    public static int GetBuildTarget() {
        return 0;
    }
}
