/// <summary>
/// Editing modes; None is last, so the default value is Moving.
/// </summary>
public enum _EditMode {Moving, Rotating, None}
