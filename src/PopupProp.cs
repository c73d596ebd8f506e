/// <summary>
/// 道具编号，同时是文字表的 key 和道具图片名
/// </summary>
public class PopupProp
{
	/// <summary>
	/// Props.Blood, which Placeholders lists and registers as a sprite, has no constant here.
	/// </summary>
	public const string PropTorchName = "Props.Torch";
	public const string PropKeyName = "Props.Key";
	public const string PropLifeName = "Props.Life";
	public const string PropMapName = "Props.Map";
	public const string PropReelName = "Props.Reel";
	public const string PropCrystalName = "Props.Crystal";
	public const string PropDoubleJumpName = "Props.DoubleJump";
	public const string PropTeleportName = "Props.Teleport";
}
