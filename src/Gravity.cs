/// <summary>
/// Shared enumerations for gravity direction, search method, play mode, search angle, ad kind, save
/// file kind and vector axis.
/// </summary>
public enum Gravity
{
    None,
    Up,
    Down,
    Left,
    Right,
    Endless
}

public enum SearchingMethod
{
    Left,
    Right,
    Top,
    Bottom,
    TB
}

public enum Mode
{
    Arcade,
    Classic,
    Endless
}

public enum SearchType
{
    UAngle,
    DAngle,
    HAngle
}

public enum AdsType
{
    Banner,
    Interstitial,
    Reward
}

public enum FileType
{
    Data,
    Map,
    Score
}

public enum Vector
{
    X,
    Y,
    Z
}
