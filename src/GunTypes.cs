/// <summary>
/// The kind of a gun: it picks the animator pose and which kill statistic a kill counts toward.
/// </summary>
public enum GunTypes
{
	PISTOL,
	RIFLE,
	SHOTGUN
}
