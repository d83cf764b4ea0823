/// <summary>
/// Runner skins. Names are stored in player prefs and values index the skin assets, so there are
/// no aliases: SkinSelector counts the names.
/// </summary>
public enum Skin
{
	Default,
	Ninja,
	BlueNinja,
	YellowNinja,
	Scream,
	ScreamNinja,
	SkeletNinja,
	SkeletMan,
	Pirate,
	Angel,
	AngelNinja,
	PotusStick,
	RobinHood,
	StickyMinaj,
	TurtleNinja,
	Merlin,
	Unicorn,
	Lucifer,
	Cowboy,
	Fashionista,
	FashionNinja,
	SkeltKing,
	AngelKing,
	DizzyDude,
	KingScreamNinja,
	Astronaut,
	Santa,
	Raindeer,
	Snowman,
	Gift,
	Gingerbread
}
