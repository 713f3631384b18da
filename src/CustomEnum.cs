/// <summary>
/// Declares four plain enums with no explicit values, so each member is numbered from zero in
/// declaration order.
/// </summary>
public enum BuildType
{
    Directory,
    File,
    DirectoryFile,
    DontBuild,
}

public enum LoaderState
{
    None,
    Loading,
    Loaded,
    Release
}

public enum DestroyHide
{
    Destroy,
    Hide,
}

public enum SerializeType
{
    //type_index
    AnimationCurve_Enum,
    /// <summary>
    /// For example, bool_Enum is 1 because AnimationCurve_Enum takes 0.
    /// </summary>
    bool_Enum,
    BoundsInt_Enum,
    Bounds_Enum,
    Color_Enum,
    double_Enum,
    float_Enum,
    int_Enum,
    long_Enum,
    Object_Enum,
    RectInt_Enum,
    Rect_Enum,
    string_Enum,
    Vector2Int_Enum,
    Vector2_Enum,
    Vector3Int_Enum,
    Vector3_Enum,
    Vector4_Enum,
}
