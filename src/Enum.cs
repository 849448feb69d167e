/// <summary>
/// Two enums: SpFlag states numbered 0 to 2, and SpPadStyle modes.
/// </summary>
public enum SpFlag
{
	None = 0,
	JustCreated = 1,
	MarkedForDestruction = 2
}

public enum SpPadStyle
{
	Transparent,
	Clamp,
	Repeat
}
